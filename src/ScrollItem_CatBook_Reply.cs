/*
 * One reply line under a mission or cat mission. An unlocked reply shows its text followed by a
 * result string formatted with the reward's value; a locked reply shows the reply text only.
 */
using UnityEngine;
using UnityEngine.UI;


public class ScrollItem_CatBook_Reply : MonoBehaviour
{
	private int _mid;
	private int _replyIndex;
	
	public Text     _replyContext;
	public GameObject _lockObj;
	
	public void SetMissionReply(Transform tr, int mid, int replyIndex)
	{
		this.transform.SetParent(tr);
		this.transform.localScale = new Vector3(1, 1, 1);
		
		_mid = mid;
		_replyIndex = replyIndex;
		
		MISSION_DATA missionDB = MissionDB.GET_MISSION_DBDATA(_mid);
		// replyIndex indexes replys, reward_id, reply_string and reply_result_string in parallel,
		// and the account info is looked up by the data row's own index.
		if (Service.ACCOUNT.GetMissionInfoByID(missionDB.index).replys[_replyIndex] == true)
		{
			_lockObj.SetActive(false);
			MISSION_REWARD_DATA missionReward = MissionRewardDB.GET_MISSION_REWARD_DBDATA(missionDB.reward_id[_replyIndex]);
			// The result string's placeholder receives the reward's value, so a value of 50 puts
			// 50 where the placeholder stood, after a " / " separator.
			_replyContext.text = missionDB.reply_string[_replyIndex] + " / " + string.Format(missionDB.reply_result_string[_replyIndex], missionReward.value);
		}
		else
		{
			_lockObj.SetActive(true);
			_replyContext.text = missionDB.reply_string[_replyIndex];
		}
	}
	
	public void SetCatMissionReply(Transform tr, int mid, int replyIndex)
	{
		this.transform.SetParent(tr);
		this.transform.localScale = new Vector3(1, 1, 1);
		
		_mid = mid;
		_replyIndex = replyIndex;
		
		CAT_MISSION_DATA missionDB = CatMissionDB.GET_CAT_MISSION_DBDATA(_mid);
		// Same rule as SetMissionReply, but read from the cat mission tables and the account's cat
		// mission info.
		if (Service.ACCOUNT.GetCatMissionInfoByID(missionDB.index).replys[_replyIndex] == true)
		{
			_lockObj.SetActive(false);
			CAT_MISSION_REWARD_DATA missionReward = CatMissionRewardDB.GET_CAT_MISSION_REWARD_DBDATA(missionDB.reward_id[_replyIndex]);
			_replyContext.text = missionDB.reply_string[_replyIndex] + " / " + string.Format(missionDB.reply_result_string[_replyIndex], missionReward.value);
		}
		else
		{
			_lockObj.SetActive(true);
			_replyContext.text = missionDB.reply_string[_replyIndex];
		}
	}
}
