/*
 * Runs the main game screen, which shows the player's currency, work, pet shop and house panels.
 * Awake sends a logged-out player to the login scene. Otherwise it fills the labels and builds
 * every shop list, then starts a coroutine that refreshes the screen once per second. UI buttons,
 * toggles, scroll items and popups call the public methods. These make changes through
 * Service.ACCOUNT and then redraw only the views that are affected. State shared between calls
 * includes the current tab, two menu-fold flags, and _requestHandle, which tracks one pending
 * server cash request at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    enum State
    {
        Work = 0,
        PetShop,
        House,
    }

    /// <summary>
    /// These are the full size of the cat-love gauge. The width is scaled by the average cat love
    /// as a percentage, and the height stays fixed.
    /// </summary>
    private const float MAX_CAT_LOVE_GAUGE_WIDTH = 406f;
    private const float MAX_CAT_LOVE_GAUGE_HEIGHT = 38f;

    /// <summary>
    /// Holds the selected bottom tab. Only SetMenu writes it.
    /// </summary>
    private State _state;

    /// <summary>
    /// Toggled by SetMenuClose. It picks the fold icon, and the tab toggles read it to decide
    /// whether to call the animator's OnBtnMenuClose.
    /// </summary>
    private bool _isMenuClose = false;
    /// <summary>
    /// Flipped only by SetSlideMenuClose and read through GetSldeMenuClose. OnBtnSlideMenu does not
    /// touch it.
    /// </summary>
    private bool _isSlideMenuClose = false;

    public Canvas_Game_Animator _cavasAni;
    public Text _btnSettingText;
    public Text _btnShopText;
    public Text _btnCatBookText;
    public Text _goldValue;
    public Text _diaValue;

    public GameObject _diaPos;

    public Text _workText;
    public Text _petShopText;
    public Text _houseText;
    public Toggle _workToggle;
    public Toggle _petshopToggle;
    public Toggle _houseToggle;

    public Text _currentJobText;
    public Text _jobListText;
    public Text _profitText;
    public Text _profitTitleText;
    public Text _acceptProfitText;
    public Text _acceptProfitTitleText;
    public Text _btnAcceptProfitText;
    public Animator _btnAcceptAni;
    public GameObject _commonItemObj;

    public Image _menuCloseImage;
    public Text _profitUIText;
    public Text _acceptProfitUIText;
    public Image _jobIconProfitUI;

    public GameObject _workMenuObj;
    public GameObject _workObj;
    public GameObject _jobObj;
    public GameObject _ptjobObj;
    public Text _jobText;
    public Text _ptjobText;
    public Text _bossName;
    public Image _bossIcon;
    public GameObject _bossSpeechObj;
    public Text _bossSpeechText;
    public GameObject _userSpeechObj;
    public Text _userSpeechText;
    public Image _jobImage;
    public GameObject _catCafeObj;
    public Button _btnPlayCat;
    public Button _btnPlayCatCoolTime;
    public Text _btnPlayCatText;
    public Text _btnPlayCatCoolTimeText;
    public Image _btnHomeImage;
    public Text _btnHomeText;
    public Text _jobTitleText;
    public Transform _jobScroll;
    public Text _ptjobTitleText;
    public Transform _ptjobScroll;

    public GameObject _petshopMenuObj;
    public Text _petshopTitleText;
    public Transform _petshopScroll;
    public GameObject _petshopItemObj;

    public GameObject _houseMenuObj;
    public Text _houseTitleText;
    public Transform _houseScroll;
    public Transform _roomScroll;
    public Room _roomObj;

    public Image _catLoveGaugeImage;
    public Text _catLoveProfit;
    public Text _catLoveText;
    public Transform _catLoveList;
    public GameObject _catLoveObj;

    public GameObject _newDiaryObj;
    public Text _btnRankText;
    public Text _btnAchievementText;

    public GameObject _newMailObj;
    public Text _mailCountText;
    public Text _btnMailText;

    public Text _btnMyCatText;

    public Text _btnAppLinkText;

    /// <summary>
    /// Handle of the in-flight cash request, or the invalid handle when none is pending. Both
    /// coroutines reset it once their result has been popped. BuyCat starts a diamond purchase only
    /// while it is invalid.
    /// </summary>
    private int _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

    private void Awake()
    {
        // A logged-out player is sent to LoginScene, and the method returns before any UI setup or
        // refresh coroutine starts.
        if (Service.ACCOUNT.userInfoDetail.user.login == false)
        {
            SceneManager.LoadScene("LoginScene");
            return;
        }

        SoundManager.Instance.SetBgm(SOUND_BGM_TYPE.SOUND_BGM_GAME);

        // The initial fill runs before the loop starts. The loop waits one second before its first
        // UpdateUserInfo, so without this the labels, room and shop lists would stay empty until
        // then.
        SetText();
        SetUserInfo();
        SetMailCount();
        SetMenu(State.Work);
        SetPetShopInfo();
        SetHouseShopInfo();
        SetJobShopInfo();
        SetPTJobShopInfo();

        StartCoroutine(UpdateManager());
    }

    /// <summary>
    /// Runs for the life of this object. Each pass may show the prologue or tutorial popup, syncs
    /// the cat-cafe buttons with the cooldown, and sets the diary badge. It then waits one second
    /// and refreshes the user info, so each redraw lands about a second apart.
    /// </summary>
    private IEnumerator UpdateManager()
    {
        while (true)
        {
            if (Service.ACCOUNT.IsGetPrologue())
            {
                ProloguePopup popup = PopupManager.Instance.ShowPopUp(PopupType.ProloguePopup) as ProloguePopup;
                popup.SetPopUp();
                // The flag is cleared right after showing, so the next pass does not open the
                // popup again.
                Service.ACCOUNT.ClearPrologue();
            }

            if(Service.ACCOUNT.IsGetTutorial())
            {
                TutorialPopup popup = PopupManager.Instance.ShowPopUp(PopupType.TutorialPopup) as TutorialPopup;
                popup.SetPopUp();
                Service.ACCOUNT.ClearTutorial();
            }

            // The two buttons are always set opposite each other. With a cooldown running, only
            // the cooldown button can be pressed, and the label shows the remaining time. At zero,
            // only the play button is enabled.
            if (Service.ACCOUNT.userInfoDetail.catcafe_cooltime > 0)
            {
                _btnPlayCatText.text = TextSupport.RemainTimeWithDate(Service.ACCOUNT.userInfoDetail.catcafe_cooltime);
                _btnPlayCat.interactable = false;
                _btnPlayCatCoolTime.interactable = true;
            }
            else
            {
                _btnPlayCatText.text = TextManager.Instance.GetUIString("text_catcafe_question");
                _btnPlayCat.interactable = true;
                _btnPlayCatCoolTime.interactable = false;
            }

            _newDiaryObj.SetActive(MissionManager.Instance.IsNewDiary());

            yield return new WaitForSeconds(1);
            UpdateUserInfo();
        }
    }

    private void SetText()
    {
        _btnSettingText.text = TextManager.Instance.GetUIString("btn_setting");
        _btnShopText.text = TextManager.Instance.GetUIString("btn_shop");
        _btnCatBookText.text = TextManager.Instance.GetUIString("btn_catbook");
        _workText.text = TextManager.Instance.GetUIString("toggle_work");
        _petShopText.text = TextManager.Instance.GetUIString("toggle_petshop");
        _houseText.text = TextManager.Instance.GetUIString("toggle_house");
        _jobText.text = TextManager.Instance.GetUIString("btn_job");
        _ptjobText.text = TextManager.Instance.GetUIString("btn_ptjob");
        _petshopTitleText.text = TextManager.Instance.GetUIString("title_petshop");
        _houseTitleText.text = TextManager.Instance.GetUIString("title_house");
        _btnHomeText.text = TextManager.Instance.GetUIString("btn_home");
        _jobTitleText.text = TextManager.Instance.GetUIString("title_job");
        _ptjobTitleText.text = TextManager.Instance.GetUIString("title_ptjob");
        _profitTitleText.text = TextManager.Instance.GetUIString("text_profit_gold");
        _acceptProfitTitleText.text = TextManager.Instance.GetUIString("text_profit_acceptgold");
        _catLoveText.text = TextManager.Instance.GetUIString("text_cat_love");
        _btnPlayCatCoolTimeText.text = TextManager.Instance.GetUIString("btn_playcat_cooltime");
        _btnRankText.text = TextManager.Instance.GetUIString("btn_rank");
        _btnAchievementText.text = TextManager.Instance.GetUIString("btn_achievement");
        _btnMailText.text = TextManager.Instance.GetUIString("btn_mail");
        _btnMyCatText.text = TextManager.Instance.GetUIString("btn_mycat");
        _btnAppLinkText.text = TextManager.Instance.GetUIString("ui_applink_title");
    }

    /// <summary>
    /// Does the first full draw. Besides the currency and love values that UpdateUserInfo also
    /// sets, it builds the room and the work panel. It does not set the accept-button label and
    /// does not call Service.ACCOUNT.UpdateInfo.
    /// </summary>
    private void SetUserInfo()
    {
        _goldValue.text = TextSupport.ToCommaString(Service.ACCOUNT.userInfoDetail.gold);
        _diaValue.text = TextSupport.ToCommaString(Service.ACCOUNT.userInfoDetail.dia);
        _acceptProfitText.text = TextSupport.ToCommaString(Service.ACCOUNT.userInfoDetail.acceptgold);
        _acceptProfitUIText.text = TextSupport.ToCommaString(Service.ACCOUNT.userInfoDetail.acceptgold);

        // Width = 406 × average love / 100. For example, an average of 75 gives 406 × 75 / 100 =
        // 304.5, with the height held at 38.
        _catLoveGaugeImage.rectTransform.sizeDelta = new Vector2(MAX_CAT_LOVE_GAUGE_WIDTH * Service.ACCOUNT.GetAverageCatLove() / 100f, MAX_CAT_LOVE_GAUGE_HEIGHT);
        _catLoveProfit.text = string.Format(TextManager.Instance.GetUIString("text_catlove_profit"), DataCalculator.GetCatLoveProfit(Service.ACCOUNT.GetAverageCatLove()));

        // The low-love list is emptied before it is rebuilt, so icons do not pile up across calls.
        foreach (Transform child in _catLoveList.transform)
        {
            Destroy(child.gameObject);
        }

        for (int i = 0; i < Service.ACCOUNT.userInfoDetail.cats.Count; i++)
        {
            ServiceData.CatInfo catInfo = Service.ACCOUNT.userInfoDetail.cats[i];

            if (catInfo.ishave == false)
            {
                continue;
            }

            // Only owned cats whose love is 60 or less get an icon. A love of 60 is listed, and 61
            // is skipped.
            if (catInfo.love >= 61)
            {
                continue;
            }

            GameObject go = Instantiate(_catLoveObj);
            ScrollItem_LowLoveCat item = go.GetComponent<ScrollItem_LowLoveCat>();
            // The list transform goes to SetCatIcon along with the id, rather than being used here
            // to parent the new object.
            item.SetCatIcon(this,_catLoveList, Service.ACCOUNT.userInfoDetail.cats[i].id);
        }

        BuildUserRoom();
        SetUserWorkInfo();
    }

    /// <summary>
    /// Called by the once-per-second loop and after a rebirth. It repeats the currency, gauge and
    /// low-love redraw from SetUserInfo but leaves the room and work panel alone. It also sets the
    /// accept-button label, calls Service.ACCOUNT.UpdateInfo, and advances the play-time
    /// achievement.
    /// </summary>
    private void UpdateUserInfo()
    {
        _goldValue.text = TextSupport.ToCommaString(Service.ACCOUNT.userInfoDetail.gold);
        _diaValue.text = TextSupport.ToCommaString(Service.ACCOUNT.userInfoDetail.dia);
        _acceptProfitText.text = TextSupport.ToCommaString(Service.ACCOUNT.userInfoDetail.acceptgold);
        _acceptProfitUIText.text = TextSupport.ToCommaString(Service.ACCOUNT.userInfoDetail.acceptgold);

        _catLoveGaugeImage.rectTransform.sizeDelta = new Vector2(MAX_CAT_LOVE_GAUGE_WIDTH * Service.ACCOUNT.GetAverageCatLove() / 100f, MAX_CAT_LOVE_GAUGE_HEIGHT);
        _catLoveProfit.text = string.Format(TextManager.Instance.GetUIString("text_catlove_profit"), DataCalculator.GetCatLoveProfit(Service.ACCOUNT.GetAverageCatLove()));

        foreach (Transform child in _catLoveList.transform)
        {
            Destroy(child.gameObject);
        }

        for (int i = 0; i < Service.ACCOUNT.userInfoDetail.cats.Count; i++ )
        {
            ServiceData.CatInfo catInfo = Service.ACCOUNT.userInfoDetail.cats[i];

            if (catInfo.ishave == false)
            {
                continue;
            }

            if (catInfo.love >= 61)
            {
                continue;
            }

            GameObject go = Instantiate(_catLoveObj);
            ScrollItem_LowLoveCat item = go.GetComponent<ScrollItem_LowLoveCat>();
            item.SetCatIcon(this,_catLoveList, Service.ACCOUNT.userInfoDetail.cats[i].id);
        }

        // The accept button's label switches between the auto and manual texts each tick,
        // following IsGetGoldAuto.
        if (Service.ACCOUNT.IsGetGoldAuto() == true)
        {
            _btnAcceptProfitText.text = TextManager.Instance.GetUIString("btn_accept_auto");
        }
        else
        {
            _btnAcceptProfitText.text = TextManager.Instance.GetUIString("btn_accept");
        }

        Service.ACCOUNT.UpdateInfo();

        // Adds 1 to the play-time achievement on every call, so about one per second of the
        // refresh loop, plus one per successful rebirth.
        AchievementManager.Instance.ProgressAchievement(EAchievementType.PLAY_TIME_COUNT, 1);
    }

    private void BuildUserRoom()
    {
        _roomObj.BuildRoom(this);
    }

    /// <summary>
    /// Callers pass 0 for whichever of the furniture or cat id did not change. After a purchase
    /// they pass the bought item's id, and after general changes they pass both as 0.
    /// </summary>
    private void UpdateUserRoom(int furnitureID = 0, int catID = 0)
    {
        _roomObj.UpdateRoom(furnitureID, catID);
    }

    private void PlayCatInRoom()
    {
        _roomObj.PlayCat();
    }

    /// <summary>
    /// Draws the work panel from the account. Both profit labels get the same computed gold. The
    /// panel then branches on whether the player is at home or has a job.
    /// </summary>
    private void SetUserWorkInfo()
    {
        _profitText.text = TextSupport.ToCommaString(DataCalculator.GetUserProfitGold());
        _profitUIText.text = TextSupport.ToCommaString(DataCalculator.GetUserProfitGold());

        if (Service.ACCOUNT.IsHome())
        {
            // At home, the cat-cafe area is shown, the boss name and icon are hidden, the fixed
            // home job image and icon are loaded, and the home button is tinted blue. _jobListText
            // is not rewritten in this branch, so it keeps its last value.
            _catCafeObj.SetActive(true);
            _bossName.gameObject.SetActive(false);
            _bossIcon.gameObject.SetActive(false);
            _currentJobText.text = TextManager.Instance.GetUIString("btn_home");
            ImageSupport.GetJobImage("ui_tab_job_000", ref _jobImage);
            ImageSupport.GetJobIcon("job_00", ref _jobIconProfitUI);
            _btnHomeImage.color = new Color32(93, 193, 222, 255);
        }
        else
        {
            _catCafeObj.SetActive(false);
            // Away from home, the home button tint goes back to white, and the boss, job name and
            // images come from the current job's database entry.
            _btnHomeImage.color = new Color32(255, 255, 255, 255);

            JOB_DATA job = JobDB.GET_JOB_DBDATA(Service.ACCOUNT.userInfoDetail.currentjob);

            _bossName.text = job.boss_name;
            _currentJobText.text = job.name;
            // The format string gets the value of userInfoDetail.job wrapped in a yellow rich-text
            // color tag.
            _jobListText.text = string.Format(TextManager.Instance.GetUIString("text_ptjoblist"), "<color=yellow>" + Service.ACCOUNT.userInfoDetail.job.ToString() + "</color>");

            ImageSupport.GetJobImage(job.image, ref _jobImage);
            ImageSupport.GetJobIcon(job.icon, ref _jobIconProfitUI);

            // The boss name and icon are shown only for jobs flagged isboss, and the icon is
            // loaded only in that case.
            if (job.isboss == true)
            {
                ImageSupport.GetBossIcon(job.boss_icon, ref _bossIcon);
                _bossName.gameObject.SetActive(true);
                _bossIcon.gameObject.SetActive(true);
            }
            else
            {
                _bossName.gameObject.SetActive(false);
                _bossIcon.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows exactly one of the three menu panels. Choosing Work also resets its sub-panels to the
    /// main work view, which closes any open job or part-time list. The pet shop and house tabs set
    /// their tutorial flags. The fold icon is then redrawn from _isMenuClose.
    /// </summary>
    private void SetMenu(State state)
    {
        _state = state;

        switch (_state)
        {
            case State.Work:
                _workMenuObj.SetActive(true);
                _petshopMenuObj.SetActive(false);
                _houseMenuObj.SetActive(false);
                _workObj.SetActive(true);
                _jobObj.SetActive(false);
                _ptjobObj.SetActive(false);
                break;
            case State.PetShop:
                _workMenuObj.SetActive(false);
                _petshopMenuObj.SetActive(true);
                _houseMenuObj.SetActive(false);

                TutoringManager.Instance.IsPressPetShopBtn = true;
                break;
            case State.House:
                _workMenuObj.SetActive(false);
                _petshopMenuObj.SetActive(false);
                _houseMenuObj.SetActive(true);
                TutoringManager.Instance.IsPressHouseBtn = true;
                break;
        }

        _menuCloseImage.sprite = _isMenuClose ? (Sprite)Resources.Load("Images/Atlas/ui_icon_fold", typeof(Sprite)) : (Sprite)Resources.Load("Images/Atlas/ui_icon_fold_01", typeof(Sprite));
    }

    /// <summary>
    /// Rebuilds the pet shop from scratch, with one common item per cat database entry.
    /// UpdatePetShopInfo only refreshes these existing children, so this must run first, as Awake
    /// does.
    /// </summary>
    private void SetPetShopInfo()
    {
        foreach (Transform child in _petshopScroll.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (CAT_DATA db in CatDB.GET_CAT_DB())
        {
            GameObject obj = Instantiate(_commonItemObj);
            ScrollItem_Common item = obj.GetComponent<ScrollItem_Common>();
            item.SetCatItem(this, _petshopScroll, db.index);
        }
    }

    /// <summary>
    /// Calls UpdateItem on each child already in the pet shop scroll, without creating or removing
    /// entries.
    /// </summary>
    private void UpdatePetShopInfo()
    {
        foreach (Transform child in _petshopScroll.transform)
        {
            ScrollItem_Common item = child.gameObject.GetComponent<ScrollItem_Common>();
            item.UpdateItem();
        }
    }

    private void SetHouseShopInfo()
    {
        foreach (Transform child in _houseScroll.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (FURNITURE_DATA db in FurnitureDB.GET_FURNITURE_DB())
        {
            // Furniture not flagged sellable gets no shop entry.
            if (db.sellable == false)
            {
                continue;
            }

            GameObject obj = Instantiate(_commonItemObj);
            ScrollItem_Common item = obj.GetComponent<ScrollItem_Common>();
            item.SetFurnitureItem(this, _houseScroll, db.index);
        }
    }

    /// <summary>
    /// Calls UpdateItem on each existing house shop child. It relies on SetHouseShopInfo having
    /// built them.
    /// </summary>
    private void UpdateHouseShopInfo()
    {
        foreach (Transform child in _houseScroll.transform)
        {
            ScrollItem_Common item = child.gameObject.GetComponent<ScrollItem_Common>();
            item.UpdateItem();
        }
    }

    /// <summary>
    /// Builds one item per job database entry. It then creates one more item with the invalid
    /// database index after the loop, whose content depends on how ScrollItem_Common handles that
    /// index.
    /// </summary>
    private void SetJobShopInfo()
    {
        foreach (Transform child in _jobScroll.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (JOB_DATA db in JobDB.GET_JOB_DB())
        {
            GameObject obj = Instantiate(_commonItemObj);
            ScrollItem_Common item = obj.GetComponent<ScrollItem_Common>();
            item.SetJobItem(this, _jobScroll, db.index);
        }

        GameObject temp_obj = Instantiate(_commonItemObj);
        ScrollItem_Common temp_item = temp_obj.GetComponent<ScrollItem_Common>();
        temp_item.SetJobItem(this, _jobScroll, InvalidDefine.InvalidDBIndex());
    }

    /// <summary>
    /// Refreshes the job list items in place after job selection, upgrades, going home or a
    /// rebirth.
    /// </summary>
    private void UpdateJobShopInfo()
    {
        foreach (Transform child in _jobScroll.transform)
        {
            ScrollItem_Common item = child.gameObject.GetComponent<ScrollItem_Common>();
            item.UpdateItem();
        }
    }

    /// <summary>
    /// Builds the part-time job list the same way as the job list, including the extra item with
    /// the invalid index.
    /// </summary>
    private void SetPTJobShopInfo()
    {
        foreach (Transform child in _ptjobScroll.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (PART_TIME_JOB_DATA db in PartTimeJobDB.GET_PTJOB_DB())
        {
            GameObject obj = Instantiate(_commonItemObj);
            ScrollItem_Common item = obj.GetComponent<ScrollItem_Common>();
            item.SetPTJobItem(this, _ptjobScroll, db.index);
        }

        GameObject temp_obj = Instantiate(_commonItemObj);
        ScrollItem_Common temp_item = temp_obj.GetComponent<ScrollItem_Common>();
        temp_item.SetPTJobItem(this, _ptjobScroll, InvalidDefine.InvalidDBIndex());
    }

    /// <summary>
    /// Refreshes the part-time job items in place after an upgrade or a rebirth.
    /// </summary>
    private void UpdatePTJobShopInfo()
    {
        foreach (Transform child in _ptjobScroll.transform)
        {
            ScrollItem_Common item = child.gameObject.GetComponent<ScrollItem_Common>();
            item.UpdateItem();
        }
    }

    /// <summary>
    /// Shows speech bubbles only while the player has a job (current job above the invalid index)
    /// and is not at home. Random.Range with integers excludes its upper bound, so the line is
    /// picked from index 0 to speech_count − 1. The boss bubble appears only for boss jobs, and
    /// every other case hides both bubbles.
    /// </summary>
    public void SetSpeech()
    {
        if (Service.ACCOUNT.userInfoDetail.currentjob > InvalidDefine.InvalidDBIndex() && Service.ACCOUNT.IsHome() == false)
        {
            JOB_DATA job = JobDB.GET_JOB_DBDATA(Service.ACCOUNT.userInfoDetail.currentjob);
            _userSpeechText.text = job.speech[Random.Range(0, job.speech_count)];
            _userSpeechObj.SetActive(true);

            if (job.isboss == true)
            {
                _bossSpeechObj.SetActive(true);
                _bossSpeechText.text = job.boss_speech[Random.Range(0, job.boss_speech_count)];
            }
            else
            {
                _bossSpeechObj.SetActive(false);
            }
        }
        else
        {
            _bossSpeechObj.SetActive(false);
            _userSpeechObj.SetActive(false);
        }
    }

    /// <summary>
    /// Flips the fold flag and swaps the icon. When the flag is true it shows ui_icon_fold, and
    /// when false it shows ui_icon_fold_01, the same choice SetMenu makes.
    /// </summary>
    public void SetMenuClose()
    {
        _isMenuClose = !_isMenuClose;
        _menuCloseImage.sprite = _isMenuClose ? (Sprite)Resources.Load("Images/Atlas/ui_icon_fold", typeof(Sprite)) : (Sprite)Resources.Load("Images/Atlas/ui_icon_fold_01", typeof(Sprite));
    }

    public bool GetMenuClose()
    {
        return _isMenuClose;
    }

    public void SetSlideMenuClose()
    {
        _isSlideMenuClose = !_isSlideMenuClose;
    }

    public bool GetSldeMenuClose()
    {
        return _isSlideMenuClose;
    }

    /// <summary>
    /// The account change is applied first, so the work panel and job items redraw from the new
    /// current job.
    /// </summary>
    public void SelectJob(int jobID)
    {
        Service.ACCOUNT.SelectJob(jobID);

        SetUserWorkInfo();
        UpdateJobShopInfo();
    }

    public void UpgradeJob(int jobID, int joblevel)
    {
        JOB_DATA db = JobDB.GET_JOB_DBDATA(jobID);

        // Cost = upgrade_cost_value + (joblevel − 1) × upgrade_cost_value_per_level. For example,
        // a base of 100, a per-level cost of 20 and joblevel 3 give 100 + 2 × 20 = 140. Level 1
        // costs just the base.
        Service.ACCOUNT.UpgradeJob(jobID, joblevel, db.upgrade_cost_type, db.upgrade_cost_value + ((ulong)(joblevel - 1) * db.upgrade_cost_value_per_level));

        SetUserWorkInfo();
        UpdateJobShopInfo();
    }

    public void UpgradePTJob(int ptjobID, int ptjoblevel)
    {
        PART_TIME_JOB_DATA db = PartTimeJobDB.GET_PTJOB_DBDATA(ptjobID);

        // Uses the same cost formula as UpgradeJob, with the part-time job's base and per-level
        // values.
        Service.ACCOUNT.UpgradePTJob(ptjobID, ptjoblevel, db.upgrade_cost_type, db.upgrade_cost_value + ((ulong)(ptjoblevel - 1) * db.upgrade_cost_value_per_level));

        SetUserWorkInfo();
        UpdatePTJobShopInfo();
    }

    public void BuyFurniture(int furnitureID)
    {
        FURNITURE_DATA db = FurnitureDB.GET_FURNITURE_DBDATA(furnitureID);

        // The purchase goes through the account, then the room is updated with the new furniture
        // id and the house items are refreshed.
        Service.ACCOUNT.BuyFurniture(furnitureID, db.buy_cost_type, db.buy_cost_value);
        
        UpdateUserRoom(furnitureID, 0);
        UpdateHouseShopInfo();
    }

    /// <summary>
    /// Diamond-priced cats go through a server cash request. A second request while one is pending
    /// is silently ignored. Any other cost type is charged through the account right away, and the
    /// room, pet shop and result popup update in the same call.
    /// </summary>
    public void BuyCat(int catID)
    {
        CAT_DATA db = CatDB.GET_CAT_DBDATA(catID);

        if (db.buy_cost_type == ECostType.DIA)
        {
            if (_requestHandle == InvalidDefine.InvalidHTTPRequestHandle())
            {
                StartCoroutine(BuyCatCorutine(catID, db.buy_cost_value));
            }
        }
        else
        {
            Service.ACCOUNT.BuyCat(catID, db.buy_cost_type, db.buy_cost_value);
            UpdateUserRoom(0, catID);
            UpdatePetShopInfo();

            PopupBuyCatResult popup = (PopupBuyCatResult)PopupManager.Instance.ShowPopUp(PopupType.BuyCatResultPopup);
            popup.SetPopUp(catID);           
        }
    }

    /// <summary>
    /// Shows a waiting indicator, requests the diamond spend, and polls PopResult once per frame
    /// until it returns a result. The cat is granted and the result popup shown only on success. On
    /// failure nothing else happens, and the indicator is closed in both cases.
    /// </summary>
    private IEnumerator BuyCatCorutine(int catID, ulong amount)
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

        _requestHandle = Service.ACCOUNT.UseCash(amount);
        IService.HttpResult result = null;

        while (result == null)
        {
            result = Service.ACCOUNT.PopResult(_requestHandle);
            yield return null;
        }

        // Clearing the handle before acting on the result lets the next diamond purchase start.
        _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

        if(result.IsSuccess() == true)
        {
            CAT_DATA db = CatDB.GET_CAT_DBDATA(catID);
            Service.ACCOUNT.BuyCat(catID, db.buy_cost_type, db.buy_cost_value);
            UpdateUserRoom(0, catID);
            UpdatePetShopInfo();

            PopupBuyCatResult result_popup = (PopupBuyCatResult)PopupManager.Instance.ShowPopUp(PopupType.BuyCatResultPopup);
            result_popup.SetPopUp(catID);
        }

        popup.ClosePopUp();
    }

    /// <summary>
    /// Costume changes only need the room redrawn, so both ids are passed as 0.
    /// </summary>
    public void BuyCatCostume()
    {
        UpdateUserRoom(0, 0);
    }

    public void EquipCatCostume()
    {
        UpdateUserRoom(0, 0);
    }

    public void Rebirth()
    {
        StartCoroutine(RebirthCorutine());
    }

    /// <summary>
    /// The new-mail badge and count appear only when the new-mail count is above zero. Otherwise
    /// the badge is hidden.
    /// </summary>
    public void SetMailCount()
    {
        if (Service.ACCOUNT.mailBoxInfo.newMailCount > 0)
        {
            _newMailObj.SetActive(true);
            _mailCountText.text = Service.ACCOUNT.mailBoxInfo.newMailCount.ToString();
        }
        else
        {
            _newMailObj.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the diamond price and gold amount for a rebirth from the game settings, using the
    /// Defines constants whenever a lookup leaves 0. It spends the diamonds through a server
    /// request and waits for the result under an indicator. On success it applies the rebirth and
    /// redraws every list and the user info. While this request is pending, _requestHandle is set,
    /// so a diamond cat purchase is refused.
    /// </summary>
    private IEnumerator RebirthCorutine()
    {
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.IndicatorPopup);

        int temp = 0;
        SystemManager.Instance.GameSetting.TryGetValue("rebirth_dia", out temp);

        if(temp == 0)
        {
            temp = Defines.REBIRTH_DIA;
        }

        ulong rebirthdia = (ulong)temp;

        // The same temp variable is reused. A 0 here again means the default is used, so a missing
        // gold setting never carries over the diamond value.
        SystemManager.Instance.GameSetting.TryGetValue("rebirth_gold", out temp);

        if (temp == 0)
        {
            temp = Defines.REBIRTH_GOLD;
        }

        ulong rebirthgold = (ulong)temp;

        _requestHandle = Service.ACCOUNT.GetCash(rebirthdia);
        IService.HttpResult result = null;

        while (result == null)
        {
            result = Service.ACCOUNT.PopResult(_requestHandle);
            yield return null;
        }

        _requestHandle = InvalidDefine.InvalidHTTPRequestHandle();

        if (result.IsSuccess() == true)
        {
            // The rebirth is applied only after the server confirms the diamond spend. The room,
            // all four shop lists, the user info and the config manager are then refreshed in that
            // order.
            Service.ACCOUNT.Rebirth(rebirthgold);

            PopupBase alert_popup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
            ((AlertPopup)alert_popup).SetPopUp(TextManager.Instance.GetUIString("desc_rebirth_result"));

            UpdateUserRoom(0, 0);
            UpdateJobShopInfo();
            UpdatePTJobShopInfo();
            UpdatePetShopInfo();
            UpdateHouseShopInfo();
            UpdateUserInfo();

            Singleton<GameConfigManager>.Instance.SetUserInfo();
        }

        popup.ClosePopUp();
    }

    /// <summary>
    /// Redraws the room and house shop after a mission changes them, with no specific item id.
    /// </summary>
    public void UpdateUserRoomForMission()
    {
        UpdateUserRoom(0, 0);
        UpdateHouseShopInfo();
    }

    /// <summary>
    /// This and the next few button handlers play the click sound and open a popup. The mail,
    /// my-cat and setting popups receive this manager.
    /// </summary>
    public void OnBtnCatBook()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        CatBookPopup popup = PopupManager.Instance.ShowPopUp(PopupType.CatBookPopup) as CatBookPopup;
        popup.SetPopUp();
    }

    public void OnBtnShop()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.ShopPopup);
        ((ShopPopup)popup).SetPopUp();
    }

    public void OnBtnMail()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.MailBoxPopup);
        ((MailBoxPopup)popup).SetPopUp(this);   
    }

    public void OnBtnMyCat()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.MyCatPopup);
        ((MyCatPopup)popup).SetPopUp(this);
    }

    /// <summary>
    /// Hands the slide-menu animation to the canvas animator. Nothing here changes
    /// _isSlideMenuClose.
    /// </summary>
    public void OnBtnSlideMenu()
    {
        _cavasAni.OnBtnSlideMenuClose();
    }

    public void OnBtnSetting()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.SettingPopup);
        ((SettingPopup)popup).SetPopUp(this);        
    }

    /// <summary>
    /// Rank and achievement open the GooglePlusManager leaderboard and achievement screens instead
    /// of a popup.
    /// </summary>
    public void OnBtnRank()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        GooglePlusManager.Instance.ShowLeaderboard();
    }

    public void OnBtnAchievement()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        GooglePlusManager.Instance.ShowAchievement();
    }

    /// <summary>
    /// Switches the work panel to the job list and records the press for the tutorial.
    /// OnBtnJobClose, or choosing the Work tab, brings back the main work view.
    /// </summary>
    public void OnBtnJob()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        TutoringManager.Instance.IsPressJobBtn = true;
        _workObj.SetActive(false);
        _jobObj.SetActive(true);
        _ptjobObj.SetActive(false);
    }

    public void OnBtnPTJob()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        TutoringManager.Instance.IsPressPTJobBtn = true;
        _workObj.SetActive(false);
        _jobObj.SetActive(false);
        _ptjobObj.SetActive(true);
    }

    public void OnBtnJobClose()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        _workObj.SetActive(true);
        _jobObj.SetActive(false);
        _ptjobObj.SetActive(false);
    }

    /// <summary>
    /// The confirmation alert is shown before AcceptProfit runs. Then the button animation is
    /// triggered and the room redrawn. The gold labels catch up on the next one-second tick.
    /// </summary>
    public void OnBtnAcceptProfit()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_ACCEPT_GOLD);

        PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
        ((AlertPopup)popup).SetPopUp(TextManager.Instance.GetUIString("desc_accept_profit"));

        Service.ACCOUNT.AcceptProfit();

        _btnAcceptAni.SetTrigger("Play");

        UpdateUserRoom(0, 0);
    }

    public void OnBtnHome()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);

        // When already at home only the click sound plays, and no account change or redraw
        // happens.
        if (Service.ACCOUNT.IsHome())
        {
            return;
        }

        Service.ACCOUNT.GotoHome();

        SetUserWorkInfo();
        UpdateJobShopInfo();
    }

    public void OnBtnCatCafe()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);

        // Reads cat-cafe database entry 3 and passes 0 as the cost value along with that entry's
        // cost type and success love, then starts the cat animation in the room. The button is
        // enabled only while the cooldown is zero.
        CATCAFE_DATA db = CatCafeDB.GET_CATCAFE_DBDATA(3);
        Service.ACCOUNT.GoToCatCafe(db.cost_type, 0, db.success_love);
        PlayCatInRoom();
    }

    public void OnBtnCatCafeCoolTime()
    {
        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        // Does nothing without an active cooldown. Otherwise it subscribes to the ad callback and
        // then shows a video ad.
        if(Service.ACCOUNT.userInfoDetail.catcafe_cooltime <= 0)
        {
            return;
        }

        AdManager.Instance.onVideoAdCallback += OnVideoADFineshed;
        AdManager.Instance.ShowVideoAD(EADType.VUNGLE);
    }

    /// <summary>
    /// Unsubscribes before handling, so each ad triggers this handler only once. A finished ad
    /// resets the cat-cafe cooldown, and an unfinished one shows an alert instead.
    /// </summary>
    private void OnVideoADFineshed(bool finished)
    {
        AdManager.Instance.onVideoAdCallback -= OnVideoADFineshed;
        if(finished)
        {
            Service.ACCOUNT.InitCatCafeCoolTime();
        }
        else
        {
            PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
            ((AlertPopup)popup).SetPopUp(TextManager.Instance.GetUIString("text_unable_play_videoad"), false);
        }
    }


    /// <summary>
    /// Opens the same app-link popup as OnBtnAppLink, but without the click sound that most other
    /// buttons play.
    /// </summary>
    public void OnBtnTest()
    {
        AppLinkPopup popup = PopupManager.Instance.ShowPopUp(PopupType.AppLinkPopup) as AppLinkPopup;
        popup.SetPopUp();
    }

    public void OnBtnAppLink()
    {
        AppLinkPopup popup = PopupManager.Instance.ShowPopUp(PopupType.AppLinkPopup) as AppLinkPopup;
        popup.SetPopUp();
    }

    /// <summary>
    /// A toggle's handler also runs when it is switched off, so returning while isOn is false means
    /// the sound and menu switch happen once, for the toggle being turned on. The animator's
    /// OnBtnMenuClose is called only while the fold flag is true.
    /// </summary>
    public void OnToggleWork()
    {
        if (_workToggle.isOn == false)
        {
            return;
        }

        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        SetMenu(State.Work);

        if (GetMenuClose())
        {
            _cavasAni.OnBtnMenuClose();
        }
    }

    /// <summary>
    /// Same pattern as OnToggleWork, selecting the pet shop tab.
    /// </summary>
    public void OnTogglePetShop()
    {
        if (_petshopToggle.isOn == false)
        {
            return;
        }

        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        SetMenu(State.PetShop);

        if (GetMenuClose())
        {
            _cavasAni.OnBtnMenuClose();
        }
    }

    /// <summary>
    /// Same pattern as OnToggleWork, selecting the house tab.
    /// </summary>
    public void OnToggleHouse()
    {
        if (_houseToggle.isOn == false)
        {
            return;
        }

        SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
        SetMenu(State.House);

        if (GetMenuClose())
        {
            _cavasAni.OnBtnMenuClose();
        }
    }
}
