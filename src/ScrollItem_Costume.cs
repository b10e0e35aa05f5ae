/*
 * Fills one row of the cat popup and keeps it in step with the account. SetCostumItem or
 * SetToyItem records which kind the row is and the IDs it needs, then calls UpdateItem, which
 * turns on one of the price, owned or worn objects. OnBtnClick branches on the same kind and hands
 * any purchase back to the popup it was given.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Costume or toy row of the cat popup. A costume that is not owned is offered for sale once its
/// previous costume is owned, and an owned one is worn on a tap. A toy that is not owned is offered
/// for sale; the popup's confirm button pays for both.
/// </summary>
public class ScrollItem_Costume : MonoBehaviour
{
    private CatPopup _popup;

    /// <summary>
    /// Set by whichever setup method ran; UpdateItem and OnBtnClick both branch on it.
    /// </summary>
    private Type _type;
    private int _catID;
    private int _DBID;
    /// <summary>
    /// Toy ownership is looked up by cat and by position in the cat's toy list, so toys keep this
    /// index besides the toy ID.
    /// </summary>
    private int _toyIndex;

    public Image _iconImage;
    public Text _nameText;
    public Text _descText;
    public Image _goodImage;
    public GameObject _normalObj;
    public Image _costTypeImage;
    public Text _costValueText;
    public GameObject _haveObj;
    public GameObject _equipObj;

    public void SetCostumItem(CatPopup popup, Transform tr, int costumeID)
    {
        this.transform.SetParent(tr);
        // SetParent keeps the world scale by default, so the local scale is put back to 1 to fit
        // the list.
        this.transform.localScale = new Vector3(1, 1, 1);
        _popup = popup;

        _DBID = costumeID;
        _type = Type.Costume;
        CAT_COSTUME_DATA costumeData = CatCostumeDB.GET_CAT_COSTUME_DBDATA(_DBID);
        _catID = costumeData.cat_id;
        ImageSupport.GetCatCostumeIcon(costumeData.icon, ref _iconImage);
        ImageSupport.GetCatGoodIcon(costumeData.cat_good, ref _goodImage);
        _nameText.text = costumeData.name;
        _descText.text = costumeData.desc;
        ImageSupport.GetCostIcon(costumeData.buy_cost_type, ref _costTypeImage);
        _costValueText.text = TextSupport.ToCommaString(costumeData.buy_cost_value);

        UpdateItem();
    }

    public void SetToyItem(CatPopup popup, Transform tr, int catID, int toyIndex)
    {
        this.transform.SetParent(tr);
        this.transform.localScale = new Vector3(1, 1, 1);
        _popup = popup;

        _catID = catID;
        _toyIndex = toyIndex;
        // The toy ID is read from the cat's toy array at toyIndex, so the index must lie within
        // that array.
        _DBID = CatDB.GET_CAT_DBDATA(_catID).toy[_toyIndex];
        _type = Type.Toy;
        CAT_TOY_DATA toyData = CatToyDB.GET_CAT_TOY_DBDATA(_DBID);
        ImageSupport.GetCatToyIcon(toyData.icon, ref _iconImage);
        // Toys have no good rating, so that image is hidden.
        _goodImage.gameObject.SetActive(false);
        _nameText.text = toyData.name;
        _descText.text = toyData.desc;
        ImageSupport.GetCostIcon(toyData.buy_cost_type, ref _costTypeImage);
        _costValueText.text = TextSupport.ToCommaString(toyData.buy_cost_value);

        UpdateItem();
    }

    /// <summary>
    /// The price shows while the item is not owned; an owned costume is marked as worn or owned.
    /// </summary>
    public void UpdateItem()
    {
        bool isHave;
        bool isEquip = false;

        if (_type == Type.Costume)
        {
            ServiceData.CatInfo catInfo = Service.ACCOUNT.GetCatInfo(_catID);
            isHave = Service.ACCOUNT.GetCatCostumeInfo(_catID, _DBID).ishave;
            // Worn means the costume at the cat's current costume_index has this ID.
            isEquip = (catInfo.costumes[catInfo.costume_index].costumid == _DBID);
        }
        else
        {
            isHave = Service.ACCOUNT.IsHaveCatToy(_catID, _toyIndex);
        }

        // Toys never set isEquip, so an owned toy shows _haveObj; an owned, worn costume shows
        // only _equipObj.
        _normalObj.SetActive(!isHave);
        _haveObj.SetActive(isHave && !isEquip);
        _equipObj.SetActive(isEquip);
    }

    public void OnBtnClick()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);

        if (_type == Type.Costume)
        {
            if (Service.ACCOUNT.GetCatCostumeInfo(_catID, _DBID).ishave)
            {
                Service.ACCOUNT.EquipCatCostume(_catID, _DBID);
                _popup.EquipCatCostume();
            }
            else if (RestrictionSupport.IsAbleBuyCatCostume(_catID, _DBID))
            {
                // Reached only when RestrictionSupport allows the purchase; otherwise the tap does
                // nothing.
                _popup.QuestionBuyCatCostume(_DBID);
            }
        }
        else if (Service.ACCOUNT.IsHaveCatToy(_catID, _toyIndex) == false)
        {
            CAT_TOY_DATA toyData = CatToyDB.GET_CAT_TOY_DBDATA(_DBID);
            // An owned toy, or a cost the player cannot pay, leaves the tap with no effect.
            if (RestrictionSupport.IsEnoughResource(toyData.buy_cost_type, toyData.buy_cost_value))
            {
                _popup.QuestionButCatToy(_DBID, _toyIndex);
            }
        }
    }

    private enum Type
    {
        Costume,
        Toy
    }
}
