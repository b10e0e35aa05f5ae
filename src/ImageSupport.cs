/*
 * Static helpers that build a sprite path under Images/Atlas/ and assign the sprite Resources.Load
 * finds there to the given Image; with no sprite at that path the Image's sprite becomes null.
 * Helpers that take a file name lower-case it, except GetMissionImage and the ones after it, which
 * append it as given. Many of the helpers differ only in their name.
 */
using UnityEngine.UI;
using UnityEngine.Events;

public static class ImageSupport
{
	/// <summary>
	/// The costume number is padded to two digits: costume 3 gives the lower-cased name plus _03,
	/// costume 12 gives _12.
	/// </summary>
	public static void GetCatIcon(string filename, int costume, ref Image image)
	{
		string path = "Images/Atlas/" + filename.ToLower() + "_" + (costume >= 10 ? costume.ToString() : "0"+costume.ToString());
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	/// <summary>
	/// Locked variant of a cat icon: the lower-cased name plus _lock.
	/// </summary>
	public static void GetCatLockIcon(string filename, ref Image image)
	{
		string path = "Images/Atlas/" + filename.ToLower() + "_lock";
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	public static void GetCatCostumeIcon(string filename, ref Image image)
	{
		string path = "Images/Atlas/" + filename.ToLower();
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	/// <summary>
	/// The icon number is good minus one, placed after a fixed 0, so good 3 loads Mycat_icon_02.
	/// </summary>
	public static void GetCatGoodIcon(int good, ref Image image)
	{
		string path = "Images/Atlas/Mycat_icon_0" + (good-1).ToString();
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	/// <summary>
	/// Only GOLD and DIA choose a file; any other type leaves the bare folder path.
	/// </summary>
	public static void GetCostIcon(ECostType type, ref Image image)
	{
		string path = "Images/Atlas/";
		switch( type )
		{
		case ECostType.GOLD:
			path += "ui_icon_coin_01";
			break;
		case ECostType.DIA:
			path += "ui_icon_ruby_01";
			break;
		}

		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	/// <summary>
	/// Only the folder prefix and lower-casing are applied, so the caller passes the asset's file
	/// name without an extension.
	/// </summary>
	public static void GetHouseIcon(string filename, ref Image image)
	{
		string path = "Images/Atlas/" + filename.ToLower();
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	public static void GetFurnitureIcon(string filename, ref Image image)
	{
		string path = "Images/Atlas/" + filename.ToLower();
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	public static void GetJobIcon(string filename, ref Image image)
	{
		string path = "Images/Atlas/" + filename.ToLower();
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	public static void GetPTJobIcon(string filename, ref Image image)
	{
		string path = "Images/Atlas/" + filename.ToLower();
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	public static void GetBossIcon(string filename, ref Image image)
	{
		string path = "Images/Atlas/" + filename.ToLower();
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	public static void GetADIcon(string filename, ref Image image)
	{
		string path = "Images/Atlas/" + filename.ToLower();
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	public static void GetCatPlayIcon(string filename, ref Image image)
	{
		string path = "Images/Atlas/" + filename.ToLower();
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	public static void GetCatToyIcon(string filename, ref Image image)
	{
		string path = "Images/Atlas/" + filename.ToLower();
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	public static void GetJobImage(string filename, ref Image image)
	{
		string path = "Images/Atlas/" + filename.ToLower();
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	/// <summary>
	/// From here on the name is appended without lower-casing, so its case must already match the
	/// asset name.
	/// </summary>
	public static void GetMissionImage(string filename, ref Image image)
	{
		string path = "Images/Atlas/" + filename;
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	public static void GetFacebookImage(string filename, ref Image image)
	{
		string path = "Images/Atlas/" + filename;
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	public static void GetDiaryBG(string filename, ref Image image)
	{
		string path = "Images/Atlas/" + filename;
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	public static void GetDiaryTeller(string filename, ref Image image)
	{
		string path = "Images/Atlas/" + filename;
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	public static void GetCatImage(string filename, ref Image image)
	{
		string path = "Images/Atlas/" + filename;
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	public static void GetCatTailImage(string filename, ref Image image)
	{
		string path = "Images/Atlas/" + filename;
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}

	public static void GetCatHeadImage(string filename, ref Image image)
	{
		string path = "Images/Atlas/" + filename;
		image.sprite = UnityEngine.Resources.Load(path, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
	}
}
