/*
 * Advances achievements when game events report a count, then passes the account's achievement
 * state to GameConfigManager. ProgressAchievement routes each event type to a handler that scans
 * the whole achievement table. Each handler skips rows of other types and rows whose
 * AchievementInfo is already cleared, and forwards qualifying rows with their google_id to
 * GooglePlusManager. Purchase and part-time-job types treat count as a current total that must
 * equal a row's clear_count. The remaining types add count to each row's stored progress and fire
 * once it reaches clear_count.
 */
using UnityEngine;
using System.Collections.Generic;
using static ServiceData;

public class AchievementManager : MonoBehaviour
{
    private static AchievementManager _instance = null;

    private bool    _isInitialized                  = false;
    private string _tag                             = "<AchievementManager>";

    /// <summary>
    /// The first access creates a persistent GameObject. AddComponent runs Awake at once, and Awake
    /// assigns _instance, so the getter returns the new component.
    /// </summary>
    public static AchievementManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj  = new GameObject("AchievementManager");
                obj.AddComponent<AchievementManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Set only by Initialize; Awake resets it to false.
    /// </summary>
    public bool IsInitialze
    {
        get { return _isInitialized; }
    }

    private void Awake() 
    {
        DontDestroyOnLoad(gameObject);
        
        _instance               = this;
        _isInitialized          = false;
    }

    public void Initialize()
    {
        Debug.Log(_tag + "initialize");
        _isInitialized = true;
    }

    /// <summary>
    /// count is a current total for the purchase and job-level types and an increment for the
    /// others, as the handlers below show.
    /// </summary>
    public void ProgressAchievement(EAchievementType type, ulong count)
    {
        switch (type)
        {
            //고양이 구매
            case EAchievementType.BUY_CAT:
                ProgressAchievementBuyCat(count);
                break;

            //집구매
            case EAchievementType.BUY_HOUSE:
                ProgressAchievementBuyHouse(count);
                break;

            //직업구매
            case EAchievementType.BUY_JOB:
                ProgressAchievementBuyJob(count);
                break;

            //알바최고 레벨업
            case EAchievementType.UPGRADE_MAX_PTJOB:
                ProgressAchievementUpgradePTJob(count);
                break;

            //고양이 의상 구매수
            case EAchievementType.BUY_COSTUME_COUNT:
                ProgressAchievementBuyCostumeCount(count);
                break;

            //쓰다듬기
            case EAchievementType.PLAYCAT_COUNT:
                ProgressAchievementPlayCatCount(count);
                break;

            //고양이 키워서 골드 획득
            case EAchievementType.GAIN_GOLD_COUNT:
                ProgressAchievementGainGoldCount(count);
                break;

            //광폭화달성수
            case EAchievementType.ANGRY_MODE_COUNT:
                ProgressAchievementAngryModeCount(count);
                break;

            //접속시간 달성
            case EAchievementType.PLAY_TIME_COUNT:
                ProgressAchievementPlayTimeCount(count);
                break;
        }
        // Runs after every dispatch, including for types with no case and when no achievement
        // fired.
        Singleton<GameConfigManager>.Instance.SetUserAchievementInfo();
    }

    //고양이구매
    private void ProgressAchievementBuyCat(ulong count)
    {
        // The table and the account info are looked up again on each call; a null table would
        // throw in the foreach.
        List<ACHIEVEMENT_DATA> _container = AchievementDB.GET_ACHIEVEMENT_DB();

        foreach (var item in _container)
        {
            // The account lookup runs for every table row, before the type filter, so rows of
            // other types are looked up too.
            AchievementInfo info = Service.ACCOUNT.GetAchievementInfo(item.index);

            //타입이 다르면 처리 안함
            if (item.type != EAchievementType.BUY_CAT)
                continue;

            //퀘스트가 해결되었을 경우 처리 안함
            if (info.isClear)
                continue;

            //달성 조건이 하나라도 충족될 경우
            if (item.clear_count == count)
            {
                // Exact match only: with clear_count 5, a count of 5 fires, while 4 or 6 does not.
                // The caller must report each new total rather than skip past a threshold.
                GooglePlusManager.Instance.ProgressAchievement(info, item.gid);
            }
        }
    }

    //집구매
    private void ProgressAchievementBuyHouse(ulong count)
    {
        List<ACHIEVEMENT_DATA> _container = AchievementDB.GET_ACHIEVEMENT_DB();

        foreach (var item in _container)
        {
            AchievementInfo info = Service.ACCOUNT.GetAchievementInfo(item.index);

            //타입이 다르면 처리 안함
            if (item.type != EAchievementType.BUY_HOUSE)
                continue;

            //퀘스트가 해결되었을 경우 처리 안함
            if (info.isClear)
                continue;

            //달성 조건이 하나라도 충족될 경우
            if (item.clear_count == count)
            {
                // Same exact-total rule as the cat purchase handler: a row fires only when count
                // equals its clear_count.
                GooglePlusManager.Instance.ProgressAchievement(info, item.gid);
            }
        }
    }

    //직업구매
    private void ProgressAchievementBuyJob(ulong count)
    {
        List<ACHIEVEMENT_DATA> _container = AchievementDB.GET_ACHIEVEMENT_DB();

        foreach (var item in _container)
        {
            AchievementInfo info = Service.ACCOUNT.GetAchievementInfo(item.index);

            //타입이 다르면 처리 안함
            if (item.type != EAchievementType.BUY_JOB)
                continue;

            //퀘스트가 해결되었을 경우 처리 안함
            if (info.isClear)
                continue;

            //달성 조건이 하나라도 충족될 경우
            if (item.clear_count == count)
            {
                // Fires only for the row whose clear_count equals the reported job total.
                GooglePlusManager.Instance.ProgressAchievement(info, item.gid);
            }
        }
    }

    //알바최고 레벨업
    private void ProgressAchievementUpgradePTJob(ulong count)
    {
        List<ACHIEVEMENT_DATA> _container = AchievementDB.GET_ACHIEVEMENT_DB();

        // A row fires only when its clear_count equals count and the account's part-time job level
        // also equals Defines.MAX_PTJOB_LEVEL; either condition alone does nothing.
        foreach (var item in _container)
        {
            AchievementInfo info = Service.ACCOUNT.GetAchievementInfo(item.index);

            //타입이 다르면 처리 안함
            if (item.type != EAchievementType.UPGRADE_MAX_PTJOB)
                continue;

            //퀘스트가 해결되었을 경우 처리 안함
            if (info.isClear)
                continue;

            //달성 조건이 하나라도 충족될 경우
            if (item.clear_count == count)
            {
                //알바최고 레벨이 10이면 달성처리 완료
                if(Service.ACCOUNT.userInfoDetail.ptjoblevel == Defines.MAX_PTJOB_LEVEL)
                    GooglePlusManager.Instance.ProgressAchievement(info, item.gid);
            }
        }
    }


    //고양이 의상 구매수
    private void ProgressAchievementBuyCostumeCount(ulong count)
    {
        List<ACHIEVEMENT_DATA> _container = AchievementDB.GET_ACHIEVEMENT_DB();

        foreach (var item in _container)
        {
            AchievementInfo info = Service.ACCOUNT.GetAchievementInfo(item.index);

            //타입이 다르면 처리 안함
            if (item.type != EAchievementType.BUY_COSTUME_COUNT)
                continue;

            //퀘스트가 해결되었을 경우 처리 안함
            if (info.isClear)
                continue;

            // Progress accumulates on the stored info: with info.count 8, count 3 and clear_count
            // 10, info.count becomes 11 and the row fires. Every unmet row of this type receives
            // the same increment.
            info.count += count;

            // Uses <= rather than == so an increment that jumps past the threshold still fires.
            if (item.clear_count <= info.count)
            {
                GooglePlusManager.Instance.ProgressAchievement(info, item.gid);
            }
        }
    }

    //쓰다듬기
    private void ProgressAchievementPlayCatCount(ulong count)
    {
        List<ACHIEVEMENT_DATA> _container = AchievementDB.GET_ACHIEVEMENT_DB();

        foreach (var item in _container)
        {
            AchievementInfo info = Service.ACCOUNT.GetAchievementInfo(item.index);

            //타입이 다르면 처리 안함
            if (item.type != EAchievementType.PLAYCAT_COUNT)
                continue;

            //퀘스트가 해결되었을 경우 처리 안함
            if (info.isClear)
                continue;

            // Each report adds to every unmet play-cat row, so tiers with clear_counts 10 and 100
            // advance together and fire separately.
            info.count += count;

            if (item.clear_count <= info.count)
            {
                GooglePlusManager.Instance.ProgressAchievement(info, item.gid);
            }
        }
    }

    //고양이 키워서 골드 획득
    private void ProgressAchievementGainGoldCount(ulong count)
    {
        List<ACHIEVEMENT_DATA> _container = AchievementDB.GET_ACHIEVEMENT_DB();

        foreach (var item in _container)
        {
            AchievementInfo info = Service.ACCOUNT.GetAchievementInfo(item.index);

            //타입이 다르면 처리 안함
            if (item.type != EAchievementType.GAIN_GOLD_COUNT)
                continue;

            //퀘스트가 해결되었을 경우 처리 안함
            if (info.isClear)
                continue;

            // Gold amounts are ulong, and a sum past ulong.MaxValue wraps around in the default
            // unchecked context rather than throwing.
            info.count += count;

            if (item.clear_count <= info.count)
            {
                GooglePlusManager.Instance.ProgressAchievement(info, item.gid);
            }
        }
    }

    //광폭화달성수
    private void ProgressAchievementAngryModeCount(ulong count)
    {
        List<ACHIEVEMENT_DATA> _container = AchievementDB.GET_ACHIEVEMENT_DB();

        foreach (var item in _container)
        {
            AchievementInfo info = Service.ACCOUNT.GetAchievementInfo(item.index);

            //타입이 다르면 처리 안함
            if (item.type != EAchievementType.ANGRY_MODE_COUNT)
                continue;

            //퀘스트가 해결되었을 경우 처리 안함
            if (info.isClear)
                continue;

            // Same accumulate-then-compare rule: with clear_count 3 and a prior count of 2, one
            // more report brings it to 3 and the row fires.
            info.count += count;

            if (item.clear_count <= info.count)
            {
                GooglePlusManager.Instance.ProgressAchievement(info, item.gid);
            }
        }
    }

    //접속시간 달성
    private void ProgressAchievementPlayTimeCount(ulong count)
    {
        // Play time is added to the account total first, then separately to each unmet play-time
        // row's own count.
        Service.ACCOUNT.AddPlayTime(count);

        List<ACHIEVEMENT_DATA> _container = AchievementDB.GET_ACHIEVEMENT_DB();

        foreach (var item in _container)
        {
            AchievementInfo info = Service.ACCOUNT.GetAchievementInfo(item.index);

            //타입이 다르면 처리 안함
            if (item.type != EAchievementType.PLAY_TIME_COUNT)
                continue;

            //퀘스트가 해결되었을 경우 처리 안함
            if (info.isClear)
                continue;

            info.count += count;

            // Passing count 0 still rechecks the rows, so a row whose stored count already reaches
            // clear_count fires without new progress.
            if (item.clear_count <= info.count)
            {
                GooglePlusManager.Instance.ProgressAchievement(info, item.gid);
            }
        }
    }
}
