/*
 * Holds the signed-in player's account state in memory and keeps it in step with a game server and
 * with local save storage. Request methods send a message through MessageManager and return the
 * handle from Start. The server's reply comes back through OnHTTPNotified, which screens out
 * transport and result-code errors and then dispatches by protocol to a Parse method; that method
 * updates state and calls Complete with the same handle. Game actions such as buying cats,
 * furniture and jobs, and the per-tick UpdateInfo, change the shared UserInfoDetail directly and
 * then write the changed section to GameConfigManager.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Receives network notifications through the IService overrides and gets MessageManager
/// notifications only between Initialize and Destroy.
/// </summary>
public class Account : IService, MessageManager.IMessageObserver
{
	#region Fields

	/// <summary>
	/// Version string sent by CheckVersion; the server's result code for that request alone decides
	/// success or failure.
	/// </summary>
	public const string CURRENT_VERSION = "1";

	/// <summary>
	/// Fraction of a second carried between Update calls while logged in.
	/// </summary>
	private float _updatingTime = 0.0f;
    
	/// <summary>
	/// ClearAccountData resets these objects by calling Clear on each one rather than creating new
	/// ones.
	/// </summary>
	private ServiceData.SessionInfo _sessionInfo = new ServiceData.SessionInfo();
	/// <summary>
	/// Handed by ref to GameConfigManager.GetUserInfo in ParseUserInfo, after the server fields
	/// have been written into it.
	/// </summary>
	private ServiceData.UserInfoDetail _userInfoDetail = new ServiceData.UserInfoDetail();
    private ServiceData.MailBoxInfo _mailBoxInfo = new ServiceData.MailBoxInfo();
	private ServiceData.HideFurnitureInfo _hideFurnitureInfo = new ServiceData.HideFurnitureInfo();

	#endregion Fields

	#region Properties

	public ServiceData.UserInfoDetail userInfoDetail
	{
		get
		{
			return _userInfoDetail;
		}
	}

	public ServiceData.SessionInfo sessionInfo
	{
		get
		{
			return _sessionInfo;
		}
	}
    public ServiceData.MailBoxInfo mailBoxInfo
    {
        get
        {
            return _mailBoxInfo;
        }
    }
	public ServiceData.HideFurnitureInfo hidefurnitureinfo
	{
		get
		{
			return _hideFurnitureInfo;
		}
	}

	#endregion Properties

	#region Public Methods


	public void Initialize()
	{
        // Registration lets MessageManager deliver notifications to this object; Destroy must undo
        // it.
        MonoSingleton<MessageManager>.Instance.RegisterObserver(this);

	}

	public void Destroy()
	{
        MonoSingleton<MessageManager>.Instance.UnregisterObserver(this);
	}

	public override void Update(float dt)
	{
	
		// Nothing accumulates until a login or auto-login reply has set the login flag.
		if(_userInfoDetail.user.login == false)
		{
			return;
		}
        _updatingTime += dt;
        // Whole seconds are split off and subtracted; e.g. 1.25 accumulated plus dt 0.5 gives
        // 1.75, intervalSec 1, leaving 0.75 to carry into the next call.
        int intervalSec = (int)_updatingTime;
        _updatingTime = _updatingTime - intervalSec;
	}

    public override IService.EResultDetail GetNetworkResultDetail(int code)
    {
        // Server result codes are cast straight to the enum, so a code must match an EResultDetail
        // value; the Parse methods treat None as success and anything else as failure.
        return (IService.EResultDetail)code;
    }



	#endregion Public Methods

	#region IService implements

	protected override void OnHTTPNotified(Network.HTTPResponseData httpResponseData)
	{
		// Every failure path completes the request only if its handle is still being waited on, so
		// a reply for a handle nobody waits on changes nothing there.
		bool isWaitHandle = this.IsWaitingRequestHandle(httpResponseData.requestData.handle);

		if (httpResponseData.networkNoti == Network.ENetworkNoti.HTTPError)
		{
			if (isWaitHandle)
			{
				this.Complete(IService.EResult.Fail, httpResponseData.requestData.handle, IService.EResultDetail.HTTPError);
			}
		}
		else if (httpResponseData.networkNoti == Network.ENetworkNoti.HTTPTimeOut)
		{
			if (isWaitHandle)
			{
				this.Complete(IService.EResult.Fail, httpResponseData.requestData.handle, IService.EResultDetail.HTTPTimeOut);
			}
		}
		else if (httpResponseData.networkNoti == Network.ENetworkNoti.HTTPData)
		{

			// Maintenance-check replies are handled before JSON parsing, so their body is never
			// read.
			if (httpResponseData.requestData.protocol == HTTPProtocol.EHTTPProtocol.ServerMaintenanceCheck)
			{
				ParseServerMaintenanceCheck(httpResponseData.requestData.handle);
				return;
			}

			// A body that deserializes to null is reported as InvalidResult and the dispatch below
			// is skipped.
			Dictionary<string, object> jsonDic = JsonReader.Deserialize<Dictionary<string, object>>(httpResponseData.result);
			if (jsonDic == null)
			{
				if (isWaitHandle)
				{
					this.Complete(IService.EResult.Fail, httpResponseData.requestData.handle, IService.EResultDetail.InvalidResult);
				}
				return;
			}

			// Codes flagged as errors end here with detail Error; only the remaining codes reach
			// the Parse methods, which map them again through GetNetworkResultDetail.
			int resultCode = this.GetNetworkResultCode(jsonDic);
			if (this.IsErrorNetworkResultCode(resultCode))
			{
				if (isWaitHandle)
				{
					this.Complete(IService.EResult.Fail, httpResponseData.requestData.handle, IService.EResultDetail.Error);
				}
				return;
			}

			switch (httpResponseData.requestData.protocol)
			{ 

				
				case HTTPProtocol.EHTTPProtocol.Version:
                    this.ParseVersionResult(resultCode, httpResponseData.requestData.handle, jsonDic, httpResponseData.requestData.param);
					break;
				case HTTPProtocol.EHTTPProtocol.Join:
                    this.ParseJoinResult(resultCode, httpResponseData.requestData.handle, jsonDic, httpResponseData.requestData.param);
					break;
				case HTTPProtocol.EHTTPProtocol.Login:
                    this.ParseLoginResult(resultCode, httpResponseData.requestData.handle, jsonDic, httpResponseData.requestData.param);
					break;
				case HTTPProtocol.EHTTPProtocol.LoginAuto:
					// The login flag is raised as soon as an auto-login reply passes the checks
					// above, before its body is parsed; Update and Logout both key off this flag.
					_userInfoDetail.user.login = true;
					this.ParseAutoLoginResult(resultCode, httpResponseData.requestData.handle, jsonDic, httpResponseData.requestData.param);
					break;
				case HTTPProtocol.EHTTPProtocol.UseCash:
                    this.ParseUseCashResult(resultCode, httpResponseData.requestData.handle, jsonDic, httpResponseData.requestData.param);
					break;
				case HTTPProtocol.EHTTPProtocol.GetCash:
                    this.ParseGetCashResult(resultCode, httpResponseData.requestData.handle, jsonDic, httpResponseData.requestData.param);
					break;
				case HTTPProtocol.EHTTPProtocol.SettingPush:
                    this.ParseSettingPushResult(resultCode, httpResponseData.requestData.handle, jsonDic, httpResponseData.requestData.param);
					break;
				case HTTPProtocol.EHTTPProtocol.MailInfo:
                    this.ParseMailInfoResult(resultCode, httpResponseData.requestData.handle, jsonDic, httpResponseData.requestData.param);
					break;
				case HTTPProtocol.EHTTPProtocol.MailAccept:
					// Single and bulk mail acceptance share one parser; the last argument selects
					// whether one mail or the whole box is erased locally.
					this.ParseMailAcceptResult(resultCode, httpResponseData.requestData.handle, jsonDic, httpResponseData.requestData.param, false);
					break;
				case HTTPProtocol.EHTTPProtocol.MailAcceptAll:
					this.ParseMailAcceptResult(resultCode, httpResponseData.requestData.handle, jsonDic, httpResponseData.requestData.param, true);
					break;
				case HTTPProtocol.EHTTPProtocol.PurchaseItemAOS:
				{
					this.ParsePurchaseItemAOS(resultCode, httpResponseData.requestData.handle, jsonDic, httpResponseData.requestData.param);
					break;
				}
				case HTTPProtocol.EHTTPProtocol.PurchaseItemGMSign:
				{
					this.ParsePurchaseItemGMSign(resultCode, httpResponseData.requestData.handle, jsonDic, httpResponseData.requestData.param);
					break;
				}
				case HTTPProtocol.EHTTPProtocol.Coupon:
					this.ParseCoupon(resultCode, httpResponseData.requestData.handle, jsonDic, httpResponseData.requestData.param);
					break;
				case HTTPProtocol.EHTTPProtocol.TutorialClear:
					this.ParseTutorialClear(resultCode, httpResponseData.requestData.handle, jsonDic, httpResponseData.requestData.param);
					break;
				
				case HTTPProtocol.EHTTPProtocol.AppInstallReward:
					this.ParseAppInstallReward(resultCode, httpResponseData.requestData.handle, jsonDic, httpResponseData.requestData.param);
					break;
				case HTTPProtocol.EHTTPProtocol.AppLinkReward:
					this.ParseAppLinkReward(resultCode, httpResponseData.requestData.handle, jsonDic, httpResponseData.requestData.param);
					break;

				// Protocols without a case here are not completed by this method.
				default:
					break;
			}
		}
	}

	protected override void OnUDPNotified(Network.UDPResponseData udpResponseData)
	{
	}
    /// <summary>
    /// Clears the base service state first, then all account data, and restarts the sub-second
    /// accumulator.
    /// </summary>
    public override void Clear()
    {
        base.Clear();
        this.ClearAccountData();

        _updatingTime = 0.0f;
    }
	#endregion IService implements

	#region Private Methods
	
	/// <summary>
	/// Called at the start of Join, Login and AutoLogin, so no data from a previous account
	/// survives into the new session.
	/// </summary>
	private void ClearAccountData()
	{
        _userInfoDetail.Clear();
		_sessionInfo.Clear();
		_mailBoxInfo.Clear();
		_hideFurnitureInfo.Clear();
	}


	/// <summary>
	/// Keeps the session both in memory, where the request methods read it, and in
	/// GameConfigManager, where LoadSessionKey finds it at the next auto-login.
	/// </summary>
	private void SaveSessionInfo(string sessionKey, EPlatformType platformType)
	{
		_sessionInfo.sessionKey = sessionKey;
		_sessionInfo.platformType = platformType;
        
		Singleton<GameConfigManager>.Instance.SetSession(sessionKey, platformType);
	}

	private bool LoadSessionKey()
	{
		// Writes straight into the session fields through out parameters; returns false when
		// nothing is stored, which makes AutoLogin skip its request.
		if (Singleton<GameConfigManager>.Instance.GetSession(out _sessionInfo.sessionKey, out _sessionInfo.platformType))
		{
            Debug.Log("Account loaded auto login info : key(" + _sessionInfo.sessionKey + "), platform(" + _sessionInfo.platformType + ")");
			return true;
		}

		return false;
	}

	/// <summary>
	/// Advances every timed system by one step. Each cooldown below drops by exactly one per call,
	/// so cooldown values are counted in UpdateInfo calls.
	/// </summary>
	public void UpdateInfo()
	{
		this.UpdateProfit();
		this.UpdateFurniture();
		this.UpdateCat();
		this.UpdateCafe();
		this.UpdateBuff();
	}

	/// <summary>
	/// 수익 갱신
	/// </summary>
	private void UpdateProfit()
	{
		// Base profit is credited on every call, whatever the job or buff state.
		this.GetResource(ECostType.GOLD, DataCalculator.GetUserProfitGold());

        // With AUTO_GOLD buffs summing to 100 or more, stored job profit is collected on every
        // call, and this call's job profit is credited straight to gold instead of being stored.
        if (this.IsGetGoldAuto())
        {
            this.AcceptProfit();
			this.GetResource(ECostType.GOLD, DataCalculator.GetUserJobAcceptProfitGold());
        }
        else
        {
            // Otherwise job profit piles up in acceptgold only while the cooldown runs. E.g. with
            // cooldown 3 and job profit 10, acceptgold reaches 30 after three calls; nothing more
            // accrues until AcceptProfit or SelectJob restarts the cooldown.
            if (_userInfoDetail.acceptgold_cooltime > 0)
            {
                _userInfoDetail.acceptgold_cooltime--;
                _userInfoDetail.acceptgold += DataCalculator.GetUserJobAcceptProfitGold();
				Singleton<GameConfigManager>.Instance.SetUserAcceptGold();
            }
        }


        // Counts down until a new job may be selected; IsAbleSelectJob reports true once this
        // reaches 0.
        if (_userInfoDetail.selectjob_cooltime > 0)
        {
            _userInfoDetail.selectjob_cooltime--;

			Singleton<GameConfigManager>.Instance.SetUserCurrentJobInfo();
        }
	}

	private void UpdateFurniture()
	{
		// Each furniture entry advances its own timers, and the whole list is saved on every call.
		for (int i = 0; i < _userInfoDetail.furnitures.Count; i++)
		{
			_userInfoDetail.furnitures[i].Update();
		}

		Singleton<GameConfigManager>.Instance.SetUserFurnitureInfo();
	}

	private void UpdateCat()
	{
		for (int i = 0; i < _userInfoDetail.cats.Count; i++)
		{
			// Cats the player does not own are skipped entirely, so their timers stay where they
			// are.
			if(_userInfoDetail.cats[i].ishave == true)
			{
				// Love changes only when the love cooldown has run out; the cooldown then restarts
				// from the cat's configured value.
				if (_userInfoDetail.cats[i].love_cooltime > 0)
				{
					_userInfoDetail.cats[i].love_cooltime--;
				}
				else
				{
					_userInfoDetail.cats[i].love_cooltime = DataCalculator.GetCatLoveCoolTime(_userInfoDetail.cats[i].id);

					// A cat whose love is already 0 gets no passive change, and any result is
					// clamped to 0..100. E.g. love 95 ends at 100 if GetCatLove returns 10, and at
					// 85 if it returns -10.
					if (_userInfoDetail.cats[i].love > 0)
					{ 
						_userInfoDetail.cats[i].love = Mathf.Clamp(_userInfoDetail.cats[i].love + DataCalculator.GetCatLove(), 0, 100);
					}
				}

				if (_userInfoDetail.cats[i].dia_cooltime > 0)
				{ 
					_userInfoDetail.cats[i].dia_cooltime--;
				}

				if (_userInfoDetail.cats[i].play_cooltime > 0)
				{ 
					_userInfoDetail.cats[i].play_cooltime--;
				}

				if (_userInfoDetail.cats[i].touch_cooltime > 0)
				{
					_userInfoDetail.cats[i].touch_cooltime--;

					// When a touch cooldown expires, the touch count goes back to 0, so CatTouch
					// counts from scratch.
					if (_userInfoDetail.cats[i].touch_cooltime == 0)
					{
						this.ResetCatTouch(_userInfoDetail.cats[i].id);
					}
				} 
			}
		}

		Singleton<GameConfigManager>.Instance.SetUserCatInfo();	
	}

    private void UpdateCafe()
    {
        // The cafe cooldown is written back only while it is still running.
        if (_userInfoDetail.catcafe_cooltime > 0)
        {
            _userInfoDetail.catcafe_cooltime--;
            Singleton<GameConfigManager>.Instance.SetUserCatCafeInfo();
        }
    }

    private void UpdateBuff()
    {
        for (int i = 0; i < _userInfoDetail.buffInfo.Count; i++)
        {
            // A positive time counts down, and a buff that has reached 0 is removed on the
            // following call. Time -100 marks a buff that is kept indefinitely; any other value of
            // 0 or below is removed.
            if (_userInfoDetail.buffInfo[i].time > 0)
            {
                _userInfoDetail.buffInfo[i].time--;
            }
            else
            {
                if (_userInfoDetail.buffInfo[i].time == -100)
                {
                    continue;
                }
                // Removing at i shifts the next buff down into slot i, so i steps back to handle
                // that buff this tick too.
                _userInfoDetail.buffInfo.RemoveAt(i--);
            }
        }

        Singleton<GameConfigManager>.Instance.SetUserBuffInfo();
    }

	/// <summary>
	/// Balances are unsigned and are added without a cap. Types other than GOLD and DIA change
	/// nothing here, but they are still passed to SetUserResource.
	/// </summary>
	public void GetResource(ECostType type, ulong amount)
	{
        switch (type)
        {
            case ECostType.GOLD:    
                _userInfoDetail.gold += amount;
                // 업적
                AchievementManager.Instance.ProgressAchievement(EAchievementType.GAIN_GOLD_COUNT, amount);
                break;
            case ECostType.DIA:     
                _userInfoDetail.dia += amount;

                break;
            default:
                break;
        }

		Singleton<GameConfigManager>.Instance.SetUserResource(type);
	}


    /// <summary>
    /// There is no balance check here. Taking more than the balance wraps the ulong under C#'s
    /// default unchecked arithmetic, so callers must confirm the player can afford the cost first.
    /// </summary>
    public void UseResource(ECostType type, ulong amount)
    {
		switch (type)
		{
			case ECostType.GOLD:    
					_userInfoDetail.gold -= amount;
					break;
			case ECostType.DIA:     
					_userInfoDetail.dia -= amount;
					break;
			default:																			// 무료
					break;
		}

		
		Singleton<GameConfigManager>.Instance.SetUserResource(type);
    }

    /// <summary>
    /// Moves the stored job profit into gold, empties the store and restarts its cooldown, so
    /// UpdateProfit accrues from zero again.
    /// </summary>
    public void AcceptProfit()
    {
        this.GetResource(ECostType.GOLD, _userInfoDetail.acceptgold);

        _userInfoDetail.acceptgold = 0;
        _userInfoDetail.acceptgold_cooltime = Defines.START_USER_ACCEPTGOLD_COOLTIME;

        Singleton<GameConfigManager>.Instance.SetUserAcceptGold();
    }

	/// <summary>
	/// Leaving the job sets currentjob to 0 and clears the select cooldown, so a job can be picked
	/// again at once.
	/// </summary>
	public void GotoHome()
	{
        _userInfoDetail.ishome = true;
		_userInfoDetail.currentjob = 0;
        _userInfoDetail.selectjob_cooltime = 0;

        Singleton<GameConfigManager>.Instance.SetUserIsHome();
		Singleton<GameConfigManager>.Instance.SetUserCurrentJobInfo();
	}

	/// <summary>
	/// Choosing a job also restarts the profit cooldown, so profit for the new job starts accruing
	/// over the full period.
	/// </summary>
	public void SelectJob(int jobID)
	{        
        _userInfoDetail.ishome = false;
        _userInfoDetail.currentjob = jobID;
		_userInfoDetail.selectjob_cooltime = 0;
		_userInfoDetail.acceptgold_cooltime = Defines.START_USER_ACCEPTGOLD_COOLTIME;

        Singleton<GameConfigManager>.Instance.SetUserIsHome();
        Singleton<GameConfigManager>.Instance.SetUserCurrentJobInfo();
	}

    /// <summary>
    /// The job and level are saved before the cost is charged. The achievement receives the job ID
    /// as its progress value rather than a count.
    /// </summary>
    public void UpgradeJob(int jobID, int joblevel, ECostType type, ulong amount)
    {
		Debug.Log("UpgradeJob Job(" + jobID + "), Level(" + joblevel + "), Type(" + type + "), Amount(" + amount + ")");

		_userInfoDetail.job = jobID;
		_userInfoDetail.joblevel = joblevel;

        Singleton<GameConfigManager>.Instance.SetUserJobInfo();

        this.UseResource(type, amount);

        // 업적
        AchievementManager.Instance.ProgressAchievement(EAchievementType.BUY_JOB, (ulong)jobID);
    }

	/// <summary>
	/// Same steps as UpgradeJob, except that the achievement is reported before the cost is
	/// charged.
	/// </summary>
	public void UpgradePTJob(int ptjobID, int ptjoblevel, ECostType type, ulong amount)
	{
		Debug.Log("UpgradePTJob PTJob(" + ptjobID + "), Level(" + ptjoblevel + "), Type(" + type + "), Amount(" + amount + ")");

		_userInfoDetail.ptjob = ptjobID;
		_userInfoDetail.ptjoblevel = ptjoblevel;

        Singleton<GameConfigManager>.Instance.SetUserPTJobInfo();

        // 업적
		AchievementManager.Instance.ProgressAchievement(EAchievementType.UPGRADE_MAX_PTJOB, (ulong)ptjobID);

		this.UseResource(type, amount);
	}

    /// <summary>
    /// Restarts the cooldown of an owned piece of diamond furniture; GetFurnitureInfo returns null
    /// for furniture the player does not own, so the ID must be owned.
    /// </summary>
    public void GetFurnitureDia(int furnitureID)
    {
        Debug.Log("GetFurnitureDia Furniture(" + furnitureID + ")");

        GetFurnitureInfo(furnitureID).InitCoolTime();
        Singleton<GameConfigManager>.Instance.SetUserFurnitureInfo();
    }

	/// <summary>
	/// The new furniture's starting state depends on its function type: diamond furniture begins on
	/// cooldown, and buff furniture grants its buff at once through AddBuff.
	/// </summary>
	public void BuyFurniture(int furnitureID, ECostType type, ulong amount)
	{
		Debug.Log("BuyFurniture Furniture(" + furnitureID + "), Type(" + type + "), Amount(" + amount + ")");

		FURNITURE_DATA data = FurnitureDB.GET_FURNITURE_DBDATA(furnitureID);
		ServiceData.FurnitureInfo furnitureInfo = new ServiceData.FurnitureInfo(furnitureID, data.function_type);
		if(data.function_type == EFurnitureFunctionType.DIA)
		{
			furnitureInfo.InitCoolTime();
		}
		else if(data.function_type == EFurnitureFunctionType.BUFF)
		{
			AddBuff(data.function_id);
		}
		// The entry is added and saved before the cost is charged through UseResource.
		_userInfoDetail.furnitures.Add(furnitureInfo);

        Singleton<GameConfigManager>.Instance.SetUserFurnitureInfo();

        this.UseResource(type, amount);
	}

    public void GetCatDia(int catID)
    {
        Debug.Log("GetCatDia Cat(" + catID + ")");

		// Restarts the cat's diamond cooldown; the cat must be in the cat list, since a null
		// lookup is not checked.
		GetCatInfo(catID).InitDiaCoolTimeInfo();

        Singleton<GameConfigManager>.Instance.SetUserCatInfo();
    }

	public void BuyCat(int catID, ECostType type, ulong amount)
	{
		Debug.Log("BuyCat Cat(" + catID + "), Type(" + type + "), Amount(" + amount + ")");

		// Both paid branches do the same work. Any other cost type changes nothing, yet the
		// BUY_CAT achievement below is still reported.
		switch (type)
		{
			case ECostType.GOLD:    
				{	// 구매
					ServiceData.CatInfo catInfo = this.GetCatInfo(catID);
					catInfo.ishave = true;
					catInfo.love = Defines.START_USER_CAT_LOVE;
					catInfo.costume_index = Defines.START_USER_CAT_COSTUME;
                    CAT_COSTUME_DATA costumeData = CatCostumeDB.GET_CAT_COSTUME_DBDATA(catInfo.costumes[0].costumid);
                    // Good becomes the larger of the current value and the first costume's value,
                    // clamped to the defined range; e.g. current 2, costume 5 and a maximum of 4
                    // give 4.
                    catInfo.good = Mathf.Clamp(catInfo.good > costumeData.cat_good ? catInfo.good : costumeData.cat_good, Defines.MIN_CAT_GOOD, Defines.MAX_CAT_GOOD); ;

					Singleton<GameConfigManager>.Instance.SetUserCatInfo();

					this.UseResource(type, amount);
					break;
				}
			case ECostType.DIA:     
				{	// 구매
					ServiceData.CatInfo catInfo = this.GetCatInfo(catID);
					catInfo.ishave = true;
					catInfo.love = Defines.START_USER_CAT_LOVE;
					catInfo.costume_index = Defines.START_USER_CAT_COSTUME;
					CAT_COSTUME_DATA costumeData = CatCostumeDB.GET_CAT_COSTUME_DBDATA(catInfo.costumes[0].costumid);
					catInfo.good = Mathf.Clamp(catInfo.good > costumeData.cat_good ? catInfo.good : costumeData.cat_good, Defines.MIN_CAT_GOOD, Defines.MAX_CAT_GOOD); ;

					Singleton<GameConfigManager>.Instance.SetUserCatInfo();

					this.UseResource(type, amount);
					break;
				}
			default:
				break;
		}

        // 업적
        AchievementManager.Instance.ProgressAchievement(EAchievementType.BUY_CAT, (ulong)catID);
    }

    public void BuyCatCostume(int catID, int costumeID, ECostType type, ulong amount)
    {
		Debug.Log("BuyCatCostume Cat(" + catID + "), Costume(" + costumeID + "), Type(" + type + "), Amount(" + amount + ")");

		// As in BuyCat, other cost types skip the ownership change but still count toward
		// BUY_COSTUME_COUNT.
		switch (type)
		{
			case ECostType.GOLD:    
				{
					ServiceData.CatInfo catInfo = this.GetCatInfo(catID);
					ServiceData.CatCostumeInfo costemeInfo = this.GetCatCostumeInfo(catID, costumeID);
					// costemeInfo.index serves both as the equipped index and as a position in
					// catInfo.costumes, so each costume's index must match its slot in that list.
					catInfo.costume_index = costemeInfo.index;
					costemeInfo.ishave = true;
                    CAT_COSTUME_DATA costumeData = CatCostumeDB.GET_CAT_COSTUME_DBDATA(catInfo.costumes[catInfo.costume_index].costumid);
                    catInfo.good = Mathf.Clamp(catInfo.good > costumeData.cat_good ? catInfo.good : costumeData.cat_good, Defines.MIN_CAT_GOOD, Defines.MAX_CAT_GOOD); ;

                    Singleton<GameConfigManager>.Instance.SetUserCatInfo();
                    this.UseResource(type, amount);
					break;
				}
			case ECostType.DIA:     
				{
					ServiceData.CatInfo catInfo = this.GetCatInfo(catID);
					ServiceData.CatCostumeInfo costemeInfo = this.GetCatCostumeInfo(catID, costumeID);
					catInfo.costume_index = costemeInfo.index;
					costemeInfo.ishave = true;
					CAT_COSTUME_DATA costumeData = CatCostumeDB.GET_CAT_COSTUME_DBDATA(catInfo.costumes[catInfo.costume_index].costumid);
					catInfo.good = Mathf.Clamp(catInfo.good > costumeData.cat_good ? catInfo.good : costumeData.cat_good, Defines.MIN_CAT_GOOD, Defines.MAX_CAT_GOOD); ;

                    Singleton<GameConfigManager>.Instance.SetUserCatInfo();
                    this.UseResource(type, amount);
					break;
				}
			default:
				break;
		}

        // 업적
        AchievementManager.Instance.ProgressAchievement(EAchievementType.BUY_COSTUME_COUNT, 1);
    }
	
	public void BuyCatToy(int catID, int toyIndex, ECostType type, ulong amount)
	{
		Debug.Log("BuyCatToy Cat(" + catID + "), ToyIndex(" + toyIndex + "), Type(" + type + "), Amount(" + amount + ")");

		switch (type)
		{
			case ECostType.GOLD:    
				{
					ServiceData.CatInfo catInfo = this.GetCatInfo(catID);
					// toyIndex is a position in the cat's toy flags, as returned by GetToyIndex,
					// not a toy ID.
					catInfo.toy[toyIndex] = true;

					Singleton<GameConfigManager>.Instance.SetUserCatInfo();
					this.UseResource(type, amount);
					break;
				}
			case ECostType.DIA:     
				{
					ServiceData.CatInfo catInfo = this.GetCatInfo(catID);
					catInfo.toy[toyIndex] = true;

					Singleton<GameConfigManager>.Instance.SetUserCatInfo();
					this.UseResource(type, amount);
					break;
				}
			default:
				break;
		}
	}

	public void EquipCatCostume(int catID, int costumeID)
	{
		Debug.Log("EquipCatCostume Cat(" + catID + "), Costume(" + costumeID + ")");
    
		ServiceData.CatInfo catInfo = this.GetCatInfo(catID);
		ServiceData.CatCostumeInfo costemeInfo = this.GetCatCostumeInfo(catID, costumeID);
		catInfo.costume_index = costemeInfo.index;       
    
        Singleton<GameConfigManager>.Instance.SetUserCatInfo();
	}

    /// <summary>
    /// Resets love to the recovery value and starts a love cooldown of 600 UpdateInfo steps, during
    /// which UpdateCat applies no passive love change. With the default arguments nothing is
    /// charged.
    /// </summary>
    public void DepressionCat(int catID, ECostType type = ECostType.GOLD, ulong amount = 0)
    {
        Debug.Log("BuyCatToy Cat(" + catID + "), Type(" + type + "), Amount(" + amount + ")");

        ServiceData.CatInfo catInfo = this.GetCatInfo(catID);
        catInfo.love = Defines.RECOVERY_DEPRESSION_CAT_LOVE;
        catInfo.love_cooltime = 600;

        this.UseResource(type, amount);
    }

    public void PlayCat(int catID, int love)
    {
        Debug.Log("PlayCat Cat(" + catID + "),love(" + love + ")");

         ServiceData.CatInfo catInfo = this.GetCatInfo(catID);

        // Love is clamped to 0..100, and the play cooldown restarts at 600 steps; IsAblePlayCat
        // checks that cooldown.
        catInfo.love = Mathf.Clamp(catInfo.love + love, 0, 100);
        catInfo.play++;
        catInfo.play_cooltime = 600;

        Singleton<GameConfigManager>.Instance.SetUserCatInfo();

        // 업적
        AchievementManager.Instance.ProgressAchievement(EAchievementType.PLAYCAT_COUNT, 1);
    }

    /// <summary>
    /// Lets the cat be played with again at once; nothing is saved here.
    /// </summary>
    public void InitPlayCatCoolTime(int catID)
    {
        Debug.Log("InitPlayCatCoolTime Cat(" + catID + ")");

        ServiceData.CatInfo catInfo = this.GetCatInfo(catID);

        catInfo.play_cooltime = 0;
    }

    public void InitCatCafeCoolTime()
    {
        // Cuts the remaining cafe cooldown by CATCAFE_COOLTIME_REDUCE, clamped to 0..86400, so a
        // cut larger than what remains ends the cooldown.
        _userInfoDetail.catcafe_cooltime = Mathf.Clamp(_userInfoDetail.catcafe_cooltime - Defines.CATCAFE_COOLTIME_REDUCE, 0, 86400);
        Singleton<GameConfigManager>.Instance.SetUserCatCafeInfo();
    }

    /// <summary>
    /// Charges first, then gives every owned cat the same love and one play, and starts the full
    /// 86400-step cafe cooldown.
    /// </summary>
    public void GoToCatCafe(ECostType type, ulong amount, int love)
    {
        Debug.Log("GoToCatCafe Type(" + type + "), Amount(" + amount + "), Love(" + love + ")");

        this.UseResource(type, amount);

        foreach (ServiceData.CatInfo catInfo in _userInfoDetail.cats)
        {
            if (catInfo.ishave)
            {
                catInfo.love = Mathf.Clamp(catInfo.love + love, 0, 100);
                catInfo.play++;
            }
        }

        _userInfoDetail.catcafe_cooltime = 86400;
        _userInfoDetail.catallplaycount++;

        Singleton<GameConfigManager>.Instance.SetUserInfo();
        Singleton<GameConfigManager>.Instance.SetUserCatInfo();
        Singleton<GameConfigManager>.Instance.SetUserCatCafeInfo();
    }


    public void CatLoveByMission(int catID, int love, bool ispercent)
    {
        ServiceData.CatInfo catInfo = this.GetCatInfo(catID);
        if (catInfo.ishave)
        {
            Debug.Log("CatLoveByMission Cat(" + catID + "),love(" + love + "), percent(" + ispercent + ")");
            if (ispercent)
            {
                // Percent mode scales the cat's current love; e.g. love 40 with love 25 gives
                // 40*25*0.01 = 10, ending at 50. The cast truncates toward zero, and a cat at 0
                // love gains nothing in this mode.
                double getlove = (double)catInfo.love * (double)love * 0.01;
                Debug.Log("CatLoveByMission Percentlove(" + getlove + ")");
                catInfo.love = Mathf.Clamp(catInfo.love + (int)getlove, 0, 100); ;

            }
            else
            { 
                catInfo.love = Mathf.Clamp(catInfo.love + love, 0, 100);
            }

            Singleton<GameConfigManager>.Instance.SetUserCatInfo();
        }
    }

	public void CatLoveByHideFurniture(int catID, int love)
	{
		ServiceData.CatInfo catInfo = this.GetCatInfo(catID);
		if(catInfo.ishave)
		{
			Debug.Log("CatLoveByHideFurniture Cat(" + catID + "),love(" + love + "))");
			catInfo.love = Mathf.Clamp(catInfo.love + love, 0, 100); ;
			Singleton<GameConfigManager>.Instance.SetUserCatInfo();
		}
	}

    /// <summary>
    /// Missions can grant furniture in the same way as BuyFurniture, without the charge, or take it
    /// away.
    /// </summary>
    public void FurnitureByMission(int furnitureID, bool isget)
    {
		if(isget == true)
		{ 
			FURNITURE_DATA data = FurnitureDB.GET_FURNITURE_DBDATA(furnitureID);
			ServiceData.FurnitureInfo furnitureInfo = new ServiceData.FurnitureInfo(furnitureID, data.function_type);
			if (data.function_type == EFurnitureFunctionType.DIA)
			{
				furnitureInfo.InitCoolTime();
			}
            else if(data.function_type == EFurnitureFunctionType.BUFF)
            {
                this.AddBuff(data.function_id);
            }
			_userInfoDetail.furnitures.Add(furnitureInfo);
		}
		else
		{
			// Removes the first entry with this ID; if none is owned, the lookup returns null and
			// nothing is removed.
			_userInfoDetail.furnitures.Remove(GetFurnitureInfo(furnitureID));
		}

		Singleton<GameConfigManager>.Instance.SetUserFurnitureInfo();
    }

	public void CatGoodByMission(int catID)
	{
        ServiceData.CatInfo catInfo = this.GetCatInfo(catID);
        // Raises good by one step within the defined range; nothing is saved here.
        catInfo.good = Mathf.Clamp(catInfo.good + 1, Defines.MIN_CAT_GOOD, Defines.MAX_CAT_GOOD);
	}

    public void CatToyByMission(int catID, int cattoyID, bool isget)
    {
		// The toy flag changes only if the toy appears in the cat's toy table and the cat exists
		// and is owned; the cat info is saved either way.
		int index = GetToyIndex(catID, cattoyID);

		if (isget == true)
		{			
			if(index != -1 && GetCatInfo(catID) != null && GetCatInfo(catID).ishave == true)
				GetCatInfo(catID).toy[index] = true;
		}
		else
		{			
			if(index != -1 && GetCatInfo(catID) != null && GetCatInfo(catID).ishave == true)
				GetCatInfo(catID).toy[index] = false;
		}

        Singleton<GameConfigManager>.Instance.SetUserCatInfo();
    }

    public void CatCostumeByMission(int catID, int costumeID, bool isget)
    {
		if (isget == true)
		{
			// Granting reuses BuyCatCostume with GOLD and 0, so ownership and equipping happen at
			// no cost and BUY_COSTUME_COUNT still advances.
			this.BuyCatCostume(catID, costumeID, ECostType.GOLD, 0);
		}
		else
		{
			// On removal, the first costume still owned, in list order, becomes equipped; if none
			// is left, the equipped index stays unchanged.
			ServiceData.CatInfo catInfo = this.GetCatInfo(catID);
			ServiceData.CatCostumeInfo costemeInfo = this.GetCatCostumeInfo(catID, costumeID);
			costemeInfo.ishave = false;
			foreach (ServiceData.CatCostumeInfo ccinfo in catInfo.costumes)
			{
				if(ccinfo.ishave == true)
				{
					catInfo.costume_index = ccinfo.index;
                    break;
				}
			}
		}

        Singleton<GameConfigManager>.Instance.SetUserCatInfo();
    }

    public void BuffByMission(int buffID)
    {
        this.AddBuff(buffID);
    }

    public void ClearMission(int missionID, int reply)
    {
        Debug.Log("ClearMission MissionID(" + missionID + ") Reply(" + reply + ")"); 
		// reply is an index into the mission's reply flags. The mission must exist, since the
		// lookup's null is not checked.
		GetMissionInfoByID(missionID).isClear = true;
		GetMissionInfoByID(missionID).replys[reply] = true;

		Singleton<GameConfigManager>.Instance.SetUserMissionInfo();
    }

    public void ClearCatMission(int missionID, int reply)
    {
        Debug.Log("ClearCatMission MissionID(" + missionID + ") Reply(" + reply + ")");
        // Same steps as ClearMission, applied to the cat mission list and saved through its own
        // setter.
        GetCatMissionInfoByID(missionID).isClear = true;
        GetCatMissionInfoByID(missionID).replys[reply] = true;

        Singleton<GameConfigManager>.Instance.SetUserCatMissionInfo();
    }
    public void ClearDiary(int diaryID)
    {
        Debug.Log("ClearDiary DiaryID(" + diaryID + ") ");
        GetDiaryInfoByID(diaryID).isClear = true;
        Singleton<GameConfigManager>.Instance.SetUserDiaryInfo();
    }

    public void AddBuff(int buffID)
    {
        // Adding a buff the player already has extends it by the buff's full duration instead of
        // adding a second entry; e.g. 300 left plus a 600 duration gives 900.
        BUFF_DATA buffData = BuffDB.GET_BUFF_DBDATA(buffID);

        if (IsHaveBuff(buffID))
        {
            GetBuffInfo(buffID).time += buffData.time;
        }
        else
        {
            ServiceData.BuffInfo buff = new ServiceData.BuffInfo(buffData.index, buffData.type, buffData.value, buffData.time);
            _userInfoDetail.buffInfo.Add(buff);
        }

        // A new cooldown buff also shortens the cooldowns already running on owned cats and diamond
        // furniture: what is left is recalculated under the active buffs.
        if (buffData.type == EBuffType.DIA_COOLTIME)
        {
            for (int i = 0; i < _userInfoDetail.cats.Count; i++)
            {
                if (_userInfoDetail.cats[i].ishave)
                {
                    _userInfoDetail.cats[i].dia_cooltime = DataCalculator.GetCatDiaCoolTime(_userInfoDetail.cats[i].id, _userInfoDetail.cats[i].dia_cooltime);
                }
            }

            for (int i = 0; i < _userInfoDetail.furnitures.Count; i++)
            {
                if(_userInfoDetail.furnitures[i].function == EFurnitureFunctionType.DIA)
                {
                    _userInfoDetail.furnitures[i].cooltime = DataCalculator.GetFurnitureDiaCoolTime(_userInfoDetail.furnitures[i].cooltime);
                }
            }
        }

        Singleton<GameConfigManager>.Instance.SetUserBuffInfo();
    }

	public void ClearPrologue()
	{	
		_userInfoDetail.prologue = true;
		Singleton<GameConfigManager>.Instance.SetUserIsPrologue();
	}

	public void ClearTutorial()
	{	
		_userInfoDetail.tutorial = true;
		Singleton<GameConfigManager>.Instance.SetUserIsTutorial();
	}

	public void ClearTutoring(int tuturingID)
	{		
		// Tutoring IDs start at 1, so ID 1 sets slot 0.
		_userInfoDetail.tutoring[tuturingID-1] = true;
		Singleton<GameConfigManager>.Instance.SetUserTutoringInfo();
	}

    public void Rebirth(ulong gold)
    {
        // The gold is credited before UserInfoDetail.Rebirth runs, and then the whole user info is
        // saved.
        this.GetResource(ECostType.GOLD, gold);
        _userInfoDetail.Rebirth();
		Singleton<GameConfigManager>.Instance.SetUserInfo();
    }

	public void CatTouch(int catID)
	{
		// Every touch raises the count, but no anger roll is made while the cat is on touch
		// cooldown.
		GetCatInfo(catID).touch_count++;

		CAT_DATA data = CatDB.GET_CAT_DBDATA(catID);

		if (Service.ACCOUNT.GetCatInfo(catID).touch_cooltime == 0)
		{
			// Tiers are checked from the highest threshold down, and only the first tier whose
			// threshold is exceeded rolls. E.g. thresholds 5, 10, 20 and count 12 roll against
			// percent [1]. Random.Range(0, 100) yields 0..99, so a percent of 30 succeeds in 30 of
			// 100 outcomes.
			if (data.touch_angry_count[2] < GetCatInfo(catID).touch_count)
			{
				if (UnityEngine.Random.Range(0, 100) < data.touch_angry_percent[2])
				{
					// Anger starts the touch cooldown; when UpdateCat counts it down to 0,
					// ResetCatTouch zeroes the count.
					GetCatInfo(catID).touch_cooltime = data.touch_angry_cooltime;
				}
			}
			else if(data.touch_angry_count[1] < GetCatInfo(catID).touch_count)
			{
				if (UnityEngine.Random.Range(0, 100) < data.touch_angry_percent[1])
				{
					GetCatInfo(catID).touch_cooltime = data.touch_angry_cooltime;
				}
			}
			else if(data.touch_angry_count[0] < GetCatInfo(catID).touch_count)
			{
				if (UnityEngine.Random.Range(0, 100) < data.touch_angry_percent[0])
				{
					GetCatInfo(catID).touch_cooltime = data.touch_angry_cooltime;
				}
			}
			
		}

		Singleton<GameConfigManager>.Instance.SetUserCatInfo();
	}

	public void ResetCatTouch(int catID)
	{
		GetCatInfo(catID).touch_count = 0;
	}

	public void HideCat(int furnitureid, int catid)
	{
		// The hide-and-seek state lives in _hideFurnitureInfo; this class only forwards calls to
		// it and queries it.
		_hideFurnitureInfo.HideCat(furnitureid, catid);
	}

	public void HideCatTouch(int furnitureID)
	{
		_hideFurnitureInfo.AddTouchCount(furnitureID);
	}
	public void FindCat(int furnitureid)
	{
		_hideFurnitureInfo.FindCat(furnitureid);
	}

    #region Request

    public int ServerMaintenanceCheck()
	{
        // Each request method returns the handle from Start. The reply later reaches
        // OnHTTPNotified, and the matching Parse method completes that handle.
        return this.Start(MonoSingleton<MessageManager>.Instance.ServerMaintenanceCheck());
	}

    public int CheckVersion()
    {
        return this.Start(MonoSingleton<MessageManager>.Instance.Version(CURRENT_VERSION));
    }

    public int Join(EPlatformType platformType, string platformToken, string userID = "", string userPW = "")
    {
		// Clears old account data before sending; the session key arrives in the reply and
		// ParseJoinResult stores it.
		this.ClearAccountData();

        return this.Start(MonoSingleton<MessageManager>.Instance.Join((int)platformType, platformToken, userID, userPW));
    }

	public int Login(EPlatformType platformType, string platformToken, string userID = "", string userPW = "")
	{
		this.ClearAccountData();

		return this.Start(MonoSingleton<MessageManager>.Instance.Login((int)platformType, platformToken, userID, userPW));
	}

	private enum ELogin
	{
		Login       = 0,
		AutoLogin   = 1,
		None        = 2
	}

	public int AutoLogin(string pushToken, string language)
	{
		this.ClearAccountData();

		int loginType = (int)ELogin.AutoLogin;

		// Without a saved session no request is sent and an invalid handle is returned, so callers
		// must check the handle before waiting on it.
		if (this.LoadSessionKey() == false)
		{
			return InvalidDefine.InvalidHTTPRequestHandle();
		}

		return this.Start(MonoSingleton<MessageManager>.Instance.AutoLogin(_sessionInfo.sessionKey, pushToken, language, loginType));
	}

	public int Logout()
	{
		// No request is sent. The saved session is erased only if the player is logged in, the
		// login flag is dropped, and an invalid handle is always returned.
		if(_userInfoDetail.user.login == true)
		{
            Singleton<GameConfigManager>.Instance.ClearSession();
		}
		
        _userInfoDetail.user.login = false;

		return InvalidDefine.InvalidHTTPRequestHandle();
	}

	public int UseCash(ulong amount)
	{
		// These requests authenticate with the in-memory session key, so they need a prior
		// successful Join, Login or AutoLogin.
		return this.Start(MonoSingleton<MessageManager>.Instance.UseCash(_sessionInfo.sessionKey, amount));
	}
    
    public int GetCash(ulong amount)
    {
        return this.Start(MonoSingleton<MessageManager>.Instance.GetCash(_sessionInfo.sessionKey, amount));
    }

    public int SettingPush()
    {
        return this.Start(MonoSingleton<MessageManager>.Instance.SettingPush(_sessionInfo.sessionKey));
    }

	public int MailInfo()
	{
		return this.Start(MonoSingleton<MessageManager>.Instance.MailInfo(_sessionInfo.sessionKey));
	}

	public int RecieveMail(int mailID)
	{
		return this.Start(MonoSingleton<MessageManager>.Instance.RecieveMail(_sessionInfo.sessionKey, mailID));
	}

	public int RecieveAllMail()
	{
		return this.Start(MonoSingleton<MessageManager>.Instance.RecieveAllMail(_sessionInfo.sessionKey));
	}

	public int PurchaseItemGMSign(string singedData, string signiture)
	{
		// Purchase, coupon, tutorial and reward requests also send the user ID that ParseUserInfo
		// set during auto-login.
		return this.Start(MonoSingleton<MessageManager>.Instance.PurchaseItemGMSign(Service.ACCOUNT.userInfoDetail.user.uid, _sessionInfo.sessionKey, singedData, signiture));
	}

	public int PurchaseItemAOS(string receipt)
	{
		return this.Start(MonoSingleton<MessageManager>.Instance.PurchaseItemAOS(Service.ACCOUNT.userInfoDetail.user.uid, _sessionInfo.sessionKey, receipt));
	}

    public int Coupon(string coupon)
    {
        return this.Start(MonoSingleton<MessageManager>.Instance.Coupon(Service.ACCOUNT.userInfoDetail.user.uid, _sessionInfo.sessionKey, coupon));
    }

	public int TutorialClear()
	{
		return this.Start(MonoSingleton<MessageManager>.Instance.TutorialClear(Service.ACCOUNT.userInfoDetail.user.uid, _sessionInfo.sessionKey));
	}

	// 앱 설치 보상
	public int AppInstallReward(string gmaename)
	{
		return this.Start(MonoSingleton<MessageManager>.Instance.AppInstallReward(Service.ACCOUNT.userInfoDetail.user.uid, _sessionInfo.sessionKey, gmaename));
	}

	public int AppLinkReward(string gamename, string gameid)
	{
		return this.Start(MonoSingleton<MessageManager>.Instance.AppLinkReward(Service.ACCOUNT.userInfoDetail.user.uid, _sessionInfo.sessionKey, gamename, gameid));
	}

	#endregion Request

	#region Parse

	private void ParseServerMaintenanceCheck(int handle)
	{
		// resultDetail is set to None and never changed, so a maintenance-check reply always
		// completes with Success.
		IService.EResultDetail resultDetail = IService.EResultDetail.None;

		if (resultDetail != IService.EResultDetail.None)
		{
			this.Complete(IService.EResult.Fail, handle, resultDetail);
		}
		else
		{
			this.Complete(IService.EResult.Success, handle);
		}
	}

    private void ParseVersionResult(int resultCode, int handle, Dictionary<string, object> jsonDic,
        Dictionary<string, string> paramMap)
    {
        // Success or failure comes only from the result code; the body is not read.
        IService.EResultDetail resultDetail = this.GetNetworkResultDetail(resultCode);
		if (resultDetail != IService.EResultDetail.None)
		{
			this.Complete(IService.EResult.Fail, handle, resultDetail);
		}
		else
		{
			this.Complete(IService.EResult.Success, handle);
		}
    }

	private void ParseJoinResult(int resultCode, int handle, Dictionary<string, object> jsonDic,
		Dictionary<string, string> paramMap)
    {
        IService.EResultDetail resultDetail = this.GetNetworkResultDetail(resultCode);
		if (resultDetail != IService.EResultDetail.None)
		{
			this.Complete(IService.EResult.Fail, handle, resultDetail);
		}
		else
		{        
			// The platform comes from the request's own "code" parameter, and the session key from
			// the reply's "auth" field.
			EPlatformType platformType = (EPlatformType)Int32.Parse(paramMap["code"]);

			this.SaveSessionInfo(this.GetString(jsonDic, "auth"), platformType);

			this.Complete(IService.EResult.Success, handle);
		}
	}

	private void ParseLoginResult(int resultCode, int handle, Dictionary<string, object> jsonDic, Dictionary<string, string> paramMap)
	{
		IService.EResultDetail resultDetail = this.GetNetworkResultDetail(resultCode);
		if (resultDetail != IService.EResultDetail.None)
		{
			this.Complete(IService.EResult.Fail, handle, resultDetail);
		}
		else
		{
			EPlatformType platformType = (EPlatformType)Int32.Parse(paramMap["code"]);

			this.SaveSessionInfo(this.GetString(jsonDic, "auth"), platformType);

			this.Complete(IService.EResult.Success, handle);
		}
	}
    
	private void ParseAutoLoginResult(int resultCode, int handle, Dictionary<string, object> jsonDic, Dictionary<string, string> paramMap)
	{
		IService.EResultDetail resultDetail = this.GetNetworkResultDetail(resultCode);
        if (resultDetail != IService.EResultDetail.None)
		{
			this.Complete(IService.EResult.Fail, handle, resultDetail);
		}
		else
		{
			// Both keys are optional; user info is loaded only when "info" is present.
			if (jsonDic.ContainsKey("info"))
			{
				this.ParseUserInfo((Dictionary<string, object>)jsonDic["info"]);
			}
			if (jsonDic.ContainsKey("mailCount"))
			{
				_mailBoxInfo.newMailCount = this.GetInt(jsonDic, "mailCount");
			}

			this.Complete(IService.EResult.Success, handle);
		}
	}

	private void ParseUserInfo(Dictionary<string, object> jsonDic)
	{		
		// The server fields are set first; then GameConfigManager.GetUserInfo receives the detail
		// by ref.
		_userInfoDetail.user.uid = this.GetInt(jsonDic, "uid");
		_userInfoDetail.user.push = this.GetBool(jsonDic, "push");

        if (jsonDic.ContainsKey("tutorialclear"))
        {
            _userInfoDetail.user.tutorialClear = this.GetBool(jsonDic, "tutorialclear");
        }

		if (jsonDic.ContainsKey("item"))
		{
			var item = (Dictionary<string, object>)jsonDic["item"];
			this.ParseUserItem(item);
		}

		Singleton<GameConfigManager>.Instance.GetUserInfo(ref _userInfoDetail);
	}

	private void ParseUserItem(Dictionary<string, object> jsonDic)
	{
		// The server's "cash" value replaces the local diamond balance rather than adding to it.
		_userInfoDetail.dia = this.GetULong(jsonDic, "cash");
	}

	private void ParseUseCashResult(int resultCode, int handle, Dictionary<string, object> jsonDic, Dictionary<string, string> paramMap)
	{
		IService.EResultDetail resultDetail = this.GetNetworkResultDetail(resultCode);
		if (resultDetail != IService.EResultDetail.None)
		{
			this.Complete(IService.EResult.Fail, handle, resultDetail);
		}
		else
		{
			this.Complete(IService.EResult.Success, handle);
		}
	}

	private void ParseGetCashResult(int resultCode, int handle, Dictionary<string, object> jsonDic, Dictionary<string, string> paramMap)
	{
		IService.EResultDetail resultDetail = this.GetNetworkResultDetail(resultCode);
		if (resultDetail != IService.EResultDetail.None)
		{
			this.Complete(IService.EResult.Fail, handle, resultDetail);
		}
		else
		{
            // The credited amount is taken from the request's "cash" parameter, not from the
            // reply.
            this.GetResource(ECostType.DIA, ulong.Parse(paramMap["cash"]));
			this.Complete(IService.EResult.Success, handle);
		}
	}

    private void ParseSettingPushResult(int resultCode, int handle, Dictionary<string, object> jsonDic, Dictionary<string, string> paramMap)
    {
        IService.EResultDetail resultDetail = this.GetNetworkResultDetail(resultCode);
        if (resultDetail != IService.EResultDetail.None)
        {
            this.Complete(IService.EResult.Fail, handle, resultDetail);
        }
        else
        {
            // The reply carries no new value, so success simply flips the local push flag.
            _userInfoDetail.user.push = !_userInfoDetail.user.push;
            this.Complete(IService.EResult.Success, handle);
        }
    }

	private void ParseMailInfoResult(int resultCode, int handle, Dictionary<string, object> jsonDic, Dictionary<string, string> paramMap)
	{
		IService.EResultDetail resultDetail = this.GetNetworkResultDetail(resultCode);
		if (resultDetail != IService.EResultDetail.None)
		{
			this.Complete(IService.EResult.Fail, handle, resultDetail);
		}
		else
		{
			// The mailbox is rebuilt from scratch on every successful fetch; Dictionary.Add throws
			// if two mails share an ID.
			_mailBoxInfo.Clear();

			// "mail" must be a JSON array of objects, or this cast and the one below throw.
			object[] arrMailJson = (object[])jsonDic["mail"];

			for (int index = 0; index < arrMailJson.Length; index++)
			{				
				ServiceData.MailInfo mailInfo = MakeMailInfoFromJson((Dictionary<string, object>)arrMailJson[index]);
				_mailBoxInfo.mailInfoMap.Add(mailInfo.index, mailInfo);
			}

			this.Complete(IService.EResult.Success, handle);
		}
	}

	private void ParsePurchaseItemAOS(int resultCode, int handle, Dictionary<string, object> jsonDic, Dictionary<string, string> paramMap)
	{
		IService.EResultDetail resultDetail = this.GetNetworkResultDetail(resultCode);
		if (resultDetail != IService.EResultDetail.None)
		{
			this.Complete(IService.EResult.Fail, handle, resultDetail);
		}
		else
		{
			Dictionary<string, object> reward = (Dictionary<string, object>)jsonDic["reward"];
			// The diamond reward is read from reward.count through ToString, so the value parses
			// whether it is a JSON number or a string.
			this.GetResource(ECostType.DIA, ulong.Parse(reward["count"].ToString()));
			Debug.Log("Reward cash " + reward["count"].ToString());
			this.Complete(IService.EResult.Success, handle);
		}
	}

	private void ParsePurchaseItemGMSign(int resultCode, int handle, Dictionary<string, object> jsonDic, Dictionary<string, string> paramMap)
	{
		IService.EResultDetail resultDetail = this.GetNetworkResultDetail(resultCode);
		if (resultDetail != IService.EResultDetail.None)
		{
			this.Complete(IService.EResult.Fail, handle, resultDetail);
		}
		else
		{
			this.Complete(IService.EResult.Success, handle);
		}
	}

	private void ParseCoupon(int resultCode, int handle, Dictionary<string, object> jsonDic, Dictionary<string, string> paramMap)
	{
		IService.EResultDetail resultDetail = this.GetNetworkResultDetail(resultCode);
		if (resultDetail != IService.EResultDetail.None)
		{
			this.Complete(IService.EResult.Fail, handle, resultDetail);
		}
		else
		{
			this.Complete(IService.EResult.Success, handle);
		}
	}

	private void ParseTutorialClear(int resultCode, int handle, Dictionary<string, object> jsonDic, Dictionary<string, string> paramMap)
	{
		IService.EResultDetail resultDetail = this.GetNetworkResultDetail(resultCode);
		if (resultDetail != IService.EResultDetail.None)
		{
            // 예외적으로 튜토리얼 클리어 여부 적용
            if (jsonDic.ContainsKey("tutorialclear"))
            {
                _userInfoDetail.user.tutorialClear = this.GetBool(jsonDic, "tutorialclear");
            }

			this.Complete(IService.EResult.Fail, handle, resultDetail);
		}
		else
		{
			this.Complete(IService.EResult.Success, handle);
		}
	}

	private void ParseAppInstallReward(int resultCode, int handle, Dictionary<string, object> jsonDic, Dictionary<string, string> paramMap)
	{
		IService.EResultDetail resultDetail = this.GetNetworkResultDetail(resultCode);
		if (resultDetail != IService.EResultDetail.None)
		{
			this.Complete(IService.EResult.Fail, handle, resultDetail);
		}
		else
		{
			this.Complete(IService.EResult.Success, handle);
		}
	}

	private void ParseAppLinkReward(int resultCode, int handle, Dictionary<string, object> jsonDic, Dictionary<string, string> paramMap)
	{
		IService.EResultDetail resultDetail = this.GetNetworkResultDetail(resultCode);
		if (resultDetail != IService.EResultDetail.None)
		{
			this.Complete(IService.EResult.Fail, handle, resultDetail);
		}
		else
		{
			this.Complete(IService.EResult.Success, handle);
		}
	}

	public ServiceData.MailInfo MakeMailInfoFromJson(Dictionary<string, object> jsonDic)
	{
		// Every field arrives as a JSON string and is parsed; a missing key or non-numeric text
		// throws. isNew is true only when "new" is "1".
		return new ServiceData.MailInfo()
		{
			index = int.Parse((string)jsonDic["mailID"]),			
			type = (ECostType)(int.Parse((string)jsonDic["includeType"])),
			count = ulong.Parse((string)jsonDic["includeCnt"]),
			message = (string)jsonDic["msg"],
			isNew = int.Parse((string)jsonDic["new"]) == 1
		};
	}

	private void ParseMailAcceptResult(int resultCode, int handle, Dictionary<string, object> jsonDic, Dictionary<string, string> paramMap, bool isAll = false)
	{
		IService.EResultDetail resultDetail = this.GetNetworkResultDetail(resultCode);
		if (resultDetail != IService.EResultDetail.None)
		{
			this.Complete(IService.EResult.Fail, handle, resultDetail);
		}
		else
		{
			// Gold and diamonds are credited only when their keys are present, and each value must
			// be a numeric string.
			if (jsonDic.ContainsKey("gold"))
			{
				this.GetResource(ECostType.GOLD, ulong.Parse((string)jsonDic["gold"]));
			}
			if (jsonDic.ContainsKey("dia"))
			{
				this.GetResource(ECostType.DIA, ulong.Parse((string)jsonDic["dia"]));
			}

			if (isAll)
			{
				this.EraseAllMailInfo();
			}
			else
			{
				// The mail to erase is identified by the request's "mail_id" parameter; erasing an
				// ID that is not in the box just returns false.
				int index = int.Parse(paramMap["mail_id"]);
				this.EraseMailInfo(index);
			}

			this.Complete(IService.EResult.Success, handle);
		}
	}

    private bool EraseMailInfo(int index)
    {
        return _mailBoxInfo.mailInfoMap.Remove(index);
    }

	private void EraseAllMailInfo()
	{
        // Only the local map is emptied; newMailCount is left as it is.
        _mailBoxInfo.mailInfoMap.Clear();
	}
	
	#endregion Parse

	public ulong GetPlayTime()
	{
		return _userInfoDetail.playtime;
	}

	public void AddPlayTime(ulong time)
	{
		// Play time is added without a cap and is not saved here.
		_userInfoDetail.playtime += time;
	}

    public ServiceData.FurnitureInfo GetFurnitureInfo(int furnitureID)
    {
        // Linear lookups like this one return null when nothing matches. Several actions above use
        // the result without a null check, so IDs passed to them must exist.
        for (int i = 0; i < _userInfoDetail.furnitures.Count; i++)
        {
            if (_userInfoDetail.furnitures[i].furnitureid == furnitureID)
            {
                return _userInfoDetail.furnitures[i];
            }
        }


        return null;
    }
    
	public int GetCatCount()
	{
		int result = 0;
		foreach (ServiceData.CatInfo info in _userInfoDetail.cats)
		{
			// Null entries and cats the player does not own are not counted.
			if((info != null) && (info.ishave == true))
			{
				result++;
			}			
		}
		return result;
	}

    public ServiceData.CatInfo GetCatInfo(int catID)
    {
        foreach (ServiceData.CatInfo info in _userInfoDetail.cats)
        {
            if (info.id == catID)
            {
                return info;
            }
        }

        return null;
    }

	public ServiceData.CatInfo GetCatInfoByIndex(int index)
	{	
		// Index-based getters use list positions, not IDs, and throw when the index is out of
		// range.
		return _userInfoDetail.cats[index];
	}

    public ServiceData.CatCostumeInfo GetCatCostumeInfo(int catID, int costumeID)
    {
        foreach (ServiceData.CatCostumeInfo info in this.GetCatInfo(catID).costumes)
        {
            if (info.costumid == costumeID)
            {
                return info;
            }
        }

        return null;
    }

    // 업적
    public ServiceData.AchievementInfo GetAchievementInfo(int aID)
    {
        // This lookup and the mission and diary lookups go through Service.ACCOUNT rather than
        // this instance's fields.
        foreach (ServiceData.AchievementInfo info in Service.ACCOUNT.userInfoDetail.achievements)
        {
            if (info.aid == aID)
            {
                return info;
            }
        }
        
        return null;
    }

	public ServiceData.MissionInfo GetMissionInfoByID(int mID)
    {
        foreach (ServiceData.MissionInfo info in Service.ACCOUNT.userInfoDetail.missionInfo)
        {
            if (info.mid == mID)
            {
                return info;
            }
        }

        return null;
    }
	public ServiceData.MissionInfo GetMissionInfoByIndex(int index)
	{
		return Service.ACCOUNT.userInfoDetail.missionInfo[index];
	}

	public ServiceData.CatMissionInfo GetCatMissionInfoByID(int mID)
	{
		foreach (ServiceData.CatMissionInfo info in Service.ACCOUNT.userInfoDetail.catmissionInfo)
		{
			if (info.mid == mID)
			{
				return info;
			}
		}

		return null;
	}
	public ServiceData.CatMissionInfo GetCatMissionInfoByIndex(int index)
	{
		return Service.ACCOUNT.userInfoDetail.catmissionInfo[index];
	}

    public ServiceData.DiaryInfo GetDiaryInfoByID(int dID)
    {
        foreach (ServiceData.DiaryInfo info in Service.ACCOUNT.userInfoDetail.diaryInfo)
        {
            if (info.did == dID)
            {
                return info;
            }
        }

        return null;
    }
    public ServiceData.DiaryInfo GetDiaryInfoByIndex(int index)
    {
        return Service.ACCOUNT.userInfoDetail.diaryInfo[index];
    }


    public ServiceData.BuffInfo GetBuffInfo(int buffID)
    {
        foreach (ServiceData.BuffInfo info in _userInfoDetail.buffInfo)
        {
            if (info.bid == buffID)
            {
                return info;
            }
        }
            
        return null;
    }

    public bool IsHome()
    {
        return _userInfoDetail.ishome;
    }

	public bool IsHaveFurniture(int furnitureID)
	{
		for (int i = 0; i < _userInfoDetail.furnitures.Count; i++)
		{
			if(_userInfoDetail.furnitures[i].furnitureid == furnitureID)
			{
				return true;
			}
		}

		return false;
	}

    

    

    // Job
    public int GetCurrentJobID()
    {
        return _userInfoDetail.currentjob;
    }
    
	public bool IsCurrentJob(int jobID)
	{
		return _userInfoDetail.currentjob == jobID;
	}

    public int GetCurrentJobLevel()
    {
        // Only the latest upgraded job has a tracked level, so any other current job reports
        // MAX_JOB_LEVEL; currentjob 0 does too, unless job is also 0.
        return (_userInfoDetail.currentjob == _userInfoDetail.job) ?  _userInfoDetail.joblevel : Defines.MAX_JOB_LEVEL;
    }

    public bool IsAbleSelectJob()
    {
        // A cooldown of zero or below means a new job may be chosen.
        return _userInfoDetail.selectjob_cooltime <= 0;
    }
    
    public int GetLatestJobID()
    {
        return _userInfoDetail.job;
    }

    public bool IsLatestJobID(int jobID)
    {
        return _userInfoDetail.job == jobID;
    }
    
    public int GetLatestJobLevel()
    {
        return _userInfoDetail.joblevel;
    }

    public int GetJobLevel(int jobID)
    {
        // Same rule as GetCurrentJobLevel for any job ID; e.g. with job 3 at level 2 it gives 2
        // for ID 3 and MAX_JOB_LEVEL for ID 1.
        return (_userInfoDetail.job == jobID) ? _userInfoDetail.joblevel : Defines.MAX_JOB_LEVEL;
    }

    // PTJob
    public int GetCurrentPTJobID()
    {
        return _userInfoDetail.ptjob;
    }
    
	public bool IsCurrentPTJob(int ptjobID)
	{
		return _userInfoDetail.ptjob == ptjobID;
	}

    public int GetCurrentPTJobLevel()
    {
        return _userInfoDetail.ptjoblevel;
    }

    public int GetPTJobLevel(int ptjobID)
    {
        // Part-time jobs follow the same rule, with MAX_PTJOB_LEVEL for any ID that is not the
        // current one.
        return (_userInfoDetail.ptjob == ptjobID) ? _userInfoDetail.ptjoblevel : Defines.MAX_PTJOB_LEVEL;
    }

	public bool IsHaveCat(int catID)
	{
		// Throws for an ID that is not in the cat list, since GetCatInfo then returns null.
		return GetCatInfo(catID).ishave;
	}
    
    public int GetCatPlayTotalCount()
    {
        int result = 0;

        foreach (ServiceData.CatInfo info in _userInfoDetail.cats)
        {
            if ((info != null) && (info.ishave == true))
            {
                result += info.play;
            }
        }

        return result;
    }

	public float GetAverageCatLove()
    {
		// Averages love over owned cats only; e.g. owned cats at 40 and 80 give 60.
		float catcount = 0;
		float allLove = 0;
		for(int i = 0; i < _userInfoDetail.cats.Count; i++)
		{
			if(_userInfoDetail.cats[i].ishave == true)
			{
				catcount++;
				allLove += _userInfoDetail.cats[i].love;
			}
		}

		return allLove/catcount;
    }

	public bool GetAllCatGood()
	{
		// True only if every owned cat has reached MAX_CAT_GOOD; with no owned cats it returns
		// true.
		for (int i = 0; i < _userInfoDetail.cats.Count; i++)
		{
			if (_userInfoDetail.cats[i].ishave == true)
			{
				if(_userInfoDetail.cats[i].good < Defines.MAX_CAT_GOOD)
					return false;
			}
		}
		return true;
	}


	public int GetToyIndex(int catID, int toyID)
	{
		// Finds a toy ID's slot in the cat's DB toy list, which uses the same slots as
		// CatInfo.toy; returns -1 when the cat does not list that toy.
		CAT_DATA data = CatDB.GET_CAT_DBDATA(catID);
		int index = -1;
		for(int i = 0; i < data.toy.Length; i++)
		{
			if(data.toy[i] == toyID)
			{
				index = i;
				break;
			}
		}

		return index;
	}

	public bool IsHaveCatToy(int catID, int toyIndex)
	{
		// toyIndex is a slot position, and the cat must exist.
		return GetCatInfo(catID).toy[toyIndex];
	}
	
	public bool IsHaveCatToyByToyID(int catID, int toyID)
	{
		// Unlike IsHaveCatToy, an unknown toy or a missing or unowned cat gives false instead of
		// being looked up.
		int index = GetToyIndex(catID, toyID);
		if (index != -1 && GetCatInfo(catID) != null && GetCatInfo(catID).ishave == true)
			return GetCatInfo(catID).toy[index];
		else
			return false;
	}
	public bool IsHaveCatToyFunctionType(int catID, ECatToyFunctionType type)
    {
        // The first toy in the cat's list with this function type decides the result.
        for (int i = 0; i < CatDB.GET_CAT_DBDATA(catID).toy.Length; i++)
        {
            CAT_TOY_DATA catToyData = CatToyDB.GET_CAT_TOY_DBDATA(CatDB.GET_CAT_DBDATA(catID).toy[i]);
            if(catToyData.function_type == type)
            {
                return GetCatInfo(catID) != null ? GetCatInfo(catID).toy[i] : false;
            }
        }

        return false;
    }
    
    public int GetCatToyFunctionValue(int catID, ECatToyFunctionType type)
    {
        // Returns the value of the first owned toy with this function type, skipping toys the
        // player does not own, or -1 if there is none.
        for (int i = 0; i < CatDB.GET_CAT_DBDATA(catID).toy.Length; i++)
        {
            CAT_TOY_DATA catToyData = CatToyDB.GET_CAT_TOY_DBDATA(CatDB.GET_CAT_DBDATA(catID).toy[i]);
            if (catToyData.function_type == type && GetCatInfo(catID).toy[i] == true)
            {
                return catToyData.function_value;
            }
        }

        return -1;
    }

    public bool IsAblePlayCat(int catID)
    {
        return GetCatInfo(catID).play_cooltime <= 0;
    }

    public int GetBuffValue(EBuffType type)
    {
        // Sums the values of all active buffs of one type, so several buffs stack; e.g. two
        // AUTO_GOLD buffs of 50 give 100.
        int value = 0;
        foreach(ServiceData.BuffInfo info in _userInfoDetail.buffInfo)
        {
            if (info.type == type)
            {  
                value += info.value;
            }
        }

        return value;
    }

    public bool IsHaveBuff(int buffID)
    {
        foreach (ServiceData.BuffInfo info in _userInfoDetail.buffInfo)
        {
            if (info.bid == buffID)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsGetDiaAuto()
    {
        // Automatic collection needs the summed buff value to reach 100.
        return this.GetBuffValue(EBuffType.AUTO_DIA) >= 100;
    }

    public bool IsGetGoldAuto()
    {
        return this.GetBuffValue(EBuffType.AUTO_GOLD) >= 100;
    }

	public bool IsGetPrologue()
	{
		// True while the prologue flag is still unset.
		return !_userInfoDetail.prologue;
	}

	public bool IsGetTutorial()
	{
		return !_userInfoDetail.tutorial;
	}

	public bool IsHideCat(int catid)
	{
		for(int i = 0; i < _hideFurnitureInfo.furnitures.Count; i++)
		{
			if(_hideFurnitureInfo.furnitures[i].catid == catid)
			{
				return true;
			}
		}

		return false;
	}
	public bool IsHideCatByFurnitureID(int furnitureID)
	{
		// Here furnitureID is used as a position in the hide-furniture list; an entry hides a cat
		// unless its catid equals InvalidDBIndex.
		return _hideFurnitureInfo.furnitures[furnitureID].catid == InvalidDefine.InvalidDBIndex() ? false : true;
	}

	public int GetHideCatCount()
	{
		int count = 0;
		// Counts the entries that hold a valid cat ID.
		for (int i = 0; i < _hideFurnitureInfo.furnitures.Count; i++)
		{
			if (_hideFurnitureInfo.furnitures[i].catid != InvalidDefine.InvalidDBIndex())
			{
				count++;
			}
		}

		return count;
	}

	public int GetHideCatIDByFurnitureID(int furnitureID)
	{
		return _hideFurnitureInfo.furnitures[furnitureID].catid;
	}

	public int GetHideCatTouchCountByFurnitureID(int furnitureID)
	{
		return _hideFurnitureInfo.furnitures[furnitureID].touchcount;
	}

	public void ClearFurniture()
	{
		// Empties the owned furniture list and saves it; buffs granted when furniture was added
		// stay in buffInfo.
		_userInfoDetail.furnitures.Clear();
		Singleton<GameConfigManager>.Instance.SetUserFurnitureInfo();

	}

	#endregion Private Methods
}
