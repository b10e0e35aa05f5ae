/*
 * Shows the reward for finding a cat hidden in furniture: the cat's image and an amount formatted
 * as gold, gems or cat love. Closing calls FindCat on the furniture passed to SetPopUp, when there
 * is one, before the popup closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideFurniturePopup : PopupBase
{
    HideFurniture _furniture;
    public Image _catImage;
    public Text _rewardText;

    public Text _btnConfirmText;

    void Start()
    {
        Initialize();
    }

    public override void Initialize()
    {
        Type = PopupType.HideFurniturePopup;

        // depth management
        transform.SetAsLastSibling();
    }

    public override void ClosePopUp()
    {
        Debug.Log("ClosePopUp ");

        base.ClosePopUp();
    }

    public void SetPopUp(HideFurniture furniture, int catID, EFindCatType type, ulong value)
    {
        _furniture = furniture;

        _btnConfirmText.text = TextManager.Instance.GetUIString("btn_confirm");

        CAT_DATA dbdata = CatDB.GET_CAT_DBDATA(catID);
        ImageSupport.GetCatImage(dbdata.image, ref _catImage);

        // Reward types other than these three leave the reward text as it was.
        switch (type)
        {
            case EFindCatType.GOLD:
                _rewardText.text = string.Format(TextManager.Instance.GetUIString("text_gold_count"), value);
                break;
            case EFindCatType.DIA:
                _rewardText.text = string.Format(TextManager.Instance.GetUIString("text_dia_count"), value);
                break;
            case EFindCatType.CAT_LOVE:
                _rewardText.text = string.Format(TextManager.Instance.GetUIString("text_catlove_count"), value);
                break;
        }
    }

    public void OnBtnClose()
    {
        // The furniture learns the cat was found only when this popup closes, not when it opens.
        if (_furniture != null)
        {
            _furniture.FindCat();
        }

		SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CANCEL);

        ClosePopUp();
    }
}
