/*
 * Drives the settings, shop, mailbox and partner-game screens through simulated presses and checks
 * the account, the alerts and the widgets they leave. Each press names a component and its
 * handler, optionally with an argument or a '#' instance index, and some tests restart with
 * StartGame(freshDevice: false) to see that a choice survives a new start on the same device.
 * RedeemCoupon and ClaimTheOnlyMail hold press sequences several tests share, while Text and
 * AlertText fetch the expected UI string and the message of the popup on top. The tests close each
 * alert before pressing on the screen beneath it.
 */
using UnityEngine;
using Xunit;

public class SettingsShopTests : GameTest
{
    // Settings

    [Fact]
    public void PushGoesOffThroughTheServerAndStaysOffAtTheNextStart()
    {
        StartAsGuest();
        Player.Run("press GameManager.OnBtnSetting");
        Player.Run("press SettingPopup.OnBtnPush");

        Assert.False(Service.ACCOUNT.userInfoDetail.user.push);
        Assert.EndsWith("ui_icon_push_off", Find<SettingPopup>()._btnPushImage.sprite.name);

        // Restarting on the same device keeps the saved session, so push must still read off
        // without the setting being pressed again.
        StartGame(freshDevice: false);
        Assert.False(Service.ACCOUNT.userInfoDetail.user.push);
    }

    [Fact]
    public void MusicAndEffectsOffAreKeptAcrossStarts()
    {
        StartAsGuest();
        // Music plays from the start, so the false below shows the sound button stopped it.
        Assert.True(SoundManager.Instance._bgmAudioSource.isPlaying);
        Player.Run("press GameManager.OnBtnSetting");
        Player.Run("press SettingPopup.OnBtnSound");
        Player.Run("press SettingPopup.OnBtnEffect");
        Assert.False(SoundManager.Instance._bgmAudioSource.isPlaying);

        // After the restart the icons and the silent music must come from the kept settings alone.
        StartGame(freshDevice: false);
        Player.Run("press GameManager.OnBtnSetting");

        SettingPopup settings = Find<SettingPopup>();
        Assert.EndsWith("ui_icon_sound_off", settings._btnSoundImage.sprite.name);
        Assert.EndsWith("ui_icon_effect_off", settings._btnEffectImage.sprite.name);
        Assert.False(SoundManager.Instance._bgmAudioSource.isPlaying);
    }

    [Fact]
    public void CouponIsRedeemedOnceThenRefusedAsUsed()
    {
        StartAsGuest();
        // RedeemCoupon leaves the settings popup and its coupon field in place, so after the alert
        // closes, confirming again sends WELCOME a second time.
        RedeemCoupon("WELCOME");
        Assert.Equal(Text("text_coupon_success"), AlertText());

        Player.Run("press AlertPopup.ClosePopUp");
        Player.Run("press SettingPopup.OnBtCouponConfirm");
        Assert.Equal(Text("text_coupon_fail_usedcoupon"), AlertText());
    }

    [Fact]
    public void UnknownCouponIsRefusedAndAnEmptyFieldKeepsConfirmOff()
    {
        StartAsGuest();
        Player.Run("press GameManager.OnBtnSetting");
        Player.Run("press SettingPopup.OnBtnCoupon");
        SettingPopup settings = Find<SettingPopup>();
        // Confirm starts disabled, and an end-edit with no text leaves it so.
        Assert.False(settings._btnCouponConfirm.interactable);
        Player.Run("press SettingPopup.OnEndEditCoupon");
        Assert.False(settings._btnCouponConfirm.interactable);

        // Any non-empty code enables confirm; whether it exists is decided only after sending.
        Player.Run("press SettingPopup.OnEndEditCoupon NOSUCHCODE");
        Assert.True(settings._btnCouponConfirm.interactable);
        Player.Run("press SettingPopup.OnBtCouponConfirm");
        Assert.Equal(Text("text_coupon_fail_invalidcoupon"), AlertText());
    }

    [Fact]
    public void GuideButtonShowsThePrologueAgain()
    {
        StartAsGuest();
        Player.Run("press GameManager.OnBtnSetting");
        Player.Run("press SettingPopup.OnBtnCutScene");

        // The guide replays the prologue from its first line, and diamonds staying at 0 shows
        // replaying it pays nothing.
        ProloguePopup prologue = Assert.IsType<ProloguePopup>(TopPopup());
        Assert.Equal(Text("text_prologue_1"), prologue._context[0].text);
        Assert.Equal(0UL, Service.ACCOUNT.userInfoDetail.dia);
    }

    [Fact]
    public void FacebookButtonSaysComingSoonThenSettingsClose()
    {
        StartAsGuest();
        Player.Run("press GameManager.OnBtnSetting");
        Player.Run("press SettingPopup.OnBtnFacebook");
        Assert.Equal(Text("text_ready"), AlertText());

        Player.Run("press AlertPopup.ClosePopUp");
        SettingPopup settings = Find<SettingPopup>();
        Player.Run("press SettingPopup.OnBtnClose");
        // Unity's overloaded == makes a destroyed component equal null, so this checks closing
        // destroyed the popup.
        Assert.True(settings == null);
    }

    // Shop

    [Fact]
    public void ShopMenusShowOneAtATime()
    {
        StartAsGuest();
        Player.Run("press GameManager.OnBtnShop");
        ShopPopup shop = Find<ShopPopup>();
        // The shop opens on its main menu; each menu button below shows its own panel and hides
        // the one before.
        Assert.True(shop._shopMenuObj.activeSelf);

        Player.Run("press ShopPopup.OnBtnItemShop");
        Assert.True(shop._itemMunuObj.activeSelf);
        Assert.False(shop._shopMenuObj.activeSelf);

        Player.Run("press ShopPopup.OnBtnDiaShop");
        Assert.True(shop._diaMenuObj.activeSelf);
        Assert.False(shop._itemMunuObj.activeSelf);

        Player.Run("press ShopPopup.OnBtnShop");
        Assert.True(shop._shopMenuObj.activeSelf);
        Assert.False(shop._diaMenuObj.activeSelf);
    }

    [Fact]
    public void VideosPayDiamondsOrGiveABuffWithItsTimeShown()
    {
        StartAsGuest();
        Player.Run("press GameManager.OnBtnShop");
        // Argument 0 selects the first video; a guest starts with no diamonds, so all 3 come from
        // it.
        Player.Run("press ShopPopup.OnBtnAD 0");
        Assert.Equal(3UL, Service.ACCOUNT.userInfoDetail.dia);

        // The second video grants buff 4, and its description then carries a "(... left)" time.
        Player.Run("press ShopPopup.OnBtnAD 1");
        Assert.True(Service.ACCOUNT.IsHaveBuff(4));
        Assert.Contains("left)", Find<ShopPopup>()._adUI[1]._descText.text);
    }

    [Fact]
    public void ExchangeTradesTenDiamondsForAThousandGold()
    {
        StartAsGuest();
        // Ten diamonds pay exactly one exchange: gold goes from the guest's 1,000 to 2,000 and
        // diamonds to 0, read from the top bar after closing.
        Service.ACCOUNT.GetCash(10);
        Player.Run("press GameManager.OnBtnShop");
        Player.Run("press ShopPopup.OnBtnExchange 0");
        Player.Run("press ShopPopup.OnBtnClose");

        Assert.Equal("2,000", Find<GameManager>()._goldValue.text);
        Assert.Equal("0", Find<GameManager>()._diaValue.text);
    }

    [Fact]
    public void BoostersBoughtForGoldOrDiamondsShowTheirTimeLeft()
    {
        StartAsGuest();
        // Five diamonds cover booster 1, while booster 0 is paid with gold.
        Service.ACCOUNT.GetCash(5);
        Player.Run("press GameManager.OnBtnShop");
        Player.Run("press ShopPopup.OnBtnItemShop");
        Player.Run("press ShopPopup.OnBtnItem 0");
        Player.Run("press ShopPopup.OnBtnItem 1");

        ShopPopup shop = Find<ShopPopup>();
        Assert.Contains("left)", shop._itemUI[0]._titleText.text);
        Assert.Contains("left)", shop._itemUI[1]._titleText.text);
        // The auto-gold booster collects the stored gold every second from then on.
        Assert.InRange(Service.ACCOUNT.userInfoDetail.gold, 500UL, 520UL);
        Assert.Equal(0UL, Service.ACCOUNT.userInfoDetail.dia);
    }

    [Fact]
    public void ExchangeAndBoostersAreRefusedWithoutEnoughDiamonds()
    {
        StartAsGuest();
        Player.Run("press GameManager.OnBtnShop");
        // A guest has no diamonds, so the exchange is refused at once.
        Player.Run("press ShopPopup.OnBtnExchange 0");
        Assert.Equal(Text("text_unable_dia"), AlertText());

        Player.Run("press AlertPopup.ClosePopUp");
        Player.Run("press ShopPopup.OnBtnItem 1");
        Assert.Equal(Text("text_unable_dia"), AlertText());
        // Gold unchanged and no buff show the refusal charged nothing; booster index 1 is item
        // shop row 2.
        Assert.Equal(1000UL, Service.ACCOUNT.userInfoDetail.gold);
        Assert.False(Service.ACCOUNT.IsHaveBuff(ItemShopDB.GET_ITEM_SHOP_DBDATA(2).buff_id));
    }

    [Fact]
    public void DiamondPurchaseRefusedByTheStoreCreditsNothing()
    {
        StartAsGuest();
        Player.Run("press GameManager.OnBtnShop");
        Player.Run("press ShopPopup.OnBtnDiaShop");
        // One scroll row per DiaShopDB entry; Find returns the first row, which shows entry 1.
        Assert.Equal(DiaShopDB.GET_DIA_SHOP_DB().Count, Find<ShopPopup>()._diaItemScroll.childCount);
        Assert.Equal(DiaShopDB.GET_DIA_SHOP_DBDATA(1).name, Find<ScrollItem_DiaShop>()._nameText.text);

        // With PurchasePaid left false the store refuses, so only the failure alert appears.
        Player.Run("press ScrollItem_DiaShop.OnBtnBuy");

        Assert.Equal(Text("text_purchase_fail"), AlertText());
        Assert.Equal(0UL, Service.ACCOUNT.userInfoDetail.dia);
    }

    [Fact]
    public void PaidDiamondPurchaseCreditsTheServersAmount()
    {
        StartAsGuest();
        Player.Run("press GameManager.OnBtnShop");
        Player.Run("press ShopPopup.OnBtnDiaShop");
        // The flag is reset in finally so a throwing press cannot leave the store accepting
        // purchases for later tests.
        AndroidDevice.PurchasePaid = true;
        try
        {
            Player.Run("press ScrollItem_DiaShop#2.OnBtnBuy");
        }
        finally
        {
            AndroidDevice.PurchasePaid = false;
        }

        // The log line shows the purchase passed the signature step before diamonds were credited.
        Assert.Contains("GmSign Success", Output.ToString());
        Assert.IsType<ShopPopup>(TopPopup());
        Assert.Equal(500UL, Service.ACCOUNT.userInfoDetail.dia);
        // A restart shows the 500 diamonds were kept, not only held in memory.
        StartGame(freshDevice: false);
        Assert.Equal("500", Find<GameManager>()._diaValue.text);
    }

    [Fact]
    public void FreeAndPaidDiamondShortcutsSayComingSoon()
    {
        StartAsGuest();
        Player.Run("press GameManager.OnBtnShop");
        Player.Run("press ShopPopup.OnBtnFreeDia");
        Assert.Equal(Text("text_ready"), AlertText());

        Player.Run("press AlertPopup.ClosePopUp");
        Player.Run("press ShopPopup.OnBtnPayDia");
        Assert.Equal(Text("text_ready"), AlertText());
    }

    // Mailbox

    [Fact]
    public void NewMailsAreCountedOnTheGameScreenUntilTheMailboxLists()
    {
        StartAsGuest();
        RedeemCoupon("WELCOME");
        // The new-mail badge is checked after a restart, once the coupon's mail is on the account.
        StartGame(freshDevice: false);
        GameManager manager = Find<GameManager>();
        Assert.True(manager._newMailObj.activeSelf);
        Assert.Equal("1", manager._mailCountText.text);

        Player.Run("press GameManager.OnBtnMail");

        ScrollItem_Mail mail = Find<ScrollItem_Mail>();
        Assert.Equal("Coupon WELCOME", mail._messageText.text);
        // The WELCOME coupon's mail carries 5,000, shown with a thousands separator.
        Assert.Equal("5,000", mail._countText.text);
        Assert.True(mail._newObj.activeSelf);
        // Listing the mail hides the game screen's badge while the row still marks itself new.
        Assert.False(manager._newMailObj.activeSelf);
    }

    [Fact]
    public void ClaimOneMailThenAllMails()
    {
        StartAsGuest();
        RedeemCoupon("WELCOME");
        Player.Run("press AlertPopup.ClosePopUp");
        Player.Run("press SettingPopup.OnEndEditCoupon CATDIA50");
        Player.Run("press SettingPopup.OnBtCouponConfirm");
        Player.Run("press AlertPopup.ClosePopUp");
        Player.Run("press SettingPopup.OnBtnClose");
        Player.Run("press GameManager.OnBtnMail");
        Assert.Equal(2, Find<MailBoxPopup>()._mailScroll.childCount);

        Player.Run("press ScrollItem_Mail.OnBtnAccept");
        // Claiming the first row adds its 5,000 to the guest's 1,000, leaving the CATDIA50 mail as
        // the only row.
        Assert.Equal(6000UL, Service.ACCOUNT.userInfoDetail.gold);
        Assert.Equal("Coupon CATDIA50", Find<ScrollItem_Mail>()._messageText.text);

        // Claiming all pays the remaining 50 diamonds and empties the list.
        Player.Run("press MailBoxPopup.RecieveAllMail");
        Assert.Equal(50UL, Service.ACCOUNT.userInfoDetail.dia);
        Assert.Equal(0, Find<MailBoxPopup>()._mailScroll.childCount);
    }

    // Partner games

    [Fact]
    public void InstallRewardIsAnsweredOnceThenAlreadyInstalled()
    {
        StartAsGuest();
        Player.Run("press GameManager.OnBtnAppLink");
        Assert.Equal(3, Find<AppLinkPopup>()._appLinkItemScroll.childCount);
        // The banners are not served, so each row shows a black placeholder of its own.
        Assert.Equal(4, Texture2D.blackTexture.width);

        // The first row's install opens its store page, logged to Output, and answers with the
        // reward alert.
        Player.Run("press ScrollItem_AppLink.OnBtnInstall");
        Assert.Contains("OpenURL market://details?id=com.example.puppybakery", Output.ToString());
        Assert.Equal(Text("ui_applink_install_reward_success"), AlertText());

        Player.Run("press AlertPopup.ClosePopUp");
        // A second install of the same game is refused with the already-installed error.
        Player.Run("press ScrollItem_AppLink.OnBtnInstall");
        Assert.Equal(TextManager.Instance.GetErrorString("aleadyinstall"), AlertText());
        ClaimTheOnlyMail("Partner game install reward");
    }

    [Fact]
    public void RewardByGameIDNeedsAnIDAndIsSentOnce()
    {
        StartAsGuest();
        Player.Run("press GameManager.OnBtnAppLink");
        // '#2' presses the second row's reward button, which opens the game ID panel with its
        // request button disabled.
        Player.Run("press ScrollItem_AppLink#2.OnBtnReward");
        AppLinkPopup popup = Find<AppLinkPopup>();
        Assert.True(popup._rewardObj.activeSelf);
        Assert.False(popup._btnReward.interactable);
        Player.Run("press AppLinkPopup.OnEndEditGameID");
        Assert.False(popup._btnReward.interactable);

        // Any non-empty ID enables the request.
        Player.Run("press AppLinkPopup.OnEndEditGameID racer42");
        Assert.True(popup._btnReward.interactable);
        Player.Run("press AppLinkPopup.OnBtnRequestReward");
        Assert.Equal(Text("ui_applink_reward_success"), AlertText());

        Player.Run("press AlertPopup.ClosePopUp");
        Player.Run("press AppLinkPopup.OnBtnRequestReward");
        Assert.Equal(TextManager.Instance.GetErrorString("aleadyinstall"), AlertText());
        ClaimTheOnlyMail("Partner game reward");
    }

    /// <summary>Opens the mailbox, finds that one mail there and claims it.</summary>
    void ClaimTheOnlyMail(string message)
    {
        Player.Run("press GameManager.OnBtnMail");
        // The mailbox must hold exactly this one mail, or the counts below fail.
        Assert.Equal(1, Find<MailBoxPopup>()._mailScroll.childCount);
        Assert.Equal(message, Find<ScrollItem_Mail>()._messageText.text);

        Player.Run("press ScrollItem_Mail.OnBtnAccept");
        // The check assumes the account had no diamonds before, since the mail pays 10.
        Assert.Equal(10UL, Service.ACCOUNT.userInfoDetail.dia);
        Assert.Equal(0, Find<MailBoxPopup>()._mailScroll.childCount);
    }

    /// <summary>Opens the settings' coupon panel and sends the code.</summary>
    void RedeemCoupon(string code)
    {
        // The settings popup stays open afterwards; callers close the alert and settings
        // themselves.
        Player.Run("press GameManager.OnBtnSetting");
        Player.Run("press SettingPopup.OnBtnCoupon");
        Player.Run("press SettingPopup.OnEndEditCoupon " + code);
        Player.Run("press SettingPopup.OnBtCouponConfirm");
    }

    /// <summary>
    /// Expected strings come from the same UI table the popups read, so the tests do not depend on
    /// the wording.
    /// </summary>
    static string Text(string key)
    {
        return TextManager.Instance.GetUIString(key);
    }

    static string AlertText()
    {
        // Fails the test when the top popup is not an alert, so every caller also checks that an
        // alert opened.
        return Assert.IsType<AlertPopup>(TopPopup())._msg.text;
    }
}
