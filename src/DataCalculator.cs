using UnityEngine;

/// <summary>
/// The game's formulas for profit, cooldowns and rewards, read from the player's current state.
/// Cooldowns are in seconds (ticks).
/// </summary>
public static class DataCalculator
{
    /// <summary>
    /// Gold per second paid straight to the player: the part-time job's profit at its level, 0
    /// without a part-time job, raised by the love bonus.
    /// </summary>
    public static ulong GetUserProfitGold()
    {
        int ptjobID = Service.ACCOUNT.userInfoDetail.ptjob;
        if (ptjobID == 0)
            return 0;

        PART_TIME_JOB_DATA ptjobData = PartTimeJobDB.GET_PTJOB_DBDATA(ptjobID);
        return AddCatLoveProfit(GetLevelProfit(ptjobData.profit_value, ptjobData.profit_value_per_level, Service.ACCOUNT.userInfoDetail.ptjoblevel));
    }

    /// <summary>
    /// Gold per second stored for collection: the current job's profit at its level, 0 at home,
    /// raised by the love bonus.
    /// </summary>
    public static ulong GetUserJobAcceptProfitGold()
    {
        int jobID = Service.ACCOUNT.GetCurrentJobID();
        if (jobID == 0)
            return 0;

        JOB_DATA jobData = JobDB.GET_JOB_DBDATA(jobID);
        return AddCatLoveProfit(GetLevelProfit(jobData.profit_value, jobData.profit_value_per_level, Service.ACCOUNT.GetCurrentJobLevel()));
    }

    /// <summary>
    /// As the job lists show it: level 1 gives the base profit and each further level adds one
    /// step. Example: base 100, step 20, level 4 gives 100 + 3 * 20 = 160.
    /// </summary>
    private static ulong GetLevelProfit(ulong profit, ulong profitPerLevel, int level)
    {
        return profit + (ulong)(level - 1) * profitPerLevel;
    }

    /// <summary>
    /// Adds the love bonus percent. Example: 10 gold with a bonus of 50 gives 15.
    /// </summary>
    private static ulong AddCatLoveProfit(ulong gold)
    {
        return gold * (ulong)(Defines.MAX_PERCENT + GetCatLoveProfit(Service.ACCOUNT.GetAverageCatLove())) / Defines.MAX_PERCENT;
    }

    /// <summary>
    /// The love bonus in percent is the owned cats' average love (0..100), rounded down; 0 with no
    /// cat, where the average is NaN.
    /// </summary>
    public static int GetCatLoveProfit(float averageLove)
    {
        if (float.IsNaN(averageLove))
            return 0;

        return Mathf.Clamp((int)averageLove, Defines.MIN_PERCENT, Defines.MAX_PERCENT);
    }

    /// <summary>
    /// Every cat waits the same love cooldown.
    /// </summary>
    public static int GetCatLoveCoolTime(int catID)
    {
        return Defines.START_USER_CAT_LOVE_COOLTIME;
    }

    /// <summary>
    /// The love change per love cooldown: at home the cats get CAT_LOVE_PER_COOLTIME, at work they
    /// lose the current job's drop_cat_love.
    /// </summary>
    public static int GetCatLove()
    {
        int jobID = Service.ACCOUNT.GetCurrentJobID();
        if (jobID == 0)
            return Defines.CAT_LOVE_PER_COOLTIME;

        return -JobDB.GET_JOB_DBDATA(jobID).drop_cat_love;
    }

    /// <summary>
    /// A gem cooldown shortened by the DIA_COOLTIME buffs: their summed value is the percent taken
    /// off, at most 100. Example: 100 s with a 20% buff gives 80 s.
    /// </summary>
    public static int GetCatDiaCoolTime(int catID, int cooltime)
    {
        return GetDiaCoolTime(cooltime);
    }

    /// <summary>
    /// The same as a cat's gem cooldown, for diamond furniture.
    /// </summary>
    public static int GetFurnitureDiaCoolTime(int cooltime)
    {
        return GetDiaCoolTime(cooltime);
    }

    private static int GetDiaCoolTime(int cooltime)
    {
        int percent = Mathf.Clamp(Service.ACCOUNT.GetBuffValue(EBuffType.DIA_COOLTIME), Defines.MIN_PERCENT, Defines.MAX_PERCENT);
        return cooltime * (Defines.MAX_PERCENT - percent) / Defines.MAX_PERCENT;
    }

    /// <summary>
    /// The cure costs the cat's table cost; a cat whose table sets none costs
    /// CAT_DECREASE_DEPRESSED_COST.
    /// </summary>
    public static ulong GetCatDepressionCost(int catID, ulong baseCost)
    {
        return (baseCost > 0) ? baseCost : Defines.CAT_DECREASE_DEPRESSED_COST;
    }

    /// <summary>
    /// A won play round pays the cat's table value.
    /// </summary>
    public static ulong GetCatPlaySuccessDia(int catID, ulong baseDia)
    {
        return baseDia;
    }

    /// <summary>
    /// A lost play round gives the cat's table value.
    /// </summary>
    public static int GetCatPlayFailLove(int catID, int baseLove)
    {
        return baseLove;
    }

    /// <summary>
    /// A successful cafe visit pays the cafe's table value.
    /// </summary>
    public static ulong GetCatCafeSuccessDia(ulong baseReward)
    {
        return baseReward;
    }
}
