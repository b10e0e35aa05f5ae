/*
 * Drives the main game screen as a player would, through Player.Run presses and PressItem on rows
 * of its scroll lists. It checks the account's gold, diamonds, jobs and cooldowns, and the popup
 * on top. Most tests start a new guest and clear the opening popups through StartPlaying; the Play
 * Games test uses StartGame, a login and CloseOpeningPopups. Player.Wait lets game time pass, so
 * timers pay, profit is stored, the cat cafe gets ready and cats hide. BuyCat and OpenTab reach
 * the pet shop and house lists, and Alert reads the message of the alert on top.
 */
using UnityEngine;
using Xunit;

public class GameScreenTests : GameTest
{
    [Fact]
    public void StoredProfitAndPassiveGoldGrowEverySecondAndTheProfitIsCollected()
    {
        StartPlaying();
        Player.Run("press GameManager.OnBtnPTJob");
        // Row 1 buys the first part-time job; the store's value right after is the baseline.
        PressItem(Find<GameManager>()._ptjobScroll, 1, "OnBtnClick");
        ulong stored = Account().acceptgold;

        Player.Wait(3f);

        Assert.True(Account().gold > 950, "the part-time job pays every second");
        Assert.True(Account().acceptgold > stored, "the job stores its profit every second");
        // The collected gold must reach at least the old gold plus the stored profit.
        ulong expected = Account().gold + Account().acceptgold;
        Player.Run("press GameManager.OnBtnAcceptProfit");
        Assert.Equal("You collected your gold.", Alert());
        Assert.True(Account().gold >= expected);
        Assert.True(Account().acceptgold < stored, "the store starts again from 0");
    }

    [Fact]
    public void TabsSwitchAndTheMenusFoldAndSlide()
    {
        StartPlaying();
        GameManager manager = Find<GameManager>();

        Player.Run("set GameManager._petshopToggle on");
        Player.Run("press GameManager.OnTogglePetShop");
        Assert.True(manager._petshopMenuObj.activeSelf);
        Assert.False(manager._workMenuObj.activeSelf);

        Player.Run("press Canvas_Game_Animator.OnBtnMenuClose");
        // OnBtnMenuClose on the animator folds the menu, which GetMenuClose reports.
        Assert.True(manager.GetMenuClose());
        // A tab chosen while the menu is folded opens it again.
        Player.Run("set GameManager._houseToggle on");
        Player.Run("press GameManager.OnToggleHouse");
        Assert.True(manager._houseMenuObj.activeSelf);
        Assert.False(manager.GetMenuClose());

        Player.Run("set GameManager._workToggle on");
        Player.Run("press GameManager.OnToggleWork");
        Assert.True(manager._workMenuObj.activeSelf);
        Assert.False(manager._houseMenuObj.activeSelf);

        // The slide menu toggles: the first press closes it, and the second opens it again.
        Player.Run("press GameManager.OnBtnSlideMenu");
        Assert.True(manager.GetSldeMenuClose());
        Player.Run("press GameManager.OnBtnSlideMenu");
        Assert.False(manager.GetSldeMenuClose());
    }

    [Fact]
    public void SpeechBubblesShowOnlyAtWork()
    {
        StartPlaying();
        GameManager manager = Find<GameManager>();

        Player.Run("press Canvas_Game_Animator.SetSpeech");
        Assert.True(manager._userSpeechObj.activeSelf);
        // The user's line comes from job 1's speech data.
        Assert.Contains(manager._userSpeechText.text, JobDB.GET_JOB_DBDATA(1).speech);

        // At home, neither the user's nor the boss's bubble shows.
        Player.Run("press GameManager.OnBtnHome");
        Player.Run("press Canvas_Game_Animator.SetSpeech");
        Assert.False(manager._userSpeechObj.activeSelf);
        Assert.False(manager._bossSpeechObj.activeSelf);
    }

    [Fact]
    public void JobLevelsUpToTenThenTheNextJobIsBought()
    {
        StartPlaying();
        Transform jobs = Find<GameManager>()._jobScroll;
        Player.Run("press GameManager.OnBtnJob");
        Assert.True(Find<GameManager>()._jobObj.activeSelf);

        PressItem(jobs, 2, "OnBtnClick");
        Assert.Equal("The previous job must reach level 10.", Alert());
        Player.Run("press AlertPopup.ClosePopUp");

        // Nine presses take job 1 from level 1 to 10 and cost 540 gold in all: 1000 − 540 = 460.
        for (int i = 0; i < 9; i++)
            PressItem(jobs, 1, "OnBtnClick");
        Assert.Equal(10, Account().joblevel);
        Assert.Equal(460UL, Account().gold);

        // Job 2 costs 400 of the 460 left, leaving 60, and starts at level 1.
        PressItem(jobs, 2, "OnBtnClick");
        Assert.Equal(2, Account().job);
        Assert.Equal(1, Account().joblevel);
        Assert.Equal(60UL, Account().gold);

        // The next level of job 2 costs more than is left.
        PressItem(jobs, 2, "OnBtnClick");
        Assert.Equal("Not enough gold for this job.", Alert());
        Assert.Equal(1, Account().joblevel);
    }

    [Fact]
    public void GoHomeThenGoToWorkAtAnUnlockedJob()
    {
        StartPlaying();
        GameManager manager = Find<GameManager>();

        Player.Run("press GameManager.OnBtnHome");
        Assert.True(Service.ACCOUNT.IsHome());
        Assert.Equal("Home", manager._currentJobText.text);
        Assert.True(manager._catCafeObj.activeSelf);

        Player.Run("press GameManager.OnBtnJob");
        // OnBtnSelectJob on row 1 goes to work at job 1, which hides the cat cafe.
        PressItem(manager._jobScroll, 1, "OnBtnSelectJob");
        Assert.False(Service.ACCOUNT.IsHome());
        Assert.Equal(1, Account().currentjob);
        Assert.Equal(JobDB.GET_JOB_DBDATA(1).name, manager._currentJobText.text);
        Assert.False(manager._catCafeObj.activeSelf);
    }

    [Fact]
    public void PartTimeJobIsBoughtAndLevelledButTheNextNeedsLevelTen()
    {
        StartPlaying();
        Transform ptjobs = Find<GameManager>()._ptjobScroll;
        Player.Run("press GameManager.OnBtnPTJob");
        Assert.True(Find<GameManager>()._ptjobObj.activeSelf);

        // The first press buys part-time job 1, and the second raises it to level 2.
        PressItem(ptjobs, 1, "OnBtnClick");
        PressItem(ptjobs, 1, "OnBtnClick");
        Assert.Equal(1, Account().ptjob);
        Assert.Equal(2, Account().ptjoblevel);

        // Job 2's row is refused at level 2, and job 1 stays.
        PressItem(ptjobs, 2, "OnBtnClick");
        Assert.Equal("The previous part-time job must reach level 10.", Alert());
        Assert.Equal(1, Account().ptjob);
    }

    [Fact]
    public void FreeCatCafeVisitOnceReadyAndAVideoCutsTheWait()
    {
        StartPlaying();
        GameManager manager = Find<GameManager>();
        // The cafe is not ready yet: its button is off and offers the video instead.
        Assert.False(manager._btnPlayCat.interactable);
        Assert.True(manager._btnPlayCatCoolTime.interactable);

        // After 10 s the cafe is ready.
        Player.Wait(10f);
        Assert.True(manager._btnPlayCat.interactable);
        Player.Run("press GameManager.OnBtnCatCafe");
        // The free visit raises cat 1's love from 50 to 70.
        Assert.Equal(70, Service.ACCOUNT.GetCatInfo(1).love);
        Player.Wait(1f);
        Assert.False(manager._btnPlayCat.interactable);
        // The wait starts again at more than 86000 s, and the video cuts at least 7200 s off it.
        int wait = Account().catcafe_cooltime;
        Assert.True(wait > 86000);

        Player.Run("press GameManager.OnBtnCatCafeCoolTime");
        Assert.True(Account().catcafe_cooltime <= wait - 7200);
    }

    [Fact]
    public void LeaderboardAndAchievementsOpenWithPlayGamesAndAchievementsAreReported()
    {
        StartGame();
        Player.Run("press LoginManager.OnBtnLoginForGooglePlus");
        // This gives the Google Play login a second of game time before the opening popups are
        // closed.
        Player.Wait(1f);
        CloseOpeningPopups();

        Player.Run("press GameManager.OnBtnRank");
        // The Play Games calls are seen as lines in the captured Output.
        Assert.Contains("PlayGames ShowLeaderboardUI", Output.ToString());
        Player.Run("press GameManager.OnBtnAchievement");
        Assert.Contains("PlayGames ShowAchievementsUI", Output.ToString());

        // Buying cat 2 reaches the BUY_CAT achievement.
        BuyCat(2);
        // Achievement 1's id is reported at 100.
        Assert.Contains("PlayGames ReportProgress " + AchievementDB.GET_ACHIEVEMENT_DBDATA(1).gid + " 100", Output.ToString());
    }

    [Fact]
    public void BuyACatWithGoldThenShareItForFiftyDiamonds()
    {
        StartPlaying();

        BuyCat(2);
        Assert.True(Service.ACCOUNT.IsHaveCat(2));
        // Cat 2 costs 500 gold.
        Assert.Equal(500UL, Account().gold);
        Assert.IsType<PopupBuyCatResult>(TopPopup());

        // Sharing pays 50 diamonds and closes the result popup.
        Player.Run("press PopupBuyCatResult.OnBtnYes");
        Assert.Equal(50UL, Account().dia);
        Assert.False(TopPopup() is PopupBuyCatResult);
    }

    [Fact]
    public void BuyACatWithDiamondsOnlyWhenTheyAreThereAndEveryCatIsGood()
    {
        StartPlaying();

        BuyCat(3);
        Assert.Equal("Not enough diamonds for this cat.", Alert());
        Player.Run("press AlertPopup.ClosePopUp");

        // Ten diamonds, credited through the server, are exactly cat 3's price, which leaves 0.
        Service.ACCOUNT.GetCash(10);
        Player.Wait(0.5f);
        BuyCat(3);
        Assert.True(Service.ACCOUNT.IsHaveCat(3));
        Assert.Equal(0UL, Account().dia);
        Assert.IsType<PopupBuyCatResult>(TopPopup());
        Player.Run("press PopupBuyCatResult.OnBtnNo");

        // Cat 3 is at good 4, so no further cat can be bought.
        BuyCat(4);
        Assert.Equal("Every cat needs 5 good first.", Alert());
        Assert.False(Service.ACCOUNT.IsHaveCat(4));
    }

    [Fact]
    public void OpenAnOwnedCatFromThePetShop()
    {
        StartPlaying();

        OpenTab("PetShop");
        PressItem(Find<GameManager>()._petshopScroll, 1, "OnBtnClick");

        Assert.IsType<CatPopup>(TopPopup());
        Assert.Equal("Nabi", Find<CatPopup>()._catNameText.text);
    }

    [Fact]
    public void TheLowLoveIconOpensTheCatPopup()
    {
        StartPlaying();

        Player.Run("press ScrollItem_LowLoveCat.OnBtnClick");

        Assert.IsType<CatPopup>(TopPopup());
        Assert.Equal("Nabi", Find<CatPopup>()._catNameText.text);
    }

    [Fact]
    public void BuyFurnitureForGoldShowsItInTheRoomButNotForMissingDiamonds()
    {
        StartPlaying();
        OpenTab("House");
        Transform house = Find<GameManager>()._houseScroll;

        // Row 4 costs diamonds, and the guest has none.
        PressItem(house, 4, "OnBtnClick");
        Assert.Equal("Not enough diamonds for this furniture.", Alert());
        Player.Run("press AlertPopup.ClosePopUp");

        PressItem(house, 1, "OnBtnClick");
        // Row 1 asks for confirmation in a QuitPopup and costs 100 gold (1000 − 100 = 900); the
        // piece then stands in the room as furniture 1.
        Player.Run("press QuitPopup.OnBtnConfirm");
        Assert.True(Service.ACCOUNT.IsHaveFurniture(1));
        Assert.Equal(900UL, Account().gold);
        Assert.Equal(1, Find<Furniture>()._furnitureID);
    }

    [Fact]
    public void TapFurnitureForGold()
    {
        StartPlaying();
        OpenTab("House");
        PressItem(Find<GameManager>()._houseScroll, 1, "OnBtnClick");
        Player.Run("press QuitPopup.OnBtnConfirm");

        Player.Run("press Furniture.OnBtnTouch");

        // A tap pays 10 to 20 gold over the 900 left.
        Assert.InRange(Account().gold, 910UL, 920UL);
    }

    [Fact]
    public void PettingACatGivesGoldOrDiamondsUntilItIsAngry()
    {
        StartPlaying();
        BuyCat(2);
        Player.Run("press PopupBuyCatResult.OnBtnNo");

        // CatModelIndex finds which CatModel shows cat 1; buying cat 2 left 500 gold, and a pet
        // adds 10 to 19.
        Player.Run("press CatModel#" + CatModelIndex(1) + ".OnBtnCat");
        Assert.InRange(Account().gold, 510UL, 519UL);
        // With cat 2's own diamond ready, a pet pays one diamond, and the cooldown staying 0 shows
        // that the pet did not collect the cat's own diamond.
        Service.ACCOUNT.GetCatInfo(2).dia_cooltime = 0;
        Player.Run("press CatModel#" + CatModelIndex(2) + ".OnBtnCat");
        Assert.Equal(1UL, Account().dia);
        Assert.True(Service.ACCOUNT.GetCatInfo(2).dia_cooltime == 0, "the cat's own diamond is still there to collect");

        // Fifteen more pets make cat 1 angry, and while touch_cooltime runs a pet pays nothing.
        for (int i = 0; i < 15; i++)
            Player.Run("press CatModel#" + CatModelIndex(1) + ".OnBtnCat");
        Assert.True(Service.ACCOUNT.GetCatInfo(1).touch_cooltime > 0, "the cat is angry");
        ulong gold = Account().gold;
        Player.Run("press CatModel#" + CatModelIndex(1) + ".OnBtnCat");
        Assert.Equal(gold, Account().gold);
    }

    [Fact]
    public void CollectACatsDiamondAndADiamondBowlsDiamond()
    {
        StartPlaying();
        BuyCat(2);
        Player.Run("press PopupBuyCatResult.OnBtnNo");
        OpenTab("House");
        PressItem(Find<GameManager>()._houseScroll, 2, "OnBtnClick");
        Player.Run("press QuitPopup.OnBtnConfirm");
        Furniture bowl = Find<Furniture>();

        // The diamonds come after 60 to 120 s; by then one of the two cats has hidden, and the
        // next one hides no sooner than 120 s later.
        for (int i = 0; i < 13 && !(Service.ACCOUNT.GetHideCatCount() == 1 && bowl._btnDia.gameObject.activeSelf && Find<CatModel>()._btn_dia.gameObject.activeSelf); i++)
            Player.Wait(10f);
        // The visible cat is whichever one did not hide, so its id is read rather than assumed.
        int catID = Find<CatModel>().GetCatID();
        Player.Run("press CatModel.OnBtnCatDia");
        Player.Run("press Furniture.OnBtnDia");
        Player.Wait(1f);

        // One diamond comes from the cat and one from the bowl; a second of waiting comes before
        // the count.
        Assert.Equal(2UL, Account().dia);
        Assert.True(Service.ACCOUNT.GetCatInfo(catID).dia_cooltime > 0, "the cat's diamond comes again later");
        Assert.True(Service.ACCOUNT.GetFurnitureInfo(2).cooltime > 0, "the bowl's diamond comes again later");
    }

    [Fact]
    public void AutoCollectFliesEachDiamondOnceAndPaysItOnce()
    {
        StartPlaying();
        OpenTab("House");
        PressItem(Find<GameManager>()._houseScroll, 2, "OnBtnClick");
        Player.Run("press QuitPopup.OnBtnConfirm");
        // Shop item 1 is bought with diamonds granted here, and then the cat's and the bowl's
        // diamonds are both made ready at once.
        Service.ACCOUNT.GetCash(5);
        Player.Run("press GameManager.OnBtnShop");
        Player.Run("press ShopPopup.OnBtnItemShop");
        Player.Run("press ShopPopup.OnBtnItem 1");
        Player.Run("press ShopPopup.OnBtnClose");
        CatModel cat = Find<CatModel>();
        Service.ACCOUNT.GetCatInfo(cat.GetCatID()).dia_cooltime = 0;
        Service.ACCOUNT.GetFurnitureInfo(2).cooltime = 0;

        Player.Wait(0.5f);
        // Assert.Single fails if a second tween was added to the same diamond while it flies.
        Assert.Single(cat._btn_dia.gameObject.GetComponents<iTween>());
        Assert.Single(Find<Furniture>()._btnDia.gameObject.GetComponents<iTween>());
        Player.Wait(2f);
        // After the flights, each of the two diamonds has been paid once: 2.
        Assert.Equal(2UL, Account().dia);
    }

    [Fact]
    public void FindAHiddenCat()
    {
        StartPlaying();
        // The cat hides after 60 to 119 s.
        for (int i = 0; i < 13 && Service.ACCOUNT.GetHideCatCount() == 0; i++)
            Player.Wait(10f);
        Assert.Equal(1, Service.ACCOUNT.GetHideCatCount());
        // This searches the HideFurniture objects from 1 upward for the one the cat hides behind.
        int n = 1;
        while (!Service.ACCOUNT.IsHideCatByFurnitureID(Find<HideFurniture>(n)._furnitureID))
            n++;
        ulong gold = Account().gold;

        // Up to 16 presses on that furniture, stopping once the found-cat popup is on top.
        for (int i = 0; i < 16 && !(TopPopup() is HideFurniturePopup); i++)
            Player.Run("press HideFurniture#" + n + ".OnBtnHideFurniture");
        Assert.IsType<HideFurniturePopup>(TopPopup());
        Player.Run("press HideFurniturePopup.OnBtnClose");

        Assert.Equal(0, Service.ACCOUNT.GetHideCatCount());
        // Finding the cat pays at least 100 gold.
        Assert.True(Account().gold >= gold + 100);
    }

    static ServiceData.UserInfoDetail Account()
    {
        return Service.ACCOUNT.userInfoDetail;
    }

    static string Alert()
    {
        // The cast throws, and so fails the test, when the top popup is not an alert.
        return ((AlertPopup)TopPopup())._msg.text;
    }

    void StartPlaying()
    {
        StartAsGuest();
        CloseOpeningPopups();
    }

    /// <summary>Closes the prologue, the tutorial, the tip and the first story mission.</summary>
    void CloseOpeningPopups()
    {
        // At most 10 popups are closed; the tutorial needs its confirm button, and the others
        // close with back.
        for (int i = 0; i < 10 && TopPopup() != null; i++)
        {
            if (TopPopup() is TutorialPopup)
                Player.Run("press TutorialPopup.OnBtnForceCloseConfirm");
            else
                Player.Run("back");
        }
        Assert.Null(TopPopup());
    }

    void BuyCat(int catID)
    {
        OpenTab("PetShop");
        // Pet shop row n holds cat n.
        PressItem(Find<GameManager>()._petshopScroll, catID, "OnBtnClick");
        Player.Run("press BuyCatPopup.OnBtnYes");
    }

    static int CatModelIndex(int catID)
    {
        int n = 1;
        // This counts CatModel objects from 1 until one shows catID.
        while (Find<CatModel>(n).GetCatID() != catID)
            n++;
        return n;
    }
}
