/*
 * Queues alarm pop-ups and shows them one at a time. The Set* methods build body text from
 * localized format strings and proto lookups in a shared StringBuilder, then call SetAlramMsg to
 * append a title/body pair to m_Desc. Update starts AlramMsgFunc whenever nothing is playing and
 * the queue is not empty. AlramMsgFunc shows the head entry, plays every Deco animation, fades out
 * and removes the entry, and repeats until the queue is empty. SetBossSayHuHu skips the queue and
 * writes the labels directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ZenriMex;
using ProtoData;

public class CommonAlramMsg : MonoBehaviour
{

	/// <summary>
	/// One queued alarm: the title and body that are shown together in m_Title and m_Info.
	/// </summary>
	struct TxtInfo
	{
		public string title;
		public string desc;
	}
	/// <summary>
	/// FIFO queue whose index 0 is the entry on screen; SetAlramMsg appends to it and AlramMsgFunc
	/// removes the head after it fades.
	/// </summary>
	private List<TxtInfo> m_Desc = new List<TxtInfo>();


	public UIWidget		m_Widget;
	public UILabel m_Title;
	public UILabel m_Info;

	public Animation[] m_Deco;

	/// <summary>
	/// True while AlramMsgFunc runs, which keeps Update from starting a second copy.
	/// </summary>
	private bool	m_bPlaying;

	/// <summary>
	/// Shared by every Set* method, and each one clears it first, so text from an earlier alarm
	/// never leaks into the next.
	/// </summary>
	private StringBuilder m_txt = new StringBuilder();

	static CommonAlramMsg m_Instance;
	public static CommonAlramMsg Instance { get { return m_Instance;} }


	public void SetOpenBossDG(int _groupID)
	{
		string content = LocalizeArdor.GetUIString("COMPLETE_BOSSRAID_OPEN", "UI_ST");
		
		// The boss name comes from the first entry of the group's list.
		BossBTLInfo bossBattle = BossBTLProto.GetBossGroupInfo(_groupID)[0];
		this.m_txt.Remove(0, this.m_txt.Length);
		this.m_txt.AppendFormat(LocalizeArdor.GetUIString("COMPLETE_BOSSRAID_INFO", "UI_ST"), bossBattle.m_BossName);
		this.SetAlramMsg(content, this.m_txt.ToString());
	}
	public	void SetOpenPveBoss()
	{
		string content = LocalizeArdor.GetUIString("TITLE_PVE_MOVETO_BOSSROOM", "UI_ST");
		m_txt.Remove(0, m_txt.Length);
		m_txt.AppendFormat(LocalizeArdor.GetUIString("UI_PVE_MOVETO_BOSSROOM", "UI_ST"));
		SetAlramMsg(content, m_txt.ToString());

		// Deactivated again by PveBossAlarmOff after 3 s. Deactivating stops this object's
		// coroutines, so resetting m_bPlaying there lets Update restart the queue once the object
		// is active again.
		this.gameObject.SetActive(true);

		Invoke("PveBossAlarmOff", 3.0f);
	}


	void PveBossAlarmOff()
	{
		m_bPlaying = false;
		this.gameObject.SetActive(false);
	}
	public void SetCompleteAchieve(Achievements _achieve = null)
	{
		string content = LocalizeArdor.GetUIString("COMPLETE_ACHIEVE", "UI_ST");

		this.m_txt.Remove(0, this.m_txt.Length);
		AQListProtoInfo achieveInfo = AQListProto.GetInfo(_achieve.questID);
		RWDListProtoInfo rewardInfo = RWDListProto.GetInfo(achieveInfo.m_RewarID);
		// For item rewards only the three costume types get a body; other item types enqueue the
		// title with an empty body, and an unknown item id enqueues nothing.
		if (rewardInfo.m_Type == eRewardType.Item)
		{
			ItemProtoInfo protoInfo = ItemProto.GetItemInfo(rewardInfo.m_VLID);
			if (protoInfo != null)
			{
				eItemType itemType = (eItemType)protoInfo.m_Type;
				if (itemType == eItemType.Costume_Fighter || itemType == eItemType.Costume_Wizard || itemType == eItemType.Costume_Archer)
					this.m_txt.AppendFormat(LocalizeArdor.GetUIString("COMPLETE_ACHIEVE_COSTUME_INFO", "UI_ST"), achieveInfo.m_Desc);
				this.SetAlramMsg(content, this.m_txt.ToString());
			}
		}
		else if (rewardInfo.m_Type == eRewardType.Gold || rewardInfo.m_Type == eRewardType.Cash || rewardInfo.m_Type == eRewardType.Ticket || rewardInfo.m_Type == eRewardType.Mana)
		{
			this.m_txt.AppendFormat(LocalizeArdor.GetUIString("COMPLETE_ACHIEVE_RICH_INFO", "UI_ST"), achieveInfo.m_Desc);
			this.SetAlramMsg(content, this.m_txt.ToString());
		}
		else
		{
			this.m_txt.AppendFormat(LocalizeArdor.GetUIString("COMPLETE_ACHIEVE_TEARSURE_INFO", "UI_ST"), achieveInfo.m_Desc);
			this.SetAlramMsg(content, this.m_txt.ToString());
		}
	}

	public void SetCompleteMissionDay(Quest _dayQuset)
	{
		string content = LocalizeArdor.GetUIString("DAY_QUEST_COMPLATE_TITLE", "UI_ST");
		this.m_txt.Remove(0, this.m_txt.Length);
		DQListProtoInfo missionInfo = DQListProto.GetInfo(_dayQuset.questID);
		this.m_txt.AppendFormat(LocalizeArdor.GetUIString("COMPLETE_MISSION_DAY_INFO", "UI_ST"), missionInfo.m_Desc);
		this.SetAlramMsg(content, this.m_txt.ToString());
	}

	public void SetCompleteMissionWeek(Quest _weekQuset)
	{
		string content = LocalizeArdor.GetUIString("WEEK_QUEST_COMPLATE_TITLE", "UI_ST");
		this.m_txt.Remove(0, this.m_txt.Length);
		DQListProtoInfo missionInfo = DQListProto.GetInfo(_weekQuset.questID);
		this.m_txt.AppendFormat(LocalizeArdor.GetUIString("COMPLETE_MISSION_WEEK_INFO", "UI_ST"), missionInfo.m_Desc);
		this.SetAlramMsg(content, this.m_txt.ToString());
	}

	/// <summary>
	/// Writes the labels directly, shows them at full alpha and hides them after 3 s through
	/// InGameInVisible. A queued alarm playing at the same time writes to the same labels.
	/// </summary>
	public void SetBossSayHuHu(string sayHuHu)
	{
		this.m_Title.text = sayHuHu;
		this.m_Info.text = string.Empty;

		this.m_Widget.alpha = 1f;
		for (byte i = 0; i < m_Deco.Length; i++)
		{
			this.m_Deco[i].PlayQueued(m_Deco[i].clip.name, QueueMode.PlayNow);
		}

		Invoke("InGameInVisible", 3.0f);
	}

	void InGameInVisible()
	{
		this.m_Widget.alpha = 0f;
	}

	void SetAlramMsg(string title, string desc)
	{
		TxtInfo tmpTxt;
		tmpTxt.title = title;
		tmpTxt.desc = desc;

		m_Desc.Add(tmpTxt);
	}

	private void Start()
	{
		NGUITools.SetActive(gameObject, true);

		// Starts hidden. m_Instance is assigned here, so Instance is null before Start runs and
		// again after destruction.
		m_Widget.alpha = 0f;
		m_Instance = this;
	}
	private void OnDestroy()
	{
		m_Instance = null;
	}


	private void Update()
	{
		if (m_bPlaying == false && m_Desc.Count > 0)
		{
				// StartCoroutine runs AlramMsgFunc up to its first yield at once, so m_bPlaying is
				// already true before Update returns.
				StartCoroutine("AlramMsgFunc");
		}
	}

	IEnumerator AlramMsgFunc()
	{
		m_bPlaying = true;

		while (true)
		{
			this.m_Title.text = m_Desc[0].title;
			this.m_Info.text = m_Desc[0].desc;

			m_Widget.alpha = 1f;
			for (byte i = 0; i < m_Deco.Length; i++)
			{
				this.m_Deco[i].PlayQueued(m_Deco[i].clip.name, QueueMode.PlayNow);
			}
			
			// Each entry stays visible for the length of the first Deco clip, then stays hidden
			// for 0.5 s. With a 2 s clip, three queued entries take about 7.5 s.
			yield return new WaitForSeconds(m_Deco[0].clip.length);
			
			m_Widget.alpha = 0f;
			
			yield return new WaitForSeconds(0.5f);

			// The entry is removed only after its display ends, so alarms added meanwhile wait
			// behind it.
			m_Desc.RemoveAt(0);
			
			if (m_Desc.Count == 0)
				break; 
		}

		m_bPlaying = false;
	}
}
