using UnityEngine;

public static class Enums
{
    public static NationCode GetNationCode(SystemLanguage systemLanguage)
    {
        NationCode nationCode = NationCode.Kor;

        switch (systemLanguage)
        {
            case SystemLanguage.English:
                {
                    nationCode = NationCode.Eng;
                    break;
                }
            case SystemLanguage.Korean:
                {
                    nationCode = NationCode.Kor;
                    break;
                }
            case SystemLanguage.Japanese:
                {
                    nationCode = NationCode.Jpn;
                    break;
                }
            case SystemLanguage.ChineseSimplified:
                {
                    nationCode = NationCode.Chn;
                    break;
                }
            case SystemLanguage.ChineseTraditional:
                {
                    nationCode = NationCode.Twn;
                    break;
                }

        }

        return nationCode;
    }

    public static ECostType GetCostType(string str)
    {
        return (ECostType)System.Enum.Parse(typeof(ECostType), str);
    }

    public static EADType GetADType(string str)
    {
        return (EADType)System.Enum.Parse(typeof(EADType), str);
    }

    public static EAchievementType GetAchievementType(string str)
    {
        return (EAchievementType)System.Enum.Parse(typeof(EAchievementType), str);
    }

    public static EMissionRewardType GetMissionRewardType(string str)
    {
        return (EMissionRewardType)System.Enum.Parse(typeof(EMissionRewardType), str);
    }

    public static EReplaceType GetReplaceType(string str)
    {
        return (EReplaceType)System.Enum.Parse(typeof(EReplaceType), str);
    }

    public static EBuffType GetBuffType(string str)
    {
        return (EBuffType)System.Enum.Parse(typeof(EBuffType), str);
    }

	public static EMisstionOpenConditionType GetMissionOpenConditionType(string str)
	{
		return (EMisstionOpenConditionType)System.Enum.Parse(typeof(EMisstionOpenConditionType), str);
	}

	public static EFurnitureFunctionType GetFurnitureFunctionType(string str)
	{
		return (EFurnitureFunctionType)System.Enum.Parse(typeof(EFurnitureFunctionType), str);
	}

	public static EADRewardType GetADRewardType(string str)
	{
		return (EADRewardType)System.Enum.Parse(typeof(EADRewardType), str);
	}

	public static ECatToyFunctionType GetCatToyFunctionType(string str)
	{
		return (ECatToyFunctionType)System.Enum.Parse(typeof(ECatToyFunctionType), str);
	}

	public static ETutorialOpenConditionType GetTutorialOpenConditionType(string str)
	{
		return (ETutorialOpenConditionType)System.Enum.Parse(typeof(ETutorialOpenConditionType), str);
	}

	public static EFindCatType GetFindCatType(string str)
	{
		return (EFindCatType)System.Enum.Parse(typeof(EFindCatType), str);
	}
}
