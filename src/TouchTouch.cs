/*
 * Parents itself under a given transform at the local origin with unit scale, and shows a
 * cost-type icon and a plus sign before a comma-grouped amount. EndAnimation destroys its whole
 * game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouchTouch : MonoBehaviour {
    public Image    _type;
    public Text     _cost;

    public void SetTouchTouch(Transform tr, ECostType  type, ulong cost)
    {
        this.transform.SetParent(tr);
        this.transform.localPosition = new Vector3(0, 0, 0);
        this.transform.localScale = new Vector3(1, 1, 1);

        ImageSupport.GetCostIcon(type, ref _type);
        _cost.text = "+" + TextSupport.ToCommaString(cost);

    }

	void EndAnimation()
	{
		Destroy(this.gameObject);
	}

}
