/*
 * Holds the client-side model of the player's data as plain nested classes. These cover account
 * and session info, and the detailed save with gold, jobs, cats, furniture, missions, diary, buffs
 * and tutorial flags. They also cover the mailbox and the hidden-cat furniture slots. Starting
 * values come from Defines, and the Init methods of UserInfoDetail rebuild each list with one
 * entry per row of the matching DB table. The Clear methods reset fields and empty lists in place
 * rather than replacing them. Rebirth resets only the job, home, cafe, cat, furniture and buff
 * state and the missions' clear flags.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ServiceData
{
    #region UserInfo
    /// <summary>
    /// uid starts at the invalid DB index until real account data is written into it.
    /// </summary>
    public class UserBaseInfo
    {
        public int uid;

        public int level;
        public int exp;

        public string name;

        public UserBaseInfo()
        {
            uid = InvalidDefine.InvalidDBIndex();
            level = 0;
            exp = 0;
            name = string.Empty;
        }

        public void Clear()
        {
            uid = InvalidDefine.InvalidDBIndex();
            level = 0;
            exp = 0;
            name = string.Empty;
        }
    }

    public class UserInfo : UserBaseInfo
    {
        public bool login;
        public int loggedTime;

        public bool push;
        public bool tutorialClear;

        public UserInfo()
        {
            login = false;
            loggedTime = 0;

            push = true;
            tutorialClear = false;
        }

        /// <summary>
        /// new hides UserBaseInfo.Clear rather than overriding it, so a call through a UserBaseInfo
        /// reference resets only the base fields.
        /// </summary>
        public new void Clear()
        {
            base.Clear();
            login = false;
            loggedTime = 0;

            push = true;
            tutorialClear = false;
        }
    }

    /// <summary>
    /// Holds one player's full saved state; the nested user object is created here and reset
    /// through this object's Clear.
    /// </summary>
    public class UserInfoDetail
    {
        public UserInfo user;
        public ulong playtime;

        public ulong gold;
        public ulong acceptgold;

        public int acceptgold_cooltime;

        public ulong dia;

        public bool prologue;
        public bool tutorial;
        public bool ishome;

        public int currentjob;
        public int selectjob_cooltime;

        public int job;
        public int joblevel;
        public int ptjob;
        public int ptjoblevel;

        public int catcafe_cooltime;

        public List<FurnitureInfo> furnitures;
        public List<CatInfo> cats;
        public List<AchievementInfo> achievements;
        public List<MissionInfo> missionInfo;
        public List<CatMissionInfo> catmissionInfo;
        public List<DiaryInfo> diaryInfo;
        public List<BuffInfo> buffInfo;

        public int catallplaycount;
        public List<bool> tutoring;

        /// <summary>
        /// Lists start empty until the Init methods fill them from the DB tables.
        /// </summary>
        public UserInfoDetail()
        {
            user = new UserInfo();
            playtime = 0;
            gold = Defines.START_USER_GOLD;
            acceptgold = Defines.START_USER_ACCEPTGOLD;
            // Cooldowns are counts of seconds.
            acceptgold_cooltime = Defines.START_USER_ACCEPTGOLD_COOLTIME;
            dia = Defines.START_USER_DIA;

            prologue = false;
            tutorial = false;
            ishome = Defines.START_USER_ISHOME;

            currentjob = Defines.START_USER_JOB;
            selectjob_cooltime = Defines.START_USER_SELECT_JOB_COOTIME;
            job = Defines.START_USER_JOB;
            joblevel = Defines.START_USER_JOB_LEVEL;
            ptjob = Defines.START_USER_PTJOB;
            ptjoblevel = Defines.START_USER_PTJOB_LEVEL;

            catcafe_cooltime = Defines.START_USER_CATCAFE_COOLTIME;

            furnitures = new List<FurnitureInfo>();

            cats = new List<CatInfo>();
            achievements = new List<AchievementInfo>();
            missionInfo = new List<MissionInfo>();
            catmissionInfo = new List<CatMissionInfo>();

            diaryInfo = new List<DiaryInfo>();
            buffInfo = new List<BuffInfo>();

            catallplaycount = Defines.START_USER_CAT_ALLPLAY_COUNT;
            tutoring = new List<bool>();
        }

        /// <summary>
        /// Lists are emptied in place, so code holding a reference to one sees it emptied rather
        /// than keeping old entries.
        /// </summary>
        public void Clear()
        {
            user.Clear();
            playtime = 0;
            gold = Defines.START_USER_GOLD;
            acceptgold = Defines.START_USER_ACCEPTGOLD;
            acceptgold_cooltime = Defines.START_USER_ACCEPTGOLD_COOLTIME;
            dia = Defines.START_USER_DIA;

            prologue = false;
            tutorial = false;
            ishome = Defines.START_USER_ISHOME;

            currentjob = Defines.START_USER_JOB;
            selectjob_cooltime = Defines.START_USER_SELECT_JOB_COOTIME;
            job = Defines.START_USER_JOB;
            joblevel = Defines.START_USER_JOB_LEVEL;
            ptjob = Defines.START_USER_PTJOB;
            ptjoblevel = Defines.START_USER_PTJOB_LEVEL;

            catcafe_cooltime = Defines.START_USER_CATCAFE_COOLTIME;

            catallplaycount = Defines.START_USER_CAT_ALLPLAY_COUNT;

            furnitures.Clear();
            cats.Clear();

            achievements.Clear();
            missionInfo.Clear();
            catmissionInfo.Clear();

            diaryInfo.Clear();
            buffInfo.Clear();

            tutoring.Clear();
        }

        /// <summary>
        /// Keeps user, playtime, gold, accept gold and its cooldown, dia, the prologue and tutorial
        /// flags, the play counter, achievements, diary and tutoring. Cat data is rebuilt, and
        /// missions stay listed with only isClear reset.
        /// </summary>
        public void Rebirth()
        {
            ishome = Defines.START_USER_ISHOME;

            currentjob = Defines.START_USER_JOB;
            selectjob_cooltime = Defines.START_USER_SELECT_JOB_COOTIME;
            job = Defines.START_USER_JOB;
            joblevel = Defines.START_USER_JOB_LEVEL;
            ptjob = Defines.START_USER_PTJOB;
            ptjoblevel = Defines.START_USER_PTJOB_LEVEL;

            catcafe_cooltime = Defines.START_USER_CATCAFE_COOLTIME;

            // InitCatList drops all owned cats, love, costumes and toys, and rebuilds them from
            // CatDB with fresh random dia cooldowns.
            InitCatList();

            // Furniture and buffs are emptied, not rebuilt.
            furnitures.Clear();

            buffInfo.Clear();

            // Mission entries and their reply flags are kept; only isClear goes back to false.
            foreach (var miss in missionInfo)
            {
                miss.isClear = false;
            }

            foreach (var catmiss in catmissionInfo)
            {
                catmiss.isClear = false;
            }
        }

        /// <summary>
        /// Creates one CatInfo per CatDB row with the same starting values, and only the row whose
        /// index equals START_USER_CAT is owned. For example, rows 1, 2 and 3 with START_USER_CAT 1
        /// give three entries, and only the first has ishave true.
        /// </summary>
        public void InitCatList()
        {
            cats.Clear();

            List<CAT_DATA> catList = CatDB.GET_CAT_DB();
            foreach (CAT_DATA catdata in catList)
            {
                if (catdata.index == Defines.START_USER_CAT)
                {
                    // No costume list is passed, so each new CatInfo builds its own from
                    // CatCostumeDB.
                    ServiceData.CatInfo cat = new ServiceData.CatInfo(catdata.index, true, Defines.START_USER_CAT_LOVE, Defines.START_USER_CAT_PLAY, Defines.START_USER_CAT_LOVE_COOLTIME,
                        Defines.START_USER_CAT_COSTUME, Defines.START_USER_CATPLAY_COOLTIME, Defines.START_USER_TOUCH_COUNT, Defines.START_USER_TOUCH_COOLTIME);
                    cats.Add(cat);
                }
                else
                {
                    ServiceData.CatInfo cat = new ServiceData.CatInfo(catdata.index, false, Defines.START_USER_CAT_LOVE, Defines.START_USER_CAT_PLAY, Defines.START_USER_CAT_LOVE_COOLTIME,
                        Defines.START_USER_CAT_COSTUME, Defines.START_USER_CATPLAY_COOLTIME, Defines.START_USER_TOUCH_COUNT, Defines.START_USER_TOUCH_COOLTIME);
                    cats.Add(cat);
                }
            }
        }

        /// <summary>
        /// A rebuild also drops any saved counts and clear flags, since new entries start at zero
        /// and false.
        /// </summary>
        public void InitAchievementList()
        {
            achievements.Clear();

            List<ACHIEVEMENT_DATA> achlist = AchievementDB.GET_ACHIEVEMENT_DB();
            foreach (var data in achlist)
            {
                AchievementInfo ach = new AchievementInfo(data.index);
                achievements.Add(ach);
            }
        }

        public void InitMissionList()
        {
            missionInfo.Clear();

            List<MISSION_DATA> misslist = MissionDB.GET_MISSION_DB();
            foreach (var data in misslist)
            {
                MissionInfo miss = new MissionInfo(data.index);
                missionInfo.Add(miss);
            }
        }

        public void InitCatMissionList()
        {
            catmissionInfo.Clear();

            List<CAT_MISSION_DATA> catmisslist = CatMissionDB.GET_CAT_MISSION_DB();
            foreach (var data in catmisslist)
            {
                CatMissionInfo catmiss = new CatMissionInfo(data.index);
                catmissionInfo.Add(catmiss);
            }
        }

        public void InitDiaryList()
        {
            diaryInfo.Clear();

            List<DIARY_DATA> diarylist = DiaryDB.GET_DIARY_DB();
            foreach (var data in diarylist)
            {
                DiaryInfo diary = new DiaryInfo(data.index, false);
                diaryInfo.Add(diary);
            }
        }

        /// <summary>
        /// tutoring gets one false flag per TutorialDB row, so its positions line up with the
        /// table's row order.
        /// </summary>
        public void InitTutoringList()
        {
            tutoring.Clear();

            List<TUTORIAL_DATA> tutoringlist = TutorialDB.GET_TUTORIAL_DB();
            foreach (var data in tutoringlist)
            {
                tutoring.Add(false);
            }
        }
    }

    /// <summary>
    /// The parameterless constructor leaves sessionKey null and platformType at the enum's default;
    /// Clear sets an empty string and EPlatformType.None instead.
    /// </summary>
    public class SessionInfo
    {
        public string sessionKey;
        public EPlatformType platformType;

        public SessionInfo() { }

        public SessionInfo(string sessionKey_, EPlatformType platformType_)
        {
            sessionKey = sessionKey_;
            platformType = platformType_;
        }

        public void Clear()
        {
            sessionKey = string.Empty;
            platformType = EPlatformType.None;
        }
    }

    [System.Serializable]
    public class FurnitureInfo
    {
        public int furnitureid;
        public EFurnitureFunctionType function;

        /// <summary>
        /// cooltime only changes for DIA furniture; other types keep 0.
        /// </summary>
        public int cooltime;

        public FurnitureInfo()
        {
            furnitureid = 0;
            function = EFurnitureFunctionType.NONE;
            cooltime = 0;
        }

        public FurnitureInfo(int furnitureid_, EFurnitureFunctionType function_)
        {
            furnitureid = furnitureid_;
            function = function_;

            cooltime = 0;
        }

        /// <summary>
        /// Only DIA furniture has a cooldown. It is drawn from the function data's range;
        /// the +1 is there because the int overload of Random.Range excludes its upper bound.
        /// </summary>
        public void InitCoolTime()
        {
            if (function == EFurnitureFunctionType.DIA)
            {
                FURNITURE_DATA furdata = FurnitureDB.GET_FURNITURE_DBDATA(furnitureid);
                FURNITURE_FUNCTION_DATA funcdata = FurnitureFunctionDB.GET_FURNITURE_FUNCTION_DBDATA(furdata.function_id);
                // The stored cooldown is DataCalculator's result for the drawn value, not the draw
                // itself.
                cooltime = DataCalculator.GetFurnitureDiaCoolTime(Random.Range(funcdata.min_cooltime, funcdata.max_cootime + 1));
            }
        }

        /// <summary>
        /// Each call lowers a DIA cooldown by one and stops at zero; other furniture types are
        /// unchanged.
        /// </summary>
        public void Update()
        {
            if (function == EFurnitureFunctionType.DIA)
            {
                if (cooltime > 0) cooltime--;
            }
        }
    }

    [System.Serializable]
    public class CatInfo
    {
        public int id;
        public bool ishave;
        public int good;
        public int love;
        public int play;
        public int love_cooltime;
        public int play_cooltime;
        public int dia_cooltime;

        public int costume_index;
        public List<CatCostumeInfo> costumes = new List<CatCostumeInfo>();

        /// <summary>
        /// One owned flag per toy slot, MAX_CAT_TOY_COUNT slots in all.
        /// </summary>
        public bool[] toy = new bool[Defines.MAX_CAT_TOY_COUNT];

        public int touch_count;
        public int touch_cooltime;

        public CatInfo(int id_, bool ishave_, int love_, int play_, int love_cooltime_, int costume_index_, int play_cooltime_, int touch_count_, int touch_cooltime, List<CatCostumeInfo> costumes_ = null)
        {
            id = id_;
            ishave = ishave_;
            love = love_;
            play = play_;
            love_cooltime = love_cooltime_;
            play_cooltime = play_cooltime_;
            costume_index = costume_index_;

            touch_count = touch_count_;
            // this. is needed because the parameter touch_cooltime has the same name as the field.
            this.touch_cooltime = touch_cooltime;

            // A given costumes_ list replaces the default one; otherwise a list is built from
            // CatCostumeDB. The costume list must be set before InitCatGoodInfo, which reads its
            // first entry.
            if (costumes_ != null) costumes = costumes_;
            else InitCatCostumeInfo();

            for (int i = 0; i < Defines.MAX_CAT_TOY_COUNT; ++i)
            {
                toy[i] = false;
            }   
            // good is still 0 here, so it becomes the first costume's cat_good clamped to the
            // MIN_CAT_GOOD to MAX_CAT_GOOD range.
            InitCatGoodInfo();
            InitDiaCoolTimeInfo();
        }

        public void InitCatCostumeInfo()
        {
            costumes.Clear();

            int i = 0;

            List<CAT_COSTUME_DATA> catcostumeDB = CatCostumeDB.GET_CAT_COSTUME_DB();
            foreach (var costumeData in catcostumeDB)
            {
                if (costumeData.cat_id != id)
                    continue;

                // index counts only this cat's costumes, and the first one found is owned. For
                // example, rows for cats 2, 1, 1 with id 1 give entries with index 0 (owned) and 1
                // (not owned).
                CatCostumeInfo catcostume = new CatCostumeInfo(i, costumeData.index, i == 0 ? true : false);
                costumes.Add(catcostume);
                i++;
            }
        }

        public void InitCatGoodInfo()
        {
            // Needs at least one costume for this cat, since an empty list throws here. good keeps
            // the higher of its current value and the costume's cat_good, then is clamped.
            CAT_COSTUME_DATA catcostumeData = CatCostumeDB.GET_CAT_COSTUME_DBDATA(this.costumes[0].costumid);
            this.good = Mathf.Clamp((this.good > catcostumeData.cat_good) ? this.good : catcostumeData.cat_good, Defines.MIN_CAT_GOOD, Defines.MAX_CAT_GOOD);
        }

        public void InitDiaCoolTimeInfo()
        {
            CAT_DATA catdata = CatDB.GET_CAT_DBDATA(id);
            // The +1 makes max_dia_cooltime reachable: min 3 and max 5 give Range(3, 6), so 3, 4
            // or 5, which DataCalculator then maps together with the cat id.
            dia_cooltime = DataCalculator.GetCatDiaCoolTime(id, Random.Range(catdata.min_dia_cooltime, catdata.max_dia_cooltime + 1));
        }

        /// <summary>
        /// Counts the true flags in toy, so the result runs from 0 up to MAX_CAT_TOY_COUNT.
        /// </summary>
        public int GetCatToyCount()
        {
            int toyCount = 0;
            for (int i = 0; i < toy.Length; i++)
            {
                if (toy[i])
                {
                    toyCount++;
                }
            }
            return toyCount;
        }
    }

    [System.Serializable]
    public class CatCostumeInfo
    {
        /// <summary>
        /// index is the position among one cat's costumes, and costumid is the CatCostumeDB row
        /// used for lookups.
        /// </summary>
        public int index;
        public int costumid;
        public bool ishave;

        public CatCostumeInfo()
        {
            index = 0;
            costumid = 0;
            ishave = false;
        }

        public CatCostumeInfo(int index_, int costumid_, bool ishave_)
        {
            index = index_;
            costumid = costumid_;
            ishave = ishave_;
        }
    }

    [System.Serializable]
    public class CatPlayInfo
    {
        public int index;
        public int playid;

        public CatPlayInfo()
        {
            index = 0;
            playid = 0;
        }

        /// <summary>
        /// A plain record of a play entry and its position; nothing here reads CatPlayDB.
        /// </summary>
        public CatPlayInfo(int index_, int playid_)
        {
            index = index_;
            playid = playid_;
        }
    }

    [System.Serializable]
    public class AchievementInfo
    {
        public int aid;
        public ulong count;
        public bool isClear;

        public AchievementInfo()
        {
            aid = 0;
            count = 0;
            isClear = false;
        }

        /// <summary>
        /// The defaults let a fresh entry be made from an id alone, as InitAchievementList does.
        /// </summary>
        public AchievementInfo(int aid_, ulong count_ = 0, bool isClear_ = false)
        {
            aid = aid_;
            count = count_;
            isClear = isClear_;
        }
    }

    [System.Serializable]
    public class MissionInfo
    {
        public int mid;
        public bool isClear;
        public bool[] replys = new bool[Defines.MAX_MISSION_REPLY_COUNT];

        public MissionInfo()
        {
            mid = 0;
            isClear = false;
            for (int i = 0; i < Defines.MAX_MISSION_REPLY_COUNT; ++i)
            {
                replys[i] = false;
            }
        }

        public MissionInfo(int mid_, bool isClear_ = false, bool[] replys_ = null)
        {
            mid = mid_;
            isClear = isClear_;
            // The array is sized by MAX_MISSION_REPLY_COUNT, but a replys_ argument replaces it,
            // so its length then follows the caller.
            if (replys_ == null)
            {
                for (int i = 0; i < Defines.MAX_MISSION_REPLY_COUNT; ++i)
                {
                    replys[i] = false;
                }
            }         
            else replys = replys_;
        }
    }

    [System.Serializable]
    public class BuffInfo
    {
        public int bid;
        public EBuffType type;
        public int value;
        /// <summary>
        /// value and time are stored as given; this class itself never counts time down.
        /// </summary>
        public int time;

        public BuffInfo()
        {
            bid = 0;
            type = EBuffType.NONE;
            value = 0;
            time = 0;
        }

        public BuffInfo(int bid_, EBuffType type_, int value_, int time_)
        {
            bid = bid_;
            type = type_;
            value = value_;
            time = time_;
        }
    }

    #endregion

    #region MailInfo
    public class MailInfo
    {
        public int index;
        public ECostType type;
        public ulong count;
        public string message;
        public bool isNew;

        public MailInfo()
        {
            index = 0;
            type = ECostType.NONE;
            count = 0;
            message = string.Empty;
            isNew = false;
        }

        /// <summary>
        /// Sets the same values as the constructor, so a mail object can be reused.
        /// </summary>
        public void Clear()
        {
            index = 0;
            type = ECostType.NONE;
            count = 0;
            message = string.Empty;
            isNew = false;
        }
    }

    public class MailBoxInfo
    {
        public int newMailCount;
        /// <summary>
        /// newMailCount is kept separately and is not recomputed from the map's isNew flags.
        /// </summary>
        public Dictionary<int, MailInfo> mailInfoMap;

        public MailBoxInfo()
        {
            newMailCount = 0;
            mailInfoMap = new Dictionary<int, MailInfo>();
        }

        public void Clear()
        {
            mailInfoMap.Clear();
            newMailCount = 0;
        }
    }
    #endregion

    #region SubQuestInfo

    [System.Serializable]
    public class CatMissionInfo
    {
        public int mid;
        public bool isClear;
        public bool[] replys = new bool[Defines.MAX_CAT_MISSION_REPLY_COUNT];

        public CatMissionInfo()
        {
            mid = 0;
            isClear = false;
            for (int i = 0; i < Defines.MAX_CAT_MISSION_REPLY_COUNT; ++i)
            {
                replys[i] = false;
            }
        }

        public CatMissionInfo(int mid_, bool isClear_ = false, bool[] replys_ = null)
        {
            mid = mid_;
            isClear = isClear_;
            // As with MissionInfo, a replys_ argument replaces the MAX_CAT_MISSION_REPLY_COUNT
            // array.
            if (replys_ == null)
            {
                for (int i = 0; i < Defines.MAX_CAT_MISSION_REPLY_COUNT; ++i)
                {
                    replys[i] = false;
                }
            }
            else replys = replys_;
        }
    }

    [System.Serializable]
    public class DiaryInfo
    {
        public int did;
        public bool isClear;

        public DiaryInfo()
        {
            did = 0;
            isClear = false;
        }

        public DiaryInfo(int did_, bool isClear_ = false)
        {
            did = did_;
            isClear = isClear_;
        }
    }
    #endregion

    #region HideFurniture
    /// <summary>
    /// Six fixed slots indexed by furnitureid, so ids must be 0 to 5; any other value makes the
    /// List indexer throw ArgumentOutOfRangeException.
    /// </summary>
    public class HideFurnitureInfo
    {
        public List<HideFurniture> furnitures = new List<HideFurniture>();

        public HideFurnitureInfo()
        {
            for (int i = 0; i < 6; ++i)
            {
                HideFurniture hidef = new HideFurniture();
                furnitures.Add(hidef);
            }
        }

        /// <summary>
        /// Resets all six slots in place; the list itself is kept.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < 6; ++i)
            {
                this.furnitures[i].Clear();
            }
        }

        /// <summary>
        /// Putting a cat in a slot restarts its touch count.
        /// </summary>
        public void HideCat(int furnitureid, int catid)
        {
            furnitures[furnitureid].catid = catid;
            furnitures[furnitureid].touchcount = 0;
        }

        public void AddTouchCount(int furnitureid)
        {
            // Touches count only while the slot's catid is not the invalid DB index.
            if (furnitures[furnitureid].catid != InvalidDefine.InvalidDBIndex())
                furnitures[furnitureid].touchcount++;
        }

        /// <summary>
        /// Finding the cat empties the slot with the invalid index and resets its count.
        /// </summary>
        public void FindCat(int furnitureid)
        {
            furnitures[furnitureid].catid = InvalidDefine.InvalidDBIndex();
            furnitures[furnitureid].touchcount = 0;
        }
    }

    public class HideFurniture
    {
        public int catid;
        public int touchcount;


        /// <summary>
        /// A new slot starts with catid 0 and no touches, and Clear puts it back there.
        /// </summary>
        public HideFurniture()
        {
            catid = 0;
            touchcount = 0;
        }

        public void Clear()
        {
            catid = 0;
            touchcount = 0;
        }
    }
    #endregion
}
