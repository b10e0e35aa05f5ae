/*
 * Builds and refreshes one row of a scrolling list that can show a furniture item, a job, a
 * part-time job or a cat. One of the four Set methods fills the row from the matching DB record
 * and the account state, and stores the row's kind in _type and its record id in _DBID. UpdateItem
 * later re-reads the account through a switch on _type and redraws only the parts that can change,
 * and OnBtnClick uses the same switch to pick the action. Jobs and part-time jobs go through the
 * same three tiers: passed, current (levelling or maxed) and not yet reached. All other work, such
 * as buying, upgrading and selecting, is handed to the stored GameManager or to popups.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollItem_Common : MonoBehaviour
{
  /// <summary>
  /// Manager passed in by whichever Set method ran last; the click handlers forward it to popups
  /// and to the upgrade and select calls.
  /// </summary>
  private GameManager _manager;

  /// <summary>
  /// Set by the Set method that ran; UpdateItem and OnBtnClick switch on it, so the row must be set
  /// up before either is called.
  /// </summary>
  private Type _type;
  /// <summary>
  /// Record id of the row, read by the DB lookups, the account ownership checks and the click
  /// handlers.
  /// </summary>
  private int _DBID;
  
  public Image _iconImage;
  public Text _nameText;
  public Text _levelText;
  public Text _profitText;
  /// <summary>
  /// Group shown while the row can still be bought or upgraded; each branch shows it or
  /// _completeObj, never both.
  /// </summary>
  public GameObject _normalObj;
  public Image _costTypeImage;
  public Text _costValueText;
  /// <summary>
  /// Group shown once the item is owned or the job is fully levelled.
  /// </summary>
  public GameObject _completeObj;
  public Text _completeText;
  /// <summary>
  /// Select control, shown only for unlocked job rows; OnBtnSelectJob handles it.
  /// </summary>
  public GameObject _selectObj;
  public Text _selectText;
  public Button _clickButton;
  /// <summary>
  /// Animator whose "Play" trigger fires only after an upgrade or select request has gone to the
  /// manager.
  /// </summary>
  public Animator _clickAni;
  
  /// <summary>
  /// Marker that replaces the select control on the account's current job when the player is away
  /// from home.
  /// </summary>
  public GameObject _currentJobObj;

  // Furniture용 세팅
  public void SetFurnitureItem(GameManager manager, Transform tr, int DBID)
  {
    // Sets up a furniture row: name, description, buy cost and an owned or not-owned state. Owned
    // furniture gets the complete group and a disabled button, so it cannot be bought twice from
    // this row.
    _completeText.text = TextManager.Instance.GetUIString("scrollitem_common_buycomplete");
    
    _manager = manager;
    // By default SetParent keeps the world transform and changes the local scale to do so;
    // resetting it to one makes the row take the parent's scale.
    this.transform.SetParent(tr);
    this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

    _DBID = DBID;
    _type = Type.Furniture;
    FURNITURE_DATA furtiture = FurnitureDB.GET_FURNITURE_DBDATA(_DBID);
    ImageSupport.GetFurnitureIcon(furtiture.icon, ref _iconImage);
    _nameText.text = furtiture.name;
    _levelText.text = furtiture.desc;
    // Furniture has no profit, so the profit label is hidden rather than left with stale text.
    _profitText.gameObject.SetActive(false);
    ImageSupport.GetCostIcon(furtiture.buy_cost_type, ref _costTypeImage);
    _costValueText.text = TextSupport.ToCommaString(furtiture.buy_cost_value);
    if (Service.ACCOUNT.IsHaveFurniture(_DBID))
    {
      _normalObj.SetActive(false);
      _completeObj.SetActive(true);
      _clickButton.interactable = false;
    }
    else
    {
      _normalObj.SetActive(true);
      _completeObj.SetActive(false);
      _clickButton.interactable = true;
    }
    // Furniture rows never use the job select or current-job markers, so both are turned off in
    // case the object was used before.
    _selectObj.SetActive(false);

    _currentJobObj.SetActive(false);
  }

  // Job 세팅
  public void SetJobItem(GameManager manager, Transform tr, int DBID)
  {
    // Sets up a job row. Job ids are compared numerically with the account's job field, so lower
    // ids count as passed, for example account job 5 makes rows 1 to 4 maxed, row 5 current, and
    // rows 6 and up not reached.
    _completeText.text = TextManager.Instance.GetUIString("scrollitem_common_complete");
    _selectText.text = TextManager.Instance.GetUIString("scrollitem_common_select");

    _manager = manager;
    this.transform.SetParent(tr);
    this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    
    // An invalid id turns the row into a blank placeholder: every child is hidden and the button
    // disabled.
    if (DBID != InvalidDefine.InvalidDBIndex())
    {
      _DBID = DBID;
      _type = Type.Job;
      JOB_DATA jobData = JobDB.GET_JOB_DBDATA(_DBID);
      ImageSupport.GetJobIcon(jobData.icon, ref _iconImage);
      _nameText.text = jobData.name;
      // Any job up to and including the account's job can be selected. At home the select control
      // is always offered; away from home the current job shows _currentJobObj instead.
      if (Service.ACCOUNT.userInfoDetail.job >= _DBID)
      {
        // 잠금 해제
        if (Service.ACCOUNT.IsHome())
        {
          // 집에 있을때는 누를 수 있게
          _selectObj.SetActive(true);
          _currentJobObj.SetActive(false);
        }
        else
        {
          // 시너지 보너스가 있어서 CurrentJobObj로 처리
          if (Service.ACCOUNT.IsCurrentJob(_DBID))
          {
            _selectObj.SetActive(false);
            _currentJobObj.SetActive(true);
          }
          else
          {
            _selectObj.SetActive(true);
            _currentJobObj.SetActive(false);
          }
        }
      }
      else
      {
        _selectObj.SetActive(false);
        _currentJobObj.SetActive(false);
      }
      
      // Passed job: shown at max level with its profit worked out by the same formula the current
      // tier uses at level 10.
      if (Service.ACCOUNT.userInfoDetail.job > _DBID)
      {
        // 완전 해제
        _normalObj.SetActive(false);
        _completeObj.SetActive(true);
        _clickButton.interactable = false;
        _levelText.text = TextManager.Instance.GetUIString("text_level_max");
        // Max profit is base plus nine steps; with profit_value 100 and profit_value_per_level 20
        // that is 100 + 9 × 20 = 280.
        ulong profitVal = jobData.profit_value + (9ul * jobData.profit_value_per_level);
        _profitText.text = string.Format(TextManager.Instance.GetUIString("text_profit"), TextSupport.ToCommaString(profitVal));
      }
      else
      {
        if (Service.ACCOUNT.userInfoDetail.job == _DBID)
        {
          // 레벨업
          if (Service.ACCOUNT.userInfoDetail.joblevel < Defines.MAX_JOB_LEVEL)
          {
            _normalObj.SetActive(true);
            _completeObj.SetActive(false);
            _clickButton.interactable = true;
            _levelText.text = string.Format(TextManager.Instance.GetUIString("text_level"), Service.ACCOUNT.userInfoDetail.joblevel);
            // Level 1 earns the base profit; at joblevel 3 with base 100 and step 20 the profit is
            // 100 + 2 × 20 = 140.
            ulong profitVal = jobData.profit_value + ((ulong)(Service.ACCOUNT.userInfoDetail.joblevel - 1) * jobData.profit_value_per_level);
            _profitText.text = string.Format(TextManager.Instance.GetUIString("text_profit"), TextSupport.ToCommaString(profitVal));
            ImageSupport.GetCostIcon(jobData.upgrade_cost_type, ref _costTypeImage);
            // The next-level cost grows with the current level; at joblevel 3 with base 500 and
            // step 50 the cost is 500 + 3 × 50 = 650.
            _costValueText.text = TextSupport.ToCommaString(jobData.upgrade_cost_value + ((ulong)Service.ACCOUNT.userInfoDetail.joblevel * jobData.upgrade_cost_value_per_level));
          }
          else
          {
            // 완전 해제
            _normalObj.SetActive(false);
            _completeObj.SetActive(true);
            _clickButton.interactable = false;
            _levelText.text = TextManager.Instance.GetUIString("text_level_max");
            ulong profitVal = jobData.profit_value + (9ul * jobData.profit_value_per_level);
            _profitText.text = string.Format(TextManager.Instance.GetUIString("text_profit"), TextSupport.ToCommaString(profitVal));
          }
        }
        else
        {
          // Job not reached yet: shown as level 0 with the base profit and the base upgrade cost,
          // and the button stays enabled.
          _normalObj.SetActive(true);
          _completeObj.SetActive(false);
          _clickButton.interactable = true;
          _levelText.text = string.Format(TextManager.Instance.GetUIString("text_level"), 0);
          _profitText.text = string.Format(TextManager.Instance.GetUIString("text_profit"), TextSupport.ToCommaString(jobData.profit_value));
          ImageSupport.GetCostIcon(jobData.upgrade_cost_type, ref _costTypeImage);
          _costValueText.text = TextSupport.ToCommaString(jobData.upgrade_cost_value);
        }
      }
    }
    else
    {
      // Hides each child object one by one; _clickButton is only made non-interactable, since its
      // object is not among those hidden here.
      _iconImage.gameObject.SetActive(false);
      _nameText.gameObject.SetActive(false);
      _levelText.gameObject.SetActive(false);
      _profitText.gameObject.SetActive(false);
      _normalObj.gameObject.SetActive(false);
      _costTypeImage.gameObject.SetActive(false);
      _costValueText.gameObject.SetActive(false);
      _completeObj.gameObject.SetActive(false);
      _completeText.gameObject.SetActive(false);
      _selectObj.gameObject.SetActive(false);
      _selectText.gameObject.SetActive(false);
      _clickButton.interactable = false;

      _currentJobObj.gameObject.SetActive(false);
    }
  }

  // PTJob 세팅
  public void SetPTJobItem(GameManager manager, Transform tr, int DBID)
  {
    // Sets up a part-time job row with the same three tiers as SetJobItem, using the account's
    // ptjob and ptjoblevel fields and Defines.MAX_PTJOB_LEVEL. Part-time jobs have no select step.
    _completeText.text = TextManager.Instance.GetUIString("scrollitem_common_complete");

    _manager = manager;
    this.transform.SetParent(tr);
    this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

    if (DBID != InvalidDefine.InvalidDBIndex())
    {
      _DBID = DBID;
      _type = Type.PTJob;
      PART_TIME_JOB_DATA ptjobData = PartTimeJobDB.GET_PTJOB_DBDATA(_DBID);
      ImageSupport.GetPTJobIcon(ptjobData.icon, ref _iconImage);
      _nameText.text = ptjobData.name;
      // Part-time job ids below the account's ptjob count as passed and show the max-level profit,
      // base plus nine steps.
      if (Service.ACCOUNT.userInfoDetail.ptjob > _DBID)
      {
        // 완전 해제
        _normalObj.SetActive(false);
        _completeObj.SetActive(true);
        _clickButton.interactable = false;
        _levelText.text = TextManager.Instance.GetUIString("text_level_max");
        ulong profitVal = ptjobData.profit_value + (9ul * ptjobData.profit_value_per_level);
        _profitText.text = string.Format(TextManager.Instance.GetUIString("text_profit"), TextSupport.ToCommaString(profitVal));
      }
      else
      {
        if (Service.ACCOUNT.userInfoDetail.ptjob == _DBID)
        {
          // 레벨업
          if (Service.ACCOUNT.userInfoDetail.ptjoblevel < Defines.MAX_PTJOB_LEVEL)
          {
            _normalObj.SetActive(true);
            _completeObj.SetActive(false);
            _clickButton.interactable = true;
            _levelText.text = string.Format(TextManager.Instance.GetUIString("text_level"), Service.ACCOUNT.userInfoDetail.ptjoblevel);
            // Profit at ptjoblevel L is base + (L − 1) × step, and the cost shown below is upgrade
            // base + L × upgrade step.
            ulong profitVal = ptjobData.profit_value + ((ulong)(Service.ACCOUNT.userInfoDetail.ptjoblevel - 1) * ptjobData.profit_value_per_level);
            _profitText.text = string.Format(TextManager.Instance.GetUIString("text_profit"), TextSupport.ToCommaString(profitVal));
            ImageSupport.GetCostIcon(ptjobData.upgrade_cost_type, ref _costTypeImage);
            _costValueText.text = TextSupport.ToCommaString(ptjobData.upgrade_cost_value + ((ulong)Service.ACCOUNT.userInfoDetail.ptjoblevel * ptjobData.upgrade_cost_value_per_level));
          }
          else
          {
            // 완전 해제
            _normalObj.SetActive(false);
            _completeObj.SetActive(true);
            _clickButton.interactable = false;
            _levelText.text = TextManager.Instance.GetUIString("text_level_max");
            ulong profitVal = ptjobData.profit_value + (9ul * ptjobData.profit_value_per_level);
            _profitText.text = string.Format(TextManager.Instance.GetUIString("text_profit"), TextSupport.ToCommaString(profitVal));
          }
        }
        else
        {
          _normalObj.SetActive(true);
          _completeObj.SetActive(false);
          _clickButton.interactable = true;
          _levelText.text = string.Format(TextManager.Instance.GetUIString("text_level"), 0);
          _profitText.text = string.Format(TextManager.Instance.GetUIString("text_profit"), TextSupport.ToCommaString(ptjobData.profit_value));
          ImageSupport.GetCostIcon(ptjobData.upgrade_cost_type, ref _costTypeImage);
          _costValueText.text = TextSupport.ToCommaString(ptjobData.upgrade_cost_value);
        }
      }

      // Select and current-job markers are turned off only on the valid-id path; the placeholder
      // branch hides them anyway.
      _selectObj.SetActive(false);

      _currentJobObj.SetActive(false);
    }
    else
    {
      _iconImage.gameObject.SetActive(false);
      _nameText.gameObject.SetActive(false);
      _levelText.gameObject.SetActive(false);
      _profitText.gameObject.SetActive(false);
      _normalObj.gameObject.SetActive(false);
      _costTypeImage.gameObject.SetActive(false);
      _costValueText.gameObject.SetActive(false);
      _completeObj.gameObject.SetActive(false);
      _completeText.gameObject.SetActive(false);
      _selectObj.gameObject.SetActive(false);
      _selectText.gameObject.SetActive(false);
      _clickButton.interactable = false;

      _currentJobObj.gameObject.SetActive(false);
    }
  }

  // Cat용 세팅
  public void SetCatItem(GameManager manager, Transform tr, int DBID)
  {
    // Sets up a cat row from its DB record, with the cat's nickname in the level label and the buy
    // cost in the cost group.
    _completeText.text = TextManager.Instance.GetUIString("scrollitem_petshop_complete");
    
    this.transform.SetParent(tr);
    this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    
    _manager = manager;

    _DBID = DBID;
    _type = Type.Cat;
    CAT_DATA cat = CatDB.GET_CAT_DBDATA(_DBID);
    // Passes variant 1 of the cat icon as the second argument.
    ImageSupport.GetCatIcon(cat.icon, 1, ref _iconImage);
    _nameText.text = cat.name;
    _levelText.text = cat.nickname;
    _profitText.gameObject.SetActive(false);
    // The button stays enabled whether or not the cat is owned, because OnBtnClick opens a
    // different popup for each case.
    if (Service.ACCOUNT.IsHaveCat(_DBID))
    {
      _completeObj.SetActive(true);
      _normalObj.SetActive(false);
      _clickButton.interactable = true;
    }
    else
    {
      _completeObj.SetActive(false);
      _normalObj.SetActive(true);
      _clickButton.interactable = true;
    }
    ImageSupport.GetCostIcon(cat.buy_cost_type, ref _costTypeImage);
    _costValueText.text = TextSupport.ToCommaString(cat.buy_cost_value);
    _selectObj.SetActive(false);

    _currentJobObj.SetActive(false);
  }

  /// <summary>
  /// Redraws the row from the current account state using the stored _type and _DBID, for example
  /// after a purchase or an upgrade.
  /// </summary>
  public void UpdateItem()
  {
    // Rows set up as placeholders are skipped because no record exists to read.
    if (_DBID == InvalidDefine.InvalidDBIndex())
      return;

    switch(_type)
    {
    // Furniture only changes its ownership state; the icon, name and cost set by SetFurnitureItem
    // are left as they are.
    case Type.Furniture:
      if (Service.ACCOUNT.IsHaveFurniture(_DBID))
      {
        _normalObj.SetActive(false);
        _completeObj.SetActive(true);
        _clickButton.interactable = false;
      }
      else
      {
        _normalObj.SetActive(true);
        _completeObj.SetActive(false);
        _clickButton.interactable = true;
      }
      break;
      
    // Reloads the job record and re-runs the same select and level-tier logic as SetJobItem, so
    // any change to the rules has to be made in both places.
    case Type.Job:
      {
        JOB_DATA jobData = JobDB.GET_JOB_DBDATA(_DBID);
        ImageSupport.GetJobIcon(jobData.icon, ref _iconImage);
        _nameText.text = jobData.name;
        if (Service.ACCOUNT.userInfoDetail.job >= _DBID)
        {
          // 잠금 해제
          if (Service.ACCOUNT.IsHome())
          {
            // 집에 있을때는 누를 수 있게
            _selectObj.SetActive(true);
            _currentJobObj.SetActive(false);
          }
          else
          {
            // 시너지 보너스가 있어서 CurrentJobObj로 처리
            if (Service.ACCOUNT.IsCurrentJob(_DBID))
            {
              _selectObj.SetActive(false);
              _currentJobObj.SetActive(true);
            }
            else
            {
              _selectObj.SetActive(true);
              _currentJobObj.SetActive(false);
            }
          }
        }
        else
        {
          _selectObj.SetActive(false);
          _currentJobObj.SetActive(false);
        }
        
        if (Service.ACCOUNT.userInfoDetail.job > _DBID)
        {
          // 완전 해제
          _normalObj.SetActive(false);
          _completeObj.SetActive(true);
          _clickButton.interactable = false;
          _levelText.text = TextManager.Instance.GetUIString("text_level_max");
          ulong profitVal = jobData.profit_value + (9ul * jobData.profit_value_per_level);
          _profitText.text = string.Format(TextManager.Instance.GetUIString("text_profit"), TextSupport.ToCommaString(profitVal));
        }
        else
        {
          if (Service.ACCOUNT.userInfoDetail.job == _DBID)
          {
            // 레벨업
            if (Service.ACCOUNT.userInfoDetail.joblevel < Defines.MAX_JOB_LEVEL)
            {
              _normalObj.SetActive(true);
              _completeObj.SetActive(false);
              _clickButton.interactable = true;
              _levelText.text = string.Format(TextManager.Instance.GetUIString("text_level"), Service.ACCOUNT.userInfoDetail.joblevel);
              ulong profitVal = jobData.profit_value + ((ulong)(Service.ACCOUNT.userInfoDetail.joblevel - 1) * jobData.profit_value_per_level);
              _profitText.text = string.Format(TextManager.Instance.GetUIString("text_profit"), TextSupport.ToCommaString(profitVal));
              ImageSupport.GetCostIcon(jobData.upgrade_cost_type, ref _costTypeImage);
              _costValueText.text = TextSupport.ToCommaString(jobData.upgrade_cost_value + ((ulong)Service.ACCOUNT.userInfoDetail.joblevel * jobData.upgrade_cost_value_per_level));
            }
            else
            {
              // 완전 해제
              _normalObj.SetActive(false);
              _completeObj.SetActive(true);
              _clickButton.interactable = false;
              _levelText.text = TextManager.Instance.GetUIString("text_level_max");
              ulong profitVal = jobData.profit_value + (9ul * jobData.profit_value_per_level);
              _profitText.text = string.Format(TextManager.Instance.GetUIString("text_profit"), TextSupport.ToCommaString(profitVal));
            }
          }
          else
          {
            _normalObj.SetActive(true);
            _completeObj.SetActive(false);
            _clickButton.interactable = true;
            _levelText.text = string.Format(TextManager.Instance.GetUIString("text_level"), 0);
            _profitText.text = string.Format(TextManager.Instance.GetUIString("text_profit"), TextSupport.ToCommaString(jobData.profit_value));
            ImageSupport.GetCostIcon(jobData.upgrade_cost_type, ref _costTypeImage);
            _costValueText.text = TextSupport.ToCommaString(jobData.upgrade_cost_value);
          }
        }

        break;
      }

    // Same tiers as SetPTJobItem, reloaded from the part-time job record and the account's ptjob
    // fields.
    case Type.PTJob:
      {
        PART_TIME_JOB_DATA ptjobData = PartTimeJobDB.GET_PTJOB_DBDATA(_DBID);
        ImageSupport.GetPTJobIcon(ptjobData.icon, ref _iconImage);
        _nameText.text = ptjobData.name;
        if (Service.ACCOUNT.userInfoDetail.ptjob > _DBID)
        {
          // 완전 해제
          _normalObj.SetActive(false);
          _completeObj.SetActive(true);
          _clickButton.interactable = false;
          _levelText.text = TextManager.Instance.GetUIString("text_level_max");
          ulong profitVal = ptjobData.profit_value + (9ul * ptjobData.profit_value_per_level);
          _profitText.text = string.Format(TextManager.Instance.GetUIString("text_profit"), TextSupport.ToCommaString(profitVal));
        }
        else
        {
          if (Service.ACCOUNT.userInfoDetail.ptjob == _DBID)
          {
            // 레벨업
            if (Service.ACCOUNT.userInfoDetail.ptjoblevel < Defines.MAX_PTJOB_LEVEL)
            {
              _normalObj.SetActive(true);
              _completeObj.SetActive(false);
              _clickButton.interactable = true;
              _levelText.text = string.Format(TextManager.Instance.GetUIString("text_level"), Service.ACCOUNT.userInfoDetail.ptjoblevel);
              ulong profitVal = ptjobData.profit_value + ((ulong)(Service.ACCOUNT.userInfoDetail.ptjoblevel - 1) * ptjobData.profit_value_per_level);
              _profitText.text = string.Format(TextManager.Instance.GetUIString("text_profit"), TextSupport.ToCommaString(profitVal));
              ImageSupport.GetCostIcon(ptjobData.upgrade_cost_type, ref _costTypeImage);
              _costValueText.text = TextSupport.ToCommaString(ptjobData.upgrade_cost_value + ((ulong)Service.ACCOUNT.userInfoDetail.ptjoblevel * ptjobData.upgrade_cost_value_per_level));
            }
            else
            {
              // 완전 해제
              _normalObj.SetActive(false);
              _completeObj.SetActive(true);
              _clickButton.interactable = false;
              _levelText.text = TextManager.Instance.GetUIString("text_level_max");
              ulong profitVal = ptjobData.profit_value + (9ul * ptjobData.profit_value_per_level);
              _profitText.text = string.Format(TextManager.Instance.GetUIString("text_profit"), TextSupport.ToCommaString(profitVal));
            }
          }
          else
          {
            _normalObj.SetActive(true);
            _completeObj.SetActive(false);
            _clickButton.interactable = true;
            _levelText.text = string.Format(TextManager.Instance.GetUIString("text_level"), 0);
            _profitText.text = string.Format(TextManager.Instance.GetUIString("text_profit"), TextSupport.ToCommaString(ptjobData.profit_value));
            ImageSupport.GetCostIcon(ptjobData.upgrade_cost_type, ref _costTypeImage);
            _costValueText.text = TextSupport.ToCommaString(ptjobData.upgrade_cost_value);
          }
        }
        break;
      }

    // Cats only switch between the complete and normal groups; the button stays enabled in both
    // cases.
    case Type.Cat:
      if (Service.ACCOUNT.IsHaveCat(_DBID))
      {
        _completeObj.SetActive(true);
        _normalObj.SetActive(false);
        _clickButton.interactable = true;
      }
      else
      {
        _completeObj.SetActive(false);
        _normalObj.SetActive(true);
        _clickButton.interactable = true;
      }
      break;
    }
  }

  /// <summary>
  /// Routes a row click by _type: furniture opens a purchase popup, jobs and part-time jobs request
  /// an upgrade, and cats open an info popup or a buy popup.
  /// </summary>
  public void OnBtnClick()
  {
    if (_DBID == InvalidDefine.InvalidDBIndex())
      return;

    switch (_type)
    {
    case Type.Furniture:
      // The click sound plays before the restriction check, so it is heard even when the purchase
      // is refused.
      SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
      if (RestrictionSupport.IsAbleBuyFurniture(_DBID))
      {
        QuitPopup popup = PopupManager.Instance.ShowPopUp(PopupType.QuitPopup) as QuitPopup;
        // The first argument is false; the manager and record id are passed through for the popup
        // to act on.
        popup.SetPopUp(false, _manager, _DBID);
      }
      break;

    case Type.Job:
      SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_UPGRADE_JOB);
      bool bPassedLevelupCooltime = false;
      // The check also sets bPassedLevelupCooltime through the ref argument, and that flag picks
      // which level is requested below.
      if (RestrictionSupport.IsAbleUpgradeJob(_DBID, ref bPassedLevelupCooltime))
      {
        // With the flag set, the next level after the current one is requested, so joblevel 4 asks
        // for level 5; otherwise level 1 is requested.
        if (bPassedLevelupCooltime)
          _manager.UpgradeJob(_DBID, Service.ACCOUNT.userInfoDetail.joblevel + 1);
        else
          _manager.UpgradeJob(_DBID, 1);
        
        // Plays only when the upgrade request was made.
        _clickAni.SetTrigger("Play");
      }
      break;
        
    case Type.PTJob:
      SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_UPGRADE_JOB);
      bool bPassedPTLevelupCooltime = false;
      // Same flow as the job case, using the part-time restriction check and ptjoblevel.
      if (RestrictionSupport.IsAbleUpgradePTJob(_DBID, ref bPassedPTLevelupCooltime))
      {
        if (bPassedPTLevelupCooltime)
          _manager.UpgradePTJob(_DBID, Service.ACCOUNT.userInfoDetail.ptjoblevel + 1);
        else
          _manager.UpgradePTJob(_DBID, 1);

        _clickAni.SetTrigger("Play");
      }
      break;

    case Type.Cat:
      SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
      // Owned cats open CatPopup and unowned ones open BuyCatPopup, both given the manager and the
      // cat id.
      if (Service.ACCOUNT.IsHaveCat(_DBID))
      {
        CatPopup popup = PopupManager.Instance.ShowPopUp(PopupType.CatPopup) as CatPopup;
        popup.SetPopUp(_manager, _DBID);    
      }
      else
      {
        BuyCatPopup popup = PopupManager.Instance.ShowPopUp(PopupType.BuyCatPopup) as BuyCatPopup;
        popup.SetPopUp(_manager, _DBID);
      }
      break;
    }
  }

  /// <summary>
  /// Handles the select control of a job row: asks the manager to switch to this job, or shows an
  /// alert with the remaining wait time.
  /// </summary>
  public void OnBtnSelectJob()
  {
    if (_DBID == InvalidDefine.InvalidDBIndex())
      return;

    SoundManager.Instance.PlayEffect(SOUND_EFFECT_TYPE.SOUND_TYPE_BTN_CLICK);
    // The account decides whether a job switch is allowed now; when it is not, the alert shows the
    // time left on selectjob_cooltime.
    if (Service.ACCOUNT.IsAbleSelectJob())
    {
      _manager.SelectJob(_DBID);
      _clickAni.SetTrigger("Play");
    }
    else
    {
      // ShowPopUp returns a PopupBase, which is cast to AlertPopup to set the message.
      PopupBase popup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
      ((AlertPopup)popup).SetPopUp(string.Format(TextManager.Instance.GetUIString("text_unable_selectjob_cooltime"), TextSupport.RemainTimeWithDate(Service.ACCOUNT.userInfoDetail.selectjob_cooltime)), false);
    }
  }

  // Getter
  public int GetDBID
  {
    // Read-only access to the row's record id as last set by a Set method.
    get { return _DBID; }
  }

  /// <summary>
  /// Kinds of record a row can show; set by the Set methods and used by UpdateItem and OnBtnClick
  /// to choose their branch.
  /// </summary>
  private enum Type
  {
    Furniture,
    Job,
    PTJob,
    Cat
  }
}
