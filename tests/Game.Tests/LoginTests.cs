/*
 * Drives the login screen through the shared GameTest helpers. Each test starts the game, presses
 * login buttons by method name through the player, waits for the server's answers, and checks the
 * active scene and the account's uid. Tests that call StartGame(freshDevice: false) depend on the
 * prefs file written by the earlier start in the same test, so the saved session and platform
 * carry over as on a reopened device. One test points http_proxy at a port where nothing listens
 * to make the join fail, then restores it in finally so the retry can reach the shared server.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoginTests : GameTest
{
    [Fact]
    public void GuestLoginOpensTheGameScreen()
    {
        // This start only serves to read the button label. StartAsGuest starts again on a fresh
        // device, so the guest join that follows is the first one.
        StartGame();
        Assert.Equal("Play as guest", Find<LoginManager>()._btnLoginForGuestText.text);

        StartAsGuest();

        GameManager manager = Find<GameManager>();
        Assert.True(Service.ACCOUNT.userInfoDetail.user.login);
        // A new guest shows 1,000 gold with a thousands separator and owns cat 1. The prologue
        // popup exists on the game screen.
        Assert.Equal("1,000", manager._goldValue.text);
        Assert.True(Service.ACCOUNT.IsHaveCat(1));
        Assert.NotNull(Find<ProloguePopup>());
    }

    [Fact]
    public void SecondStartWithTheSavedSessionLogsInByItself()
    {
        // KeepServerState comes before the join so that the account and the 7 diamonds go into the
        // state file. RestartServer then loads that file.
        KeepServerState();
        StartAsGuest();
        int uid = Service.ACCOUNT.userInfoDetail.user.uid;
        Service.ACCOUNT.GetCash(7);
        // The wait lets the cash request reach the server before it is replaced.
        Player.Wait(1f);

        RestartServer();
        // The prefs file is kept, and the assertions right after expect the game scene with no
        // press and no wait.
        StartGame(freshDevice: false);

        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(uid, Service.ACCOUNT.userInfoDetail.user.uid);
        Assert.Equal("7", Find<GameManager>()._diaValue.text);
    }

    [Fact]
    public void FacebookLoginJoinsThenLogsInAgainWithTheSameAccount()
    {
        StartGame();
        Player.Run("press LoginManager.OnBtnLoginForFacebook");
        Player.Wait(1f);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        int uid = Service.ACCOUNT.userInfoDetail.user.uid;

        // A fresh device again, so the saved session is gone and the button is pressed a second
        // time. The server still holds the first account, and the equal uid shows that the account
        // was reused.
        StartGame();
        Player.Run("press LoginManager.OnBtnLoginForFacebook");
        Player.Wait(1f);

        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(uid, Service.ACCOUNT.userInfoDetail.user.uid);
    }

    [Theory]
    [InlineData("OnBtnLoginForFacebook")]
    [InlineData("OnBtnLoginForGooglePlus")]
    public void SecondStartWithASavedPlatformSessionLogsInByItself(string button)
    {
        StartGame();
        Player.Run("press LoginManager." + button);
        Player.Wait(1f);
        int uid = Service.ACCOUNT.userInfoDetail.user.uid;

        // Unlike the guest case, this second start is followed by a wait before the checks.
        StartGame(freshDevice: false);
        Player.Wait(1f);

        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(uid, Service.ACCOUNT.userInfoDetail.user.uid);
    }

    [Fact]
    public void GooglePlayLoginGoesThroughThePermissionCheck()
    {
        StartGame();
        Player.Run("press LoginManager.OnBtnLoginForGooglePlus");
        Player.Wait(1f);

        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(EPlatformType.Google, SavedPlatform());
    }

    [Fact]
    public void FailedJoinOrAutoLoginLeavesTheLoginButtonsUsable()
    {
        StartGame();
        // The first start only makes a fresh prefs file. An unknown session key saved with the
        // guest platform makes the next start's automatic login fail.
        PlayerPrefs.SetString("session_key", "unknown");
        PlayerPrefs.SetInt("platform", (int)EPlatformType.Guest);

        StartGame(freshDevice: false);
        // The failed auto-login must leave the login scene with no popup covering the buttons.
        Assert.Equal("LoginScene", SceneManager.GetActiveScene().name);
        Assert.False(PopupManager.Instance.IsExistPopup());

        string proxy = Environment.GetEnvironmentVariable("http_proxy");
        // Split yields one more piece than there are matches. For example, 2 pieces before and 3
        // after means one new failure line was logged.
        int failures = Output.ToString().Split("Result : Fail").Length;
        try
        {
            // The network is down: nothing answers where the proxy points.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
            Player.Run("press LoginManager.OnBtnLoginForGuest");
            Player.Wait(1f);
            Assert.True(Output.ToString().Split("Result : Fail").Length > failures, "the join fails");
            Assert.Equal("LoginScene", SceneManager.GetActiveScene().name);
            Assert.False(PopupManager.Instance.IsExistPopup());
        }
        finally
        {
            // The retry below needs the working proxy. Restoring it in finally also covers the
            // case where an assertion throws.
            Environment.SetEnvironmentVariable("http_proxy", proxy);
        }

        // With the network back, the same button must now reach the game screen.
        Player.Run("press LoginManager.OnBtnLoginForGuest");
        Player.Wait(1f);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void InviteFacebookFriends()
    {
        StartGame();
        // No wait follows the press, so the success line must already be in the output.
        Player.Run("press LoginManager.OnBtnInviteForFacebook");

        Assert.Contains("Success on invite", Output.ToString());
    }

    [Fact]
    public void BackKeyClosesTheTopPopupThenAsksToQuit()
    {
        StartAsGuest();
        PopupBase top = TopPopup();
        Player.Run("back");
        // The popup on top right after the guest start is closed by one back key, and the
        // destroyed Unity object then compares equal to null.
        Assert.True(top == null, "the top popup is closed");

        // The tutorial asks before it lets the back key close it.
        for (int i = 0; i < 10 && !(TopPopup() is QuitPopup); i++)
        {
            if (TopPopup() is TutorialPopup)
                Player.Run("press TutorialPopup.OnBtnForceCloseConfirm");
            else
                Player.Run("back");
        }
        // The loop stops at the quit popup or after ten steps. A popup that ignores the back key
        // therefore fails this check instead of looping forever.
        Assert.IsType<QuitPopup>(TopPopup());

        Player.Run("press QuitPopup.OnBtnConfirm");
        Assert.True(PlayerLoop.QuitRequested);
    }

    [Fact]
    public void LanguageChangeLogsInAgainWithTheNewTexts()
    {
        StartAsGuest();
        int uid = Service.ACCOUNT.userInfoDetail.user.uid;

        Player.Run("press GameManager.OnBtnSetting");
        Player.Run("press SettingPopup.OnBtnLanguage");
        Player.Run("set SettingPopup._toggleKorean on");
        Player.Run("press SettingPopup.OnToggleKor");
        Player.Run("press SettingPopup.OnBtnCloseLanguage");
        // Two seconds give the new login time to finish after the language closes.
        Player.Wait(2f);

        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(uid, Service.ACCOUNT.userInfoDetail.user.uid);
        // The setting button must show the loaded UI string and no longer the English label. The
        // equal uid above shows the same account logged in again.
        Assert.Equal(TextManager.Instance.GetUIString("btn_setting"), Find<GameManager>()._btnSettingText.text);
        Assert.NotEqual("Settings", Find<GameManager>()._btnSettingText.text);

        // No text shows its raw key.
        string keys = File.ReadAllText(Path.Combine(PlayerLoop.ResourcesPath, "Systext", "eng", "ui.json"));
        // The game screen is captured before Settings opens, so both screens are scanned.
        string gameScreen = Player.Screen();
        Player.Run("press GameManager.OnBtnSetting");
        foreach (string line in (gameScreen + Player.Screen()).Split(Environment.NewLine))
        {
            // The text after ": " is what a line shows. If it appears in the English ui.json as a
            // quoted key followed by a colon, a raw key is on screen. For example, a line ending
            // ": btn_setting" would match "\"btn_setting\":".
            if (line.Contains(": "))
                Assert.DoesNotContain("\"" + line.Substring(line.IndexOf(": ") + 2) + "\":", keys);
        }
        Player.Run("press SettingPopup.OnBtnClose");

        // The tips that were open under Settings went with the old scene: the back key reaches the quit popup.
        for (int i = 0; i < 10 && !(TopPopup() is QuitPopup); i++)
            Player.Run("back");
        Assert.IsType<QuitPopup>(TopPopup());
    }

    static EPlatformType SavedPlatform()
    {
        // Reads back the int that the login stored under "platform".
        return (EPlatformType)PlayerPrefs.GetInt("platform");
    }
}
