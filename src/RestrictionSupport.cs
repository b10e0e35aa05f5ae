/// <summary>
/// Checks whether the player may buy a cat, costume or furniture item, or buy or upgrade a job or
/// part-time job, reading balances and ownership from Service.ACCOUNT and prices from the DB
/// tables. Most failed checks show an AlertPopup with a localized message and return false. Each
/// price check ends in IsEnoughResource, which picks the gold or gem message by adding a suffix to
/// the key. The job checks also report through isUpgrade whether the action levels up the held job
/// rather than moving to a new one.
/// </summary>
public static class RestrictionSupport
{
	public	static bool	IsAbleBuyCat(int catID)
	{
		CAT_DATA	catData = CatDB.GET_CAT_DBDATA(catID);

		if(Service.ACCOUNT.GetAllCatGood() == false)
		{
			PopupBase	popup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
			(popup as AlertPopup).SetPopUp(TextManager.Instance.GetUIString("text_unable_buycat_good"), false);
			return false;
		}

		return IsEnoughResource(catData.buy_cost_type, catData.buy_cost_value, "text_unable_buycat");
	}

	public	static bool	IsAbleBuyCatCostume(int catID, int catCostumID)
	{
		CAT_COSTUME_DATA	catCostumeData = CatCostumeDB.GET_CAT_COSTUME_DBDATA(catCostumID);

		// A costume needs its prev_cos_index costume already owned.
		if(Service.ACCOUNT.GetCatCostumeInfo(catID, catCostumeData.prev_cos_index).ishave == false)
		{
			PopupBase	popup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
			(popup as AlertPopup).SetPopUp(TextManager.Instance.GetUIString("text_unable_buycostume_prevcos"), false);
			return false;
		}

		return IsEnoughResource(catCostumeData.buy_cost_type, catCostumeData.buy_cost_value, "text_unable_buycostume");
	}

	public	static bool IsAbleBuyFurniture(int furnitureID)
	{
		// Furniture already owned returns false with no popup.
		if(Service.ACCOUNT.IsHaveFurniture(furnitureID) == false)
		{
			FURNITURE_DATA	data = FurnitureDB.GET_FURNITURE_DBDATA(furnitureID);
			return IsEnoughResource(data.buy_cost_type, data.buy_cost_value, "text_unable_buyfurniture");
		}
		return false;
	}

	/// <summary>
	/// A higher id is allowed only when jobID-1 is the latest job and at MAX_JOB_LEVEL, at base
	/// cost with isUpgrade false. The latest job levels up at base plus level times per-level cost,
	/// e.g. 100 + 3 × 20 = 160. Other paths leave isUpgrade as the caller set it.
	/// </summary>
	public	static bool	IsAbleUpgradeJob(int jobID, ref bool isUpgrade)
	{
		if(Service.ACCOUNT.GetLatestJobID() < jobID)
		{
			JOB_DATA	latestJobData = JobDB.GET_JOB_DBDATA(jobID-1);
			if((Service.ACCOUNT.IsLatestJobID(latestJobData.index) == true) && (Service.ACCOUNT.GetLatestJobLevel() >= Defines.MAX_JOB_LEVEL))
			{
				isUpgrade = false;
				JOB_DATA	data = JobDB.GET_JOB_DBDATA(jobID);

				return IsEnoughResource(data.upgrade_cost_type, data.upgrade_cost_value, "text_unable_buyjob");
			}
			else
			{
				PopupBase	popup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
				(popup as AlertPopup).SetPopUp(TextManager.Instance.GetUIString("text_unable_buyjob_level"), false);
				return false;
			}
		}
		else if(Service.ACCOUNT.GetLatestJobID() == jobID)
		{
			isUpgrade = true;
			JOB_DATA	data = JobDB.GET_JOB_DBDATA(jobID);
			ulong jobLevel = (ulong)Service.ACCOUNT.userInfoDetail.joblevel;
			return IsEnoughResource(data.upgrade_cost_type, data.upgrade_cost_value + (jobLevel * data.upgrade_cost_value_per_level), "text_unable_buyjob");
		}

		return false;
	}

	public	static bool	IsAbleUpgradePTJob(int ptjobID, ref bool isUpgrade)
	{
		if(Service.ACCOUNT.GetCurrentPTJobID() < ptjobID)
		{
			// With no part-time job held (id not above InvalidDBIndex), any higher id is bought at
			// base cost without the previous-job check.
			if(Service.ACCOUNT.GetCurrentPTJobID() > InvalidDefine.InvalidDBIndex())
			{
				PART_TIME_JOB_DATA	latestPTJobData = PartTimeJobDB.GET_PTJOB_DBDATA(ptjobID-1);
				if((Service.ACCOUNT.IsCurrentPTJob(latestPTJobData.index) == true) && (Service.ACCOUNT.GetCurrentPTJobLevel() >= Defines.MAX_PTJOB_LEVEL))
				{
					isUpgrade = false;
					PART_TIME_JOB_DATA	data = PartTimeJobDB.GET_PTJOB_DBDATA(ptjobID);

					return IsEnoughResource(data.upgrade_cost_type, data.upgrade_cost_value, "text_unable_buyptjob");
				}
				else
				{
					PopupBase	popup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);

					(popup as AlertPopup).SetPopUp(TextManager.Instance.GetUIString("text_unable_buyptjob_level"), false);
					return false;
				}
			}
			else
			{
				isUpgrade = false;
				PART_TIME_JOB_DATA	data = PartTimeJobDB.GET_PTJOB_DBDATA(ptjobID);

				return IsEnoughResource(data.upgrade_cost_type, data.upgrade_cost_value, "text_unable_buyptjob");
			}
		}
		else if(Service.ACCOUNT.GetCurrentPTJobID() == ptjobID)
		{
			isUpgrade = true;
			PART_TIME_JOB_DATA	data = PartTimeJobDB.GET_PTJOB_DBDATA(ptjobID);
			ulong ptjobLevel = (ulong)Service.ACCOUNT.GetCurrentPTJobLevel();
			// Level-up cost grows linearly with the current level, as for jobs.
			return IsEnoughResource(data.upgrade_cost_type, data.upgrade_cost_value + (ptjobLevel * data.upgrade_cost_value_per_level), "text_unable_buyptjob");
		}

		return false;
	}

	/// <summary>
	/// An empty key falls back to text_unable, then _gold or _dia is appended. A balance equal to
	/// the amount passes; isPopup false checks without a popup, and any type other than GOLD or DIA
	/// passes.
	/// </summary>
	public	static	bool	IsEnoughResource(ECostType type, ulong amount, string text = "", bool isPopup = true)
	{
		if(text == string.Empty)
		{
			text = "text_unable";
		}

		switch(type)
		{
			case ECostType.GOLD:
			{
				if(Service.ACCOUNT.userInfoDetail.gold < amount)
				{
					if(isPopup == true)
					{
						PopupBase	popup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
						(popup as AlertPopup).SetPopUp(TextManager.Instance.GetUIString(text+"_gold"), false);
					}
					return false;
				}
			}
			break;
			case ECostType.DIA:
			{
				if(Service.ACCOUNT.userInfoDetail.dia < amount)
				{
					if(isPopup == true)
					{
						PopupBase	popup = PopupManager.Instance.ShowPopUp(PopupType.AlertPopup);
						(popup as AlertPopup).SetPopUp(TextManager.Instance.GetUIString(text+"_dia"), false);
					}
					return false;
				}
			}
			break;
		}
		return true;
	}
}
