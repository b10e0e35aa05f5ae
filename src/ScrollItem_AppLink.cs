/*
 * One row of an app-link list. SetAppLinkItem fills the localized labels, puts the row under the
 * given parent, stores the name and address, and starts downloading a banner image. The install
 * and reward buttons pass the stored values back to the owning AppLinkPopup.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

public class ScrollItem_AppLink : MonoBehaviour
{
    private AppLinkPopup _popup;

    private string _name;
    private string _address;

    public Image    _banner;
    public Text     _install;
    public Text     _reward;

    private void SetText()
    {
        _install.text = TextManager.Instance.GetUIString("ui_applink_item_install");
        _reward.text = TextManager.Instance.GetUIString("ui_applink_item_reward");
    }

    public void SetAppLinkItem(AppLinkPopup popup, Transform tr, string name, string address, string banner)
    {
        SetText();

        // SetParent keeps the world transform by default, so the scale is reset to 1 afterwards.
        this.transform.SetParent(tr);
        this.transform.localScale = new Vector3(1, 1, 1);
        _popup = popup;
        
        _name = name;
        _address = address;

        StartCoroutine(LoadBanner(banner));
    }

    /// <summary>
    /// The banner name is added to a fixed base path with a .png suffix, so callers pass the bare
    /// file name.
    /// </summary>
    internal IEnumerator LoadBanner(string banner)
    {
        string bannerURL = "http://patch.example/banner/imgs/" + banner + ".png";
        WWW www = new WWW(bannerURL);
        
        while(!www.isDone)
            yield return null;
        
        if (www.error == null)
        {
            Texture2D texture = www.texture;
            // The texture is resized to exactly 625x107 so the sprite rect fits it; Sprite.Create
            // rejects a rect larger than the texture. The zero Vector2 puts the pivot at the
            // bottom-left.
            TextureScale.Bilinear(texture, 625, 107);
            _banner.sprite = Sprite.Create(texture, new Rect(0, 0, 625, 107), new Vector2());
        }
        else
        {
            // On a failed download a black placeholder is shown, so the row never keeps a missing
            // sprite. It is a copy, so the engine's shared black texture keeps its size.
            Texture2D texture = Instantiate(Texture2D.blackTexture);
            TextureScale.Bilinear(texture, 625, 107);
            _banner.sprite = Sprite.Create(texture, new Rect(0, 0, 625, 107), new Vector2());
            Debug.Log("Error downloading image: " + www.error);
        }
        // Disposed in both branches, once the texture has been taken or the error logged.
        www.Dispose();
    }

    public void OnBtnInstall()
    {
        // Unity's check treats a destroyed popup as missing, so a late click after the popup
        // closes does nothing.
        if (_popup)
        {
            _popup.ShowInstallGame(_name, _address);
        }
    }

    public void OnBtnReward()
    {
        if (_popup)
        {
            _popup.ShowReward(_name);
        }
    }
}
