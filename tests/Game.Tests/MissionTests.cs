/*
 * Plays the story content after a guest start: the prologue, the tutorial and its clear request,
 * the tip popups, story missions, cat missions opened from the cat's bubble, the cat book and the
 * diary. Most tests first call CloseOnboarding to get past the prologue, the skipped tutorial and
 * the opening tips. They then call AnswerMission to settle mission 1 before checking what that
 * unlocks. Presses go by method name through the player. Waits give the server and typed-out text
 * time to finish, and the checks read widget texts, the top popup and Service.ACCOUNT.
 */
using Xunit;

public class MissionTests : GameTest
{
    [Fact]
    public void PrologueStepsThroughItsCutsThenCloses()
    {
        StartAsGuest();
        ProloguePopup prologue = Find<ProloguePopup>();
        Assert.Equal("One rainy day, a small cat sat by my door.", prologue._context[0].text);

        // Four Next presses reach the last cut, whose button reads Close. The fifth press closes
        // it, which is why CloseOnboarding presses five times.
        for (int i = 0; i < 4; i++)
            Player.Run("press ProloguePopup.OnBtnNext");
        Assert.Equal("Close", prologue._btnNextText.text);
        Player.Run("press ProloguePopup.OnBtnNext");
        Player.Wait(1f);

        Assert.True(prologue == null);
        // Besides the destroyed-object check, the popup list must hold no prologue.
        Assert.DoesNotContain(PopupManager.Instance.PopupList, p => p.GetComponent<ProloguePopup>() != null);
    }

    [Fact]
    public void TutorialClearIsSentOnceThenAnsweredAsAlreadyCleared()
    {
        StartAsGuest();
        // Two tips are closed and the prologue is stepped through, so that the tutorial is the
        // popup being played.
        Player.Run("press TutoringPopup.OnBtnClose");
        Player.Run("press TutoringPopup.OnBtnClose");
        for (int i = 0; i < 5; i++)
            Player.Run("press ProloguePopup.OnBtnNext");

        PlayTutorialToTheEnd();
        Assert.Equal("Tutorial done! A gift is in your mail.", Find<AlertPopup>()._msg.text);
        Player.Run("back");
        Player.Run("press GameManager.OnBtnMail");
        // The clear's reward arrives as a mail.
        Assert.Equal("Tutorial reward", Find<ScrollItem_Mail>()._messageText.text);
        Player.Run("press MailBoxPopup.OnBtnClose");

        // Played again from the settings, the server answers that it is already cleared: no second
        // reward, and the tutorial now closes without asking.
        Player.Run("press GameManager.OnBtnSetting");
        Player.Run("press SettingPopup.OnBtnTutorial");
        PlayTutorialToTheEnd();
        Assert.True(Service.ACCOUNT.userInfoDetail.user.tutorialClear);
        Assert.IsType<TutorialPopup>(TopPopup());
        Player.Run("press TutorialPopup.OnBtnClose");
        // On the second play the tutorial stays on top after the end, and its close button now
        // removes it without the force-close prompt.
        Assert.IsNotType<TutorialPopup>(TopPopup());
        Player.Run("press GameManager.OnBtnMail");
        Assert.Single(Service.ACCOUNT.mailBoxInfo.mailInfoMap);
    }

    [Fact]
    public void SkippingTheTutorialAsksFirstAndSendsNothing()
    {
        StartAsGuest();
        TutorialPopup tutorial = Find<TutorialPopup>();

        Player.Run("press TutorialPopup.OnBtnClose");
        // The first close only shows the force-close prompt. Cancel hides it, and only close
        // followed by confirm ends the tutorial.
        Assert.True(tutorial._forceCloseObj.activeSelf);
        Player.Run("press TutorialPopup.OnBtnForceCloseCancel");
        Assert.False(tutorial._forceCloseObj.activeSelf);
        Player.Run("press TutorialPopup.OnBtnClose");
        Player.Run("press TutorialPopup.OnBtnForceCloseConfirm");
        Player.Wait(1f);

        Assert.True(tutorial == null);
        // No request to tutorial_clear.php appears in the output, so a skip is never reported as a
        // clear.
        Assert.DoesNotContain("tutorial_clear.php", Output.ToString());
    }

    [Fact]
    public void TipsOpenOneAtATimeAsThePlayerGoesOn()
    {
        StartAsGuest();
        // Each tip is a text slot in the same popup. Slot 0 shows on start and slot 1 after the
        // first close. Slot 2 shows only once the job screen opens.
        Assert.Equal("Welcome! Tap your cat to pet it.", Find<TutoringPopup>()._tutoringTexts[0].text);

        Player.Run("press TutoringPopup.OnBtnClose");
        Assert.Equal("Collect your stored gold often.", Find<TutoringPopup>()._tutoringTexts[1].text);
        Player.Run("press TutoringPopup.OnBtnClose");
        Assert.IsNotType<TutoringPopup>(TopPopup());

        Player.Run("press GameManager.OnBtnJob");
        Assert.Equal("Level up your job to earn more.", Find<TutoringPopup>()._tutoringTexts[2].text);
        Player.Run("press TutoringPopup.OnBtnClose");
        // The tutoring flags record the three tips seen, and the fourth stays false.
        Assert.Equal(new[] { true, true, true, false }, Service.ACCOUNT.userInfoDetail.tutoring.GetRange(0, 4));
    }

    [Fact]
    public void StoryMissionOpensByItselfAndPaysTheChosenReply()
    {
        StartAsGuest();
        CloseOnboarding();
        MissionPopup mission = Find<MissionPopup>();
        Assert.Equal("Your cat looks at you. What will you do?", mission._questionText.text);

        // Reply 0 shows its result first. Reward then shows +100 gold, so gold goes from 1,000 to
        // 1,100.
        Player.Run("press MissionPopup.OnBtnSelect 0");
        Assert.Equal("It purrs happily.", mission._resultNoAniText.text);
        Player.Run("press MissionPopup.OnBtnReward");
        Assert.Equal("+100 gold", mission._resultNoAniText.text);
        Player.Run("press MissionPopup.OnBtnClose");
        Player.Wait(1f);

        Assert.True(mission == null);
        Assert.Equal("1,100", Find<GameManager>()._goldValue.text);
        Assert.True(Service.ACCOUNT.GetMissionInfoByID(1).isClear);
        // The mission is stored as cleared, with reply 0 marked as chosen.
        Assert.True(Service.ACCOUNT.GetMissionInfoByID(1).replys[0]);
    }

    [Fact]
    public void LaterMissionsWaitForTheirConditionsAndPayThroughTheServer()
    {
        StartAsGuest();
        CloseOnboarding();
        // Index 1 picks the second reply, and it still clears mission 1.
        AnswerMission(1);

        // Mission 2 needs cat 2.
        Player.Wait(1f);
        // After mission 1 nothing opens by itself.
        Assert.Null(TopPopup());
        OpenTab("PetShop");
        // PressItem scans list items until it finds the one with id 2 under the pet shop list.
        PressItem(Find<GameManager>()._petshopScroll, 2, "OnBtnClick");
        Player.Run("press BuyCatPopup.OnBtnYes");
        // The purchase result is declined and the tips are closed, so the mission opened by the
        // new cat is on top.
        Player.Run("press PopupBuyCatResult.OnBtnNo");
        CloseTips();
        Assert.Equal("The cats fight over a cushion.", Find<MissionPopup>()._questionText.text);
        AnswerMission(0);
        // Mission 2's reply 0 pays in diamonds, and the game screen shows 5.
        Assert.Equal("5", Find<GameManager>()._diaValue.text);

        // Mission 3 needs the cushion; its bed reply furnishes the room.
        OpenTab("House");
        PressItem(Find<GameManager>()._houseScroll, 1, "OnBtnClick");
        // The house purchase is confirmed through a QuitPopup.
        Player.Run("press QuitPopup.OnBtnConfirm");
        CloseTips();
        Assert.Equal("Your room still feels empty.", Find<MissionPopup>()._questionText.text);
        AnswerMission(0);
        // Furniture id 5 is the one mission 3's reply 0 gives.
        Assert.True(Service.ACCOUNT.IsHaveFurniture(5));
    }

    [Fact]
    public void CatMissionFromTheBubbleGivesItsToy()
    {
        StartAsGuest();
        CloseOnboarding();
        // Mission 1 cleared with reply 0 turns on the cat's mission bubble.
        AnswerMission(0);
        CatModel cat = Find<CatModel>();
        Assert.True(cat._btn_mission.gameObject.activeSelf);

        Player.Run("press CatModel.OnBtnCatMission");
        CatMissionPopup popup = Find<CatMissionPopup>();
        Assert.Equal("Nabi sits by the door.", popup._context.text);
        Player.Run("press CatMissionPopup.OnBtnNext");
        Player.Run("press CatMissionPopup.OnBtnSelect 0");
        Player.Run("press CatMissionPopup.OnBtnReward");
        // Reply 0's reward text names the toy, with 50 gold in its place if the toy is already
        // owned.
        Assert.Equal("A new toy! If you have it, 50 gold.", popup._context.text);
        Player.Run("press CatMissionPopup.OnBtnClose");

        // The toy is id 3 of cat 1, and cat mission 1 is stored as cleared.
        Assert.True(Service.ACCOUNT.IsHaveCatToyByToyID(1, 3));
        Assert.True(Service.ACCOUNT.GetCatMissionInfoByID(1).isClear);
        // The toy opens Nabi's next mission at once.
        Assert.True(cat._btn_mission.gameObject.activeSelf);
    }

    [Fact]
    public void CatMissionCostumeReplyLeavesTheNextMissionLocked()
    {
        StartAsGuest();
        CloseOnboarding();
        AnswerMission(0);

        Player.Run("press CatModel.OnBtnCatMission");
        Player.Run("press CatMissionPopup.OnBtnNext");
        Player.Run("press CatMissionPopup.OnBtnSelect 1");
        Player.Run("press CatMissionPopup.OnBtnReward");
        Player.Run("press CatMissionPopup.OnBtnClose");

        // Reply 1 gives costume 2 of cat 1 instead of a toy.
        Assert.True(Service.ACCOUNT.GetCatCostumeInfo(1, 2).ishave);
        // Gold is still the 1,100 from mission 1, so this reply pays no gold.
        Assert.Equal("1,100", Find<GameManager>()._goldValue.text);
        // Without the toy, the bubble for the next cat mission stays off.
        Assert.False(Find<CatModel>()._btn_mission.gameObject.activeSelf);
    }

    [Fact]
    public void CatBookListsCatsStoriesAndTheirReplies()
    {
        StartAsGuest();
        CloseOnboarding();
        AnswerMission(0);

        Player.Run("press GameManager.OnBtnCatBook");
        // The first visit to the book opens tip slot 8, which must be closed before the book can
        // be used.
        Assert.Equal("Read stories in the cat book.", Find<TutoringPopup>()._tutoringTexts[8].text);
        Player.Run("press TutoringPopup.OnBtnClose");
        CatBookPopup book = Find<CatBookPopup>();
        // The cat tab starts at 0 of 5 cat stories.
        Assert.Equal("Cat stories 0/5", book._countText.text);
        Assert.Equal("Leo", Find<ScrollItem_CatBook_Type>(4)._name.text);
        Assert.Equal("Hint - Nabi needs the fish doll.", Find<ScrollItem_CatBook_Mission>(2)._missionContext.text);
        // Choosing the second cat type refills the mission list, whose first item then shows a
        // job-level hint.
        Player.Run("press ScrollItem_CatBook_Type#2.OnBtnClick");
        Assert.Equal("Hint - Raise the first job to level 5.", Find<ScrollItem_CatBook_Mission>()._missionContext.text);

        // A tab change is done as a tap would do it: the old toggle off, the new one on, then the
        // handler pressed.
        Player.Run("set CatBookPopup._tgCat off");
        Player.Run("set CatBookPopup._tgMission on");
        Player.Run("press CatBookPopup.OnToggleMission");
        // Mission 1 is the one story cleared out of four.
        Assert.Equal("Stories 1/4", book._countText.text);
        Player.Run("press ScrollItem_CatBook_Mission.OnBtnClick");
        // The chosen reply shows its text with its result after a slash, while the reply not
        // chosen shows only its text.
        Assert.Equal("Give a snack / It purrs happily.", Find<ScrollItem_CatBook_Reply>()._replyContext.text);
        Assert.Equal("Pet it", Find<ScrollItem_CatBook_Reply>(2)._replyContext.text);

        Player.Run("press CatBookPopup.OnBtnClose");
        Assert.True(book == null);
    }

    [Fact]
    public void DiaryEntryIsReadFromTheCatBookAndLosesItsNewMark()
    {
        StartAsGuest();
        CloseOnboarding();
        AnswerMission(0);
        // Clearing mission 1 leaves a diary entry marked new on the game screen.
        Assert.True(Find<GameManager>()._newDiaryObj.activeSelf);

        Player.Run("press GameManager.OnBtnCatBook");
        Player.Run("press TutoringPopup.OnBtnClose");
        Player.Run("set CatBookPopup._tgCat off");
        Player.Run("set CatBookPopup._tgDiary on");
        Player.Run("press CatBookPopup.OnToggleDiary");
        Assert.Equal("First day", Find<ScrollItem_CatBook_Mission>()._missionContext.text);
        // The diary tab lists its entries with the mission list item type, and this entry carries
        // its new mark.
        Assert.True(Find<ScrollItem_CatBook_Mission>()._newObj.activeSelf);

        Player.Run("press ScrollItem_CatBook_Mission.OnBtnClick");
        DiaryPopup diary = Find<DiaryPopup>();
        Assert.Equal("Today a new cat came home.", diary._context.text);
        Player.Run("press DiaryPopup.OnBtnNext");
        Assert.Equal("It sniffed every corner.", diary._context.text);
        Player.Run("press DiaryPopup.OnBtnClose");

        Assert.True(diary == null);
        // Reading the entry clears the book's diary mark at once.
        Assert.False(Find<CatBookPopup>()._diaryNewObj.activeSelf);
        Player.Run("press CatBookPopup.OnBtnClose");
        Player.Wait(1f);
        // The game screen's mark clears only after the book closes and a wait.
        Assert.False(Find<GameManager>()._newDiaryObj.activeSelf);
    }

    /// <summary>Through the prologue, a skipped tutorial and the first tips, as a new player does.</summary>
    void CloseOnboarding()
    {
        for (int i = 0; i < 5; i++)
            Player.Run("press ProloguePopup.OnBtnNext");
        Player.Run("press TutorialPopup.OnBtnClose");
        // The tutorial's close only asks first, so confirm must follow.
        Player.Run("press TutorialPopup.OnBtnForceCloseConfirm");
        CloseTips();
    }

    void CloseTips()
    {
        // Tips can open one after another, so they are closed until something else is on top. With
        // an empty popup list TopPopup returns null, which also ends the loop.
        while (TopPopup() is TutoringPopup)
            Player.Run("press TutoringPopup.OnBtnClose");
    }

    void AnswerMission(int reply)
    {
        // The reply is chosen, and after a one-second wait Reward and Close follow. Callers then
        // check what the cleared mission opens.
        Player.Run("press MissionPopup.OnBtnSelect " + reply);
        Player.Wait(1f);
        Player.Run("press MissionPopup.OnBtnReward");
        Player.Run("press MissionPopup.OnBtnClose");
    }

    /// <summary>Reads every page as it is typed out and presses Next when it shows.</summary>
    void PlayTutorialToTheEnd()
    {
        TutorialPopup tutorial = Find<TutorialPopup>();
        // The tutorial has nine pages, and Next shows only once a page is fully typed. The inner
        // loop waits in 0.1 s steps until it does.
        for (int i = 0; i < 9; i++)
        {
            while (tutorial._btnNext.gameObject.activeSelf == false)
                Player.Wait(0.1f);
            Player.Run("press TutorialPopup.OnBtnNext");
        }
        // The last wait gives the end of the tutorial and its clear request time to finish before
        // the caller checks the alert or the account.
        Player.Wait(1f);
    }
}
