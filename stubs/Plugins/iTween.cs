// Stands in for iTween (the motion script normally copied into a Unity project, global namespace): MoveTo only. The
// tween is a component on the target that moves it in world space to "position" over one second of game time,
// easing in cubically, then calls the "oncomplete" method on every component of "oncompleteTarget" that has it, as
// SendMessage does. Keys are case-insensitive.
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
    private float _elapsed;
    private string _onComplete;
    private GameObject _onCompleteTarget;

    public static void MoveTo(GameObject target, Hashtable args)
    {
        args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);

        iTween tween = target.AddComponent<iTween>();
        tween._from = target.transform.position;
        tween._to = (Vector3)args["position"];
        tween._onComplete = (string)args["oncomplete"];
        tween._onCompleteTarget = (GameObject)args["oncompletetarget"];
    }

    private void Update()
    {
        _elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(_elapsed);
        float eased = t * t * t;
        transform.position = new Vector3(_from.x + (_to.x - _from.x) * eased, _from.y + (_to.y - _from.y) * eased, _from.z + (_to.z - _from.z) * eased);

        if (t >= 1.0f)
        {
            Destroy(this);
            _onCompleteTarget.SendMessage(_onComplete);
        }
    }
}
