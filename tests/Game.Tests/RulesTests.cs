using System;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's own rules and data: DataCalculator's formulas as the tick and the popups use them,
/// the diamond furniture cooldown, the numbers fixed outside the code, the table load and the popups.
/// </summary>
public class RulesTests : GameTest
{
    [Fact]
    public void ProfitPerTickComesFromTheJobAtWorkAndFromThePartTimeJobAlways()
    {
        StartAsGuest();
        Account account = Service.ACCOUNT;

        // Job 1 at level 4 stores 1 + 3 * 1 = 4 gold a tick, part-time job 2 at level 3 pays
        // 3 + 2 * 1 = 5; cat 1's love of 50 adds 50% to both: 6 and 7.
        account.UpgradeJob(1, 4, ECostType.GOLD, 0);
        account.UpgradePTJob(2, 3, ECostType.GOLD, 0);
        account.SelectJob(1);
        AssertProfitPerTick(7, 6);

        account.GotoHome();
        AssertProfitPerTick(7, 0);
    }

    [Fact]
    public void CatLoveChangesOncePerCooldownUpAtHomeDownAtWork()
    {
        StartAsGuest();
        Account account = Service.ACCOUNT;
        ServiceData.CatInfo cat = account.GetCatInfo(1);

        // At home an expired love cooldown gives +5 and restarts at 600.
        account.GotoHome();
        cat.love_cooltime = 0;
        account.UpdateInfo();
        Assert.Equal(55, cat.love);
        Assert.Equal(600, cat.love_cooltime);
        account.UpdateInfo();
        Assert.Equal(55, cat.love);
        Assert.Equal(599, cat.love_cooltime);

        // At work the job's drop_cat_love (5 for job 2) is taken off instead.
        account.UpgradeJob(2, 1, ECostType.GOLD, 0);
        account.SelectJob(2);
        cat.love_cooltime = 0;
        account.UpdateInfo();
        Assert.Equal(50, cat.love);

        // A cat at 0 love stays depressed, even at home.
        account.GotoHome();
        cat.love = 0;
        cat.love_cooltime = 0;
        account.UpdateInfo();
        Assert.Equal(0, cat.love);
    }

    [Fact]
    public void BoughtDiamondBowlCoolsDownWithItsButtonHidden()
    {
        StartAsGuest();
        Account account = Service.ACCOUNT;
        GameManager manager = Find<GameManager>();

        // As the purchase popup's confirm does.
        manager.BuyFurniture(2);
        ServiceData.FurnitureInfo bowl = account.GetFurnitureInfo(2);
        Furniture furniture = Find<Room>()._furnitures[1].GetComponent<Furniture>();
        Assert.InRange(bowl.cooltime, 60, 120);
        int cooltime = bowl.cooltime;
        account.UpdateInfo();
        Assert.Equal(cooltime - 1, bowl.cooltime);
        Player.Wait(0.1f);
        Assert.False(furniture._btnDia.gameObject.activeSelf);

        // The lamp's permanent DIA_COOLTIME buff takes 10% off the running cooldown.
        cooltime = bowl.cooltime;
        manager.BuyFurniture(3);
        Assert.Equal(cooltime * 90 / 100, bowl.cooltime);

        bowl.cooltime = 1;
        Player.Wait(1.5f);
        Assert.Equal(0, bowl.cooltime);
        Assert.True(furniture._btnDia.gameObject.activeSelf);

        // Collecting pays 1 diamond and draws a new cooldown, shortened by the lamp.
        Player.Run("press Furniture#1.OnBtnDia");
        Player.Wait(1.5f);
        Assert.Equal(1UL, account.userInfoDetail.dia);
        Assert.InRange(bowl.cooltime, 52, 108);
    }

    [Fact]
    public void NumbersFixedByTheServerTheSaveAndTheSoundListMatchTheEnums()
    {
        StartAsGuest();

        // The platform goes to the server as "code" and into the saved session as this number.
        Assert.Equal(1, PlayerPrefs.GetInt("platform"));

        // Mail includeType is an ECostType number.
        Dictionary<string, object> mail = new Dictionary<string, object>
            { { "mailID", "1" }, { "includeType", "1" }, { "includeCnt", "5" }, { "msg", "" }, { "new", "1" } };
        Assert.Equal(ECostType.GOLD, Service.ACCOUNT.MakeMailInfoFromJson(mail).type);
        mail["includeType"] = "2";
        Assert.Equal(ECostType.DIA, Service.ACCOUNT.MakeMailInfoFromJson(mail).type);

        // MessageManager's protocol table has 17 slots.
        Assert.Equal(Enumerable.Range(0, 17), Enum.GetValues(typeof(HTTPProtocol.EHTTPProtocol)).Cast<HTTPProtocol.EHTTPProtocol>().Select(p => (int)p));

        // Each effect plays the effectlist entry at its position: SOUND_TYPE_GAIN_DIA plays gain_dia.
        AudioSource source = SoundManager.Instance._effectAudioSource;
        foreach (SOUND_EFFECT_TYPE type in Enum.GetValues(typeof(SOUND_EFFECT_TYPE)))
        {
            SoundManager.Instance.PlayEffect(type);
            Assert.EndsWith(type.ToString().Substring("SOUND_TYPE_".Length).Replace("_", string.Empty), source.clip.name.Replace("_", string.Empty).ToUpperInvariant());
        }
    }

    [Fact]
    public void BootLoadsEveryListedTableAndBindsItsAccessor()
    {
        StartGame();
        DataManager data = DataManager.Instance;

        TextAsset tablelist = Resources.Load("Data/tablelist") as TextAsset;
        List<string> listed = JsonReader.Deserialize<Dictionary<string, string>[]>(tablelist.text).Select(t => t["table"].Split('.')[0]).ToList();
        Assert.Equal(28, listed.Count);
        Assert.Equal(100, data.Progress);
        Assert.Equal(listed.OrderBy(t => t), data._tables.Keys.OrderBy(t => t));
        Assert.Equal(listed.OrderBy(t => t), data._dataConstMap.Keys.OrderBy(t => t));

        // CompleteDBLoad went on past BindData: the settings are read and the managers started.
        Assert.Equal(1000, SystemManager.Instance.GameSetting["start_user_gold"]);
        Assert.True(MissionManager.Instance.IsInitialze);
    }

    [Fact]
    public void TableValueWithAColonIsReplacedByItsText()
    {
        StartGame();

        // cat.json holds "txt:cat_name_1" for the first cat's name.
        Assert.Equal("Nabi", CatDB.GET_CAT_DBDATA(1).name);
        Assert.Equal(TextManager.Instance.GetString("cat_name_1"), CatDB.GET_CAT_DBDATA(1).name);
    }

    [Fact]
    public void EveryPopupTypeOpensWithItsComponent()
    {
        StartGame();

        foreach (PopupType type in Enum.GetValues(typeof(PopupType)))
        {
            PopupBase popup = PopupManager.Instance.ShowPopUp(type);
            // Some popups take their type in Start, on the next frame.
            Player.Wait(0.1f);
            Assert.Equal(type, popup.Type);
            Assert.Contains(popup.gameObject, PopupManager.Instance.PopupList);
        }
        // Opened bare, without their SetPopUp, some popups read unset ids every frame.
        Output.GetStringBuilder().Clear();
    }

    /// <summary>
    /// Lets the game's 1 s tick run and checks the gold and stored gold it added per tick; the
    /// stored gold's cooldown counts the ticks.
    /// </summary>
    void AssertProfitPerTick(ulong gold, ulong stored)
    {
        ServiceData.UserInfoDetail user = Service.ACCOUNT.userInfoDetail;
        user.acceptgold_cooltime = 600;
        ulong goldBefore = user.gold;
        ulong storedBefore = user.acceptgold;

        Player.Wait(2.5f);
        ulong ticks = (ulong)(600 - user.acceptgold_cooltime);
        Assert.InRange(ticks, 2UL, 3UL);
        Assert.Equal(goldBefore + gold * ticks, user.gold);
        Assert.Equal(storedBefore + stored * ticks, user.acceptgold);
    }
}
