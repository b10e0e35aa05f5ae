/*
 * Base for popups: holds a PopupType, and ClosePopUp asks PopupManager to destroy the oldest open
 * popup of that type.
 */
using UnityEngine;

public abstract class PopupBase : MonoBehaviour {

	protected PopupType _type;

	public PopupType Type
	{
		get
		{
			return _type;
		}
		set
		{
			_type = value;
		}
	}


	public abstract void Initialize ();


	public virtual void ClosePopUp () {
		Debug.Log ("ClosePopUp " + _type);
		PopupManager.Instance.HidePopUp (_type);
	}
}
