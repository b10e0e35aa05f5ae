/*
 * Drives the cat popup and the popups it opens as a player would: Player.Run presses handlers by
 * type and method name (with an optional argument, or a #n suffix for one of several objects of a
 * type), sets toggles and sends back, and Player.Wait lets game time pass. Each test first reaches
 * a cat through OpenCat, which starts a guest at home via StartAtHome and opens the cat from the
 * my-cats list. It then checks the popups' own texts and objects and the records kept by
 * Service.ACCOUNT. AssertAlert reads and dismisses alerts, and WithoutVideo makes the video fail
 * for the steps it wraps. Gold figures start from the new guest's 1000.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using static ServiceData;

public class CatPopupTests : GameTest
{
    [Fact]
    public void ViewingACatShowsItsProfileAndSwitchesBetweenOutfitsAndToys()
    {
        CatPopup popup = OpenCat(1);

        Assert.Equal("Nabi", popup._catNameText.text);
        Assert.Equal("Birthday March 3", popup._catDataBirthText.text);
        Assert.Equal("Breed Shorthair", popup._catDataTypeText.text);
        Assert.Equal("Gender Female", popup._catDataGenderText.text);
        Assert.Equal("Good 5", popup._catDataGoodText.text);
        // Cat 1 starts at 50 love, shown as 50%; the play test adds its winnings to this 50.
        Assert.Equal("50%", popup._catLoveGaugeText.text);
        // This is checked exactly: at 50% the gauge image is 143 wide, so any change to the
        // gauge's full width or its scaling fails here.
        Assert.Equal(143f, popup._catLoveGaugeImage.rectTransform.sizeDelta.x);
        Assert.True(popup._catLoveTimer.transform.localScale.x > 0.9f);

        // The two toggles are a group: switching one on switches the other off.
        Player.Run("set CatPopup._accToggle off");
        Player.Run("set CatPopup._catToyToggle on");
        Player.Run("press CatPopup.OnToggleCatToy");
        Assert.False(popup._accObj.activeSelf);
        Assert.True(popup._toyObj.activeSelf);
        Player.Run("set CatPopup._catToyToggle off");
        Player.Run("set CatPopup._accToggle on");
        Player.Run("press CatPopup.OnToggleAcc");
        Assert.True(popup._accObj.activeSelf);
        Assert.False(popup._toyObj.activeSelf);

        Player.Run("press CatPopup.OnBtnClose");
        // It is compared with == rather than Assert.Null, since a closed popup is a destroyed
        // Unity object that compares equal to null while the variable still holds it.
        Assert.True(popup == null);
    }

    [Fact]
    public void PlayingPaysGoldAndCollectsTheRoundsWinnings()
    {
        CatPopup popup = OpenCat(1);
        Player.Run("press CatPopup.OnBtnPlay"); // a new cat rests first: the video skips it
        // The video cleared the rest, so the button now offers a paid play.
        Assert.Equal("Play", popup._btnPlayText.text);

        PlayCatPopup play = StartPlay();
        // The play cost of 100 is taken when the game starts: 1000 − 100 = 900.
        Assert.Equal(900UL, Detail().gold);
        // Each round runs the start animation, then a pick (or the select animation running out),
        // then the result animation; the count goes 3/3, 2/3, 1/3, 0/3.
        Player.Run("press PlayCatPopup.OnCallBackStartAni");
        Player.Run("press PlayCatPopup.OnBtnClick 1");
        Player.Run("press PlayCatPopup.OnCallBackResultAni");
        Assert.Equal("2/3", play._countText.text);
        Player.Run("press PlayCatPopup.OnCallBackStartAni");
        Player.Run("press PlayCatPopup.OnCallBackSelectAni"); // no pick in time
        Player.Run("press PlayCatPopup.OnCallBackResultAni");
        Player.Run("press PlayCatPopup.OnCallBackStartAni");
        Player.Run("press PlayCatPopup.OnBtnClick 3");
        Player.Run("press PlayCatPopup.OnCallBackResultAni");
        Assert.Equal("0/3", play._countText.text);
        // The popup's running totals are read before closing and compared with the account
        // afterwards.
        int love = int.Parse(play._loveValueText.text);
        string dia = play._diaValueText.text;
        // The test expects at least 2 love per round over the 3 rounds, the missed pick included.
        Assert.True(love >= 2 * 3);

        Player.Run("press PlayCatPopup.OnBtnClose");

        Assert.True(play == null);
        CatInfo cat = Service.ACCOUNT.GetCatInfo(1);
        // The account gets exactly the shown winnings on top of the starting 50 love, and one play
        // is counted.
        Assert.Equal(50 + love, cat.love);
        Assert.Equal(1, cat.play);
        Assert.Equal(dia, Detail().dia.ToString());
        // A rest of more than 590 s begins, so the button goes back to offering the video.
        Assert.Equal("Video", popup._btnPlayText.text);
        Assert.True(cat.play_cooltime > 590);
    }

    [Fact]
    public void PlayIsRefusedWithoutGoldOrDiamondsAndDiamondsArePaidThroughTheServer()
    {
        OpenCat(1);
        Player.Run("press CatPopup.OnBtnPlay");
        // 99 is one short of the 100 play cost, and the refusal must leave it untouched.
        Detail().gold = 99;
        Player.Run("press CatPopup.OnBtnPlay");
        AssertAlert("Not enough gold.");
        Assert.Equal(99UL, Detail().gold);
        Player.Run("press CatPopup.OnBtnClose");

        // Cat 3 (given here without the pet shop) plays for a diamond.
        Service.ACCOUNT.BuyCat(3, ECostType.DIA, 0);
        // This clears cat 3's rest, so the next press reaches the diamond payment rather than the
        // video.
        Service.ACCOUNT.InitPlayCatCoolTime(3);
        // closeTip: false also skips StartAtHome, so the same guest keeps playing.
        OpenCat(3, closeTip: false);
        Player.Run("press CatPopup.OnBtnPlay");
        AssertAlert("Not enough diamonds.");

        // The diamond is credited through the server, so half a second passes before play; paying
        // it leaves 0.
        Service.ACCOUNT.GetCash(1);
        Player.Wait(0.5f);
        StartPlay();
        Assert.Equal(0UL, Detail().dia);
    }

    [Fact]
    public void AVideoSkipsThePlayCooldownOnlyWhenItFinishes()
    {
        CatPopup popup = OpenCat(1);
        Assert.Equal("Video", popup._btnPlayText.text);

        // With no ad to show, the video counts as unfinished and the rest stays.
        WithoutVideo(() => Player.Run("press CatPopup.OnBtnPlay"));
        AssertAlert("The video did not finish.");
        Assert.True(Service.ACCOUNT.GetCatInfo(1).play_cooltime > 0);

        Player.Run("press CatPopup.OnBtnPlay");
        // A finished video sets the rest to exactly 0, and the button then shows the 100-gold
        // play.
        Assert.Equal(0, Service.ACCOUNT.GetCatInfo(1).play_cooltime);
        Assert.Equal("Play", popup._btnPlayText.text);
        Assert.Equal("100", popup._playCostValueText.text);
    }

    [Fact]
    public void AVideoReplaysTheRoundsAndKeepsTheWinnings()
    {
        OpenCat(1);
        Player.Run("press CatPopup.OnBtnPlay");
        PlayCatPopup play = StartPlay();
        for (int i = 0; i < 3; i++)
        {
            Player.Run("press PlayCatPopup.OnCallBackStartAni");
            Player.Run("press PlayCatPopup.OnCallBackSelectAni");
            Player.Run("press PlayCatPopup.OnCallBackResultAni");
        }
        string love = play._loveValueText.text;
        Assert.Equal("0/3", play._countText.text);

        // A failed video leaves the finished game at 0/3.
        WithoutVideo(() => Player.Run("press PlayCatPopup.OnBtnReGame"));
        AssertAlert("The video did not finish.");
        Assert.Equal("0/3", play._countText.text);

        // A finished video restarts the count at 3/3 but keeps the love already won, so the next
        // round must raise it.
        Player.Run("press PlayCatPopup.OnBtnReGame");
        Assert.Equal("3/3", play._countText.text);
        Player.Run("press PlayCatPopup.OnCallBackStartAni");
        Player.Run("press PlayCatPopup.OnCallBackSelectAni");
        Assert.True(int.Parse(play._loveValueText.text) > int.Parse(love));
    }

    [Fact]
    public void CuringADepressedCatCostsGoldAndIsRefusedWithoutIt()
    {
        CatPopup popup = OpenCat(1);
        // Love 0 makes the cat depressed; the popup is closed and reopened, without a new guest,
        // so the button shows the cure.
        Service.ACCOUNT.GetCatInfo(1).love = 0;
        Player.Run("press CatPopup.OnBtnClose");
        popup = OpenCat(1, closeTip: false);
        Assert.Equal("Cheer up", popup._btnPlayText.text);
        // Cheering up costs 200 gold.
        Assert.Equal("200", popup._btnDepressionCostValueText.text);

        // One gold short: the cure is refused, and love stays at 0.
        Detail().gold = 199;
        Player.Run("press CatPopup.OnBtnDepression");
        AssertAlert("Not enough gold.");
        Assert.Equal(0, Service.ACCOUNT.GetCatInfo(1).love);

        Detail().gold = 1000;
        // 1000 − 200 leaves 800, shown on the game screen and compared with its thousands
        // separators removed; love 10 shows as 10%.
        Player.Run("press CatPopup.OnBtnDepression");
        Assert.Equal(10, Service.ACCOUNT.GetCatInfo(1).love);
        Assert.Equal("800", Find<GameManager>()._goldValue.text.Replace(",", ""));
        Assert.Equal("10%", popup._catLoveGaugeText.text);
    }

    [Fact]
    public void AVideoCuresADepressedCat()
    {
        OpenCat(1);
        Service.ACCOUNT.GetCatInfo(1).love = 0;

        // The popup is not reopened: the play press itself sees love 0 and runs the cure through
        // the video, at no gold cost.
        Player.Run("press CatPopup.OnBtnPlay");

        Assert.Equal(10, Service.ACCOUNT.GetCatInfo(1).love);
        Assert.Equal(1000UL, Detail().gold);
    }

    [Fact]
    public void AnOutfitIsRefusedBeforeTheOneBeforeItThenBoughtAndWorn()
    {
        CatPopup popup = OpenCat(1);
        // Row n holds outfit n: 1 is the worn basic outfit and 2 the unowned ribbon.
        ScrollItem_Costume basic = Find<ScrollItem_Costume>(1), ribbon = Find<ScrollItem_Costume>(2);
        Assert.True(basic._equipObj.activeSelf);
        Assert.True(ribbon._normalObj.activeSelf);

        // Outfit 3 is refused while outfit 2 is not owned, and the buy panel stays closed.
        Player.Run("press ScrollItem_Costume#3.OnBtnClick");
        AssertAlert("Buy the outfit before this one first.");
        Assert.False(popup._buyObj.activeSelf);

        Player.Run("press ScrollItem_Costume#2.OnBtnClick");
        // Cancelling the buy panel charges nothing.
        Player.Run("press CatPopup.OnBtnBuyCancel");
        Assert.Equal(1000UL, Detail().gold);
        Player.Run("press ScrollItem_Costume#2.OnBtnClick");
        Assert.True(popup._buyObj.activeSelf);
        Player.Run("press CatPopup.OnBtnBuyConfirm");

        // The ribbon costs 300 (1000 − 300 = 700) and is worn once bought, which leaves the basic
        // outfit merely owned.
        Assert.Equal(700UL, Detail().gold);
        Assert.True(Service.ACCOUNT.GetCatCostumeInfo(1, 2).ishave);
        Assert.True(ribbon._equipObj.activeSelf);
        Assert.True(basic._haveObj.activeSelf);

        // Row 1 is stored as costume_index 0, one below the row number.
        Player.Run("press ScrollItem_Costume#1.OnBtnClick");
        Assert.Equal(0, Service.ACCOUNT.GetCatInfo(1).costume_index);
        Assert.True(basic._equipObj.activeSelf);
        Assert.True(ribbon._haveObj.activeSelf);

        // The server refuses the crown's diamonds; a toy chosen next is the one bought.
        Detail().dia = 5;
        Player.Run("press ScrollItem_Costume#3.OnBtnClick");
        Player.Run("press CatPopup.OnBtnBuyConfirm");
        Assert.False(Service.ACCOUNT.GetCatCostumeInfo(1, 3).ishave);
        OpenToys();
        // The toy bought from row 4 is checked as toy 3; the toy test checks row 3 as 2 in the
        // same way.
        Player.Run("press ScrollItem_Costume#4.OnBtnClick");
        Player.Run("press CatPopup.OnBtnBuyConfirm");
        Assert.True(Service.ACCOUNT.IsHaveCatToy(1, 3));
    }

    [Fact]
    public void ToysAreBoughtForGoldOrForDiamondsThroughTheServer()
    {
        OpenCat(1);
        OpenToys();
        ScrollItem_Costume ball = Find<ScrollItem_Costume>(3);

        Player.Run("press ScrollItem_Costume#3.OnBtnClick");
        // Row 3's toy costs diamonds, and there are none yet.
        AssertAlert("Not enough diamonds.");
        // Two diamonds arrive through the server; buying leaves 0, so this toy costs 2.
        Service.ACCOUNT.GetCash(2);
        Player.Wait(0.5f);
        Player.Run("press ScrollItem_Costume#3.OnBtnClick");
        Player.Run("press CatPopup.OnBtnBuyConfirm");
        Assert.True(Service.ACCOUNT.IsHaveCatToy(1, 2));
        Assert.True(ball._haveObj.activeSelf);
        Assert.Equal(0UL, Detail().dia);

        Player.Run("press ScrollItem_Costume#4.OnBtnClick");
        Player.Run("press CatPopup.OnBtnBuyConfirm");
        Assert.True(Service.ACCOUNT.IsHaveCatToy(1, 3));
        // Row 4's toy costs 50 gold: 1000 − 50 = 950.
        Assert.Equal(950UL, Detail().gold);
    }

    [Fact]
    public void StrokingTheCatByDraggingEarnsGold()
    {
        OpenCat(1);

        for (int i = 0; i < 7; i++)
            Player.Run("press TouchTouchDrag.OnDrag");

        Assert.Equal(1, Service.ACCOUNT.GetCatInfo(1).touch_count);
        // Seven drags count as one stroke, which pays 10 to 19 gold on top of 1000.
        Assert.InRange(Detail().gold, 1010UL, 1019UL);
    }

    [Fact]
    public void FiveToysUnlockTheAnimationsWhereTheCatActsOnRequest()
    {
        CatPopup popup = OpenCat(1);
        // Before five toys the cat still acts on request with animation 04, and the animation
        // button is off.
        Player.Run("press CatPopup.OnBtnAction 3");
        Assert.Equal("04", Model(popup._catPos)._cat.startingAnimation);
        Assert.False(popup._btnCatAni.interactable);

        OpenToys();
        // Rows 4 to 8 are five toys, bought one after another.
        for (int toy = 4; toy <= 8; toy++)
        {
            Player.Run("press ScrollItem_Costume#" + toy + ".OnBtnClick");
            Player.Run("press CatPopup.OnBtnBuyConfirm");
        }
        Assert.True(popup._btnCatAni.interactable);

        Player.Run("press CatPopup.OnBtnCatAni");
        // The animation popup takes the cat popup's place on top.
        CatAniPopup ani = Assert.IsType<CatAniPopup>(TopPopup());
        Assert.True(popup == null);
        Player.Run("press CatAniPopup.OnBtnAction 1");
        Assert.Equal("02", Model(ani._catPos)._cat.startingAnimation);
        // After 4 s the requested animation is still the model's starting one.
        Player.Wait(4f);
        Assert.Equal("02", Model(ani._catPos)._cat.startingAnimation);

        Player.Run("press CatAniPopup.OnBtnClose");
        Assert.True(ani == null);

        // The my-cats list the cat was opened from is still there.
        Player.Run("press ScrollItem_MyCat#1.OnBtnClick");
        Player.Run("press CatPopup.OnBtnCatAni");
        ani = Find<CatAniPopup>();
        // From the animation popup, the my-cats button goes back to the list and closes the
        // animation popup.
        Player.Run("press CatAniPopup.OnBtnMyCat");
        Assert.IsType<MyCatPopup>(TopPopup());
        Assert.True(ani == null);
    }

    [Fact]
    public void MyCatsListsEveryCatAndOpensAnOwnedOne()
    {
        StartAtHome();
        Player.Run("press GameManager.OnBtnMyCat");
        Assert.Equal("My cats", Assert.IsType<MyCatPopup>(TopPopup())._title.text);
        Assert.Equal("Coco", Find<ScrollItem_MyCat>(2)._nameText.text);
        // Only cat 1, at good 5, shows the good image.
        Assert.True(Find<ScrollItem_MyCat>(1)._goodImage.gameObject.activeSelf);
        Assert.False(Find<ScrollItem_MyCat>(2)._goodImage.gameObject.activeSelf);

        // Cat 2 isn't owned, so its row opens nothing and the list stays on top.
        Player.Run("press ScrollItem_MyCat#2.OnBtnClick");
        Assert.IsType<MyCatPopup>(TopPopup());

        Player.Run("press ScrollItem_MyCat#1.OnBtnClick");
        Assert.Equal("Nabi", Find<CatPopup>()._catNameText.text);
    }

    /// <summary>A new guest with the first-start popups answered, at the game screen.</summary>
    void StartAtHome()
    {
        StartAsGuest();
        // The loop is capped at 20 rounds so that a popup with no handled case can't loop forever;
        // the Assert.Null after it then fails instead.
        for (int i = 0; i < 20 && TopPopup() != null; i++)
        {
            PopupBase top = TopPopup();
            if (top is ProloguePopup)
                Player.Run("press ProloguePopup.OnBtnNext");
            else if (top is TutorialPopup)
                Player.Run("press TutorialPopup.OnBtnForceCloseConfirm");
            else if (top is TutoringPopup)
                Player.Run("press TutoringPopup.OnBtnClose");
            else if (top is MissionPopup)
            {
                // This picks choice 2 and takes the reward before closing the first story mission.
                Player.Run("press MissionPopup.OnBtnSelect 2");
                Player.Run("press MissionPopup.OnBtnReward");
                Player.Run("press MissionPopup.OnBtnClose");
            }
        }
        Assert.Null(TopPopup());
    }

    /// <summary>Opens an owned cat from the my-cats list, closing the cat popup's first tip.</summary>
    CatPopup OpenCat(int catID, bool closeTip = true)
    {
        if (closeTip)
            StartAtHome();
        Player.Run("press GameManager.OnBtnMyCat");
        Player.Run("press ScrollItem_MyCat#" + catID + ".OnBtnClick");
        // The tip only appears on a first opening, so it is closed only when it is on top.
        if (TopPopup() is TutoringPopup)
            Player.Run("press TutoringPopup.OnBtnClose");
        return Assert.IsType<CatPopup>(TopPopup());
    }

    /// <summary>Presses play on a ready cat; the play popup's first tip holds the game until closed.</summary>
    PlayCatPopup StartPlay()
    {
        Player.Run("press CatPopup.OnBtnPlay");
        if (TopPopup() is TutoringPopup)
            Player.Run("press TutoringPopup.OnBtnClose");
        return Assert.IsType<PlayCatPopup>(TopPopup());
    }

    /// <summary>
    /// While the action runs, InterstitialAd.NoFill leaves no ad to show; finally turns it back off
    /// even when an assertion throws, so later steps get videos again.
    /// </summary>
    static void WithoutVideo(System.Action action)
    {
        InterstitialAd.NoFill = true;
        try
        {
            action();
        }
        finally
        {
            InterstitialAd.NoFill = false;
        }
    }

    void AssertAlert(string message)
    {
        // This fails unless an AlertPopup is on top; back then closes it so the test can go on.
        AlertPopup alert = Assert.IsType<AlertPopup>(TopPopup());
        Assert.Equal(message, alert._msg.text);
        Player.Run("back");
    }

    /// <summary>Switches the cat popup to its toys tab, where row n is toy n (1-8).</summary>
    void OpenToys()
    {
        Player.Run("set CatPopup._accToggle off");
        Player.Run("set CatPopup._catToyToggle on");
        Player.Run("press CatPopup.OnToggleCatToy");
    }

    static CatModel Model(Transform catPos)
    {
        CatModel model = null;
        // Each child's CatModel replaces the last, so the last child's is returned, and with no
        // children the result is null.
        foreach (Transform child in catPos)
            model = child.GetComponent<CatModel>();
        return model;
    }

    static UserInfoDetail Detail()
    {
        return Service.ACCOUNT.userInfoDetail;
    }
}
