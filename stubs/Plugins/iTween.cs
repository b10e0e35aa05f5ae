// Stands in for iTween (the motion script normally copied into a Unity project, global namespace): MoveTo only. The
// tween is a component on the target that moves it in world space to "position" over "time" seconds of game time
// (1 s if not given), easing in cubically, then calls the "oncomplete" method on every component of
// "oncompleteTarget" (the target if not given) that has it, as SendMessage does. Keys are case-insensitive.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only the easing the game uses; every tween eases this way.
    /// </summary>
    public enum EaseType
    {
        easeInCubic
    }

    private Vector3 _from;
    private Vector3 _to;
    private float _time;
    private float _elapsed;
    private string _onComplete;
    private GameObject _onCompleteTarget;

    public static void MoveTo(GameObject target, Hashtable args)
    {
        args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);

        iTween tween = target.AddComponent<iTween>();
        tween._from = target.transform.position;
        tween._to = (Vector3)args["position"];
        tween._time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1.0f;
        tween._onComplete = args["oncomplete"] as string;
        tween._onCompleteTarget = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
    }

    private void Update()
    {
        _elapsed += Time.deltaTime;
        float t = _time > 0.0f ? Mathf.Clamp01(_elapsed / _time) : 1.0f;
        float eased = t * t * t;
        transform.position = new Vector3(_from.x + (_to.x - _from.x) * eased, _from.y + (_to.y - _from.y) * eased, _from.z + (_to.z - _from.z) * eased);

        if (t >= 1.0f)
        {
            Destroy(this);
            if (_onComplete != null && _onCompleteTarget != null)
            {
                _onCompleteTarget.SendMessage(_onComplete);
            }
        }
    }
}
