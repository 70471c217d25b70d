/*
 * Keeps the chat history for three lists and shows each new message in two places. Each SetChatIn
 * method appends a ChatInfo and pushes a shortened one-line preview to the town or game button
 * bar. It also opens a chat popup with the newest entry and the list's count. Appending never
 * trims, so callers use the OrderBy methods to keep the newest 40. One shared StringBuilder serves
 * every message and is cleared before each use. The object survives scene loads, so histories
 * persist across them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using ZenriMex;

public class ChatMgr : SingletonUtil<ChatMgr> 
{
	/// <summary>
	/// Reward fields default to None and -1 for plain messages. As a struct, entries are copied
	/// when read out of the lists.
	/// </summary>
	public struct ChatInfo
	{
		public string	id;
		public string	msg;
		public eRewardType rewardType;
		public int	rewardID;
		
		private int	playerID;
		
		public ChatInfo(string id, string msg, eRewardType rewardType = eRewardType.None, int rewardID = -1)
		{
			this.id = id;
			this.msg = msg;
			this.rewardType = rewardType;
			this.rewardID = rewardID;
			playerID = -1;
		}
	}
	
	private List<ChatInfo> m_ChannelTxt = new List<ChatInfo>();
	private List<ChatInfo> m_WhisperTxt = new List<ChatInfo>();
	private List<ChatInfo> m_TownTxt = new List<ChatInfo>();
	
	private int	m_nMaxTxtCount = 40;
	
	private StringBuilder	m_txt = new StringBuilder();
	
	public bool	m_bWhisper;
	public int m_ChatChannel;
	
	private TownUI m_TownUI;
	private GameUI m_GameUI;
	private CommonChat m_ChatUI;
	
	/// <summary>
	/// These return the live lists, so changes made by callers affect the stored history.
	/// </summary>
	public List<ChatInfo> ChannelChatTxt	{get {return m_ChannelTxt;}}
	public List<ChatInfo> WhisperChatTxt	{get {return m_WhisperTxt;}}
	public List<ChatInfo> TownChatTxt		{get {return m_TownTxt;}}
	
	public override void Init()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	void OnDestroy()
	{
		m_TownUI = null;
	}
	
	/// <summary>
	/// Fills each UI cache only while it is null. m_ChatUI takes the chat from whichever of the
	/// town or game UI is found first and is not replaced afterwards.
	/// </summary>
	private void SetInit()
	{
		if (ZenriMexMgr.ModeID == ClientMode.InTown)
		{
			if (UIStateMachine.StaticUIMachine != null )
			{
				if (m_TownUI == null)
				{
					m_TownUI = UIStateMachine.StaticUIMachine.TownUI;
				
					if (m_TownUI != null)
					{
						if (m_ChatUI == null)
						{
							m_ChatUI = m_TownUI.ChatInfo;
						}
					}
				}
			}
		}
		
		if (ZenriMexMgr.ModeID == ClientMode.InGame)
		{
			if (UIStateMachine.StaticUIMachine != null)
			{
				if (m_GameUI == null)
				{
					m_GameUI = UIStateMachine.StaticUIMachine.GameUI;
				
					if (m_GameUI != null)
					{
						if (m_ChatUI == null)
						{
							m_ChatUI = m_GameUI.ChatInfo;
						}
					}
				}
			}
		}
	}
	
	public void SetChatInTakeMsg(string id, byte takeType, eRewardType rType, int rID)
	{
		// takeType 1 picks the reward text; any other value picks the draw text.
		string takeMsg = (takeType == 1 ? LocalizeArdor.GetUIString("TAKEMSG_REWARD", "UI_ST") : LocalizeArdor.GetUIString("TAKEMSG_DRAW", "UI_ST"));
		
		m_ChannelTxt.Insert(m_ChannelTxt.Count, new ChatInfo(id, takeMsg, rType, rID));
		
		m_txt.Remove(0, m_txt.Length);
		
		// Only Summons and Item rewards get a named preview. Other types still store the entry and
		// open the popup, but without a preview.
		switch (rType)
		{
			case eRewardType.Summons:
			{
				ProtoData.SummonsProtoInfo sumInfo = ProtoData.SummonsProto.GetSummonsInfo(rID);
				
				m_txt.AppendFormat(LocalizeArdor.GetUIString("TAKEMSG_INFO", "UI_ST"), id, takeMsg, sumInfo.Name);
				
				// The string is taken before QuickTxtEnable clears the shared builder. With an
				// empty id it shows the text unchanged apart from the 50-character cut.
				QuickTxtEnable(string.Empty, m_txt.ToString());
			}
				break;
				
			case eRewardType.Item:
			{
				ProtoData.ItemProtoInfo itemInfo = ProtoData.ItemProto.GetItemInfo(rID);
				
				m_txt.AppendFormat(LocalizeArdor.GetUIString("TAKEMSG_INFO", "UI_ST"), id, takeMsg, itemInfo.m_Name);
				
				QuickTxtEnable(string.Empty, m_txt.ToString());
			}
				break;
		}
		
		if (UIStateMachine.StaticUIMachine.rootPopupCommon != null)
		{
			if (ZenriMexMgr.gameOpenType == eGameOpenType.None)
			{
				// The number passed differs per list: 44 for channel, 45 for town and 46 for
				// whisper. gameOpenType None selects the CommonChat prefab.
				UIStateMachine.ShowPopup("CommonChat", UIStateMachine.StaticUIMachine.rootPopupCommon.transform,
					44, m_ChannelTxt[m_ChannelTxt.Count - 1], m_ChannelTxt.Count);
			}
			else
			{
				UIStateMachine.ShowPopup("CommonChat_InGame", 
					UIStateMachine.StaticUIMachine.rootPopupCommon.transform,
					44, m_ChannelTxt[m_ChannelTxt.Count - 1], m_ChannelTxt.Count);
			}
		}
	}
	
	public void SetChatInChannel(string id, string msg)
	{
		m_ChannelTxt.Insert(m_ChannelTxt.Count, new ChatInfo(id, msg));
		
		QuickTxtEnable(id, msg);
		
		if (UIStateMachine.StaticUIMachine.rootPopupCommon != null)
		{
			if (ZenriMexMgr.gameOpenType == eGameOpenType.None)
			{
				UIStateMachine.ShowPopup("CommonChat", UIStateMachine.StaticUIMachine.rootPopupCommon.transform,
					44, m_ChannelTxt[m_ChannelTxt.Count - 1], m_ChannelTxt.Count);
			}
			else
			{
				UIStateMachine.ShowPopup("CommonChat_InGame", 
					UIStateMachine.StaticUIMachine.rootPopupCommon.transform,
					44, m_ChannelTxt[m_ChannelTxt.Count - 1], m_ChannelTxt.Count);
			}
		}
	}
	
	public void OrderByChannelChatTxt()
	{
		// Drops the oldest entries so 40 remain; for example, 47 messages lose indices 0 to 6.
		if (m_ChannelTxt.Count <= m_nMaxTxtCount)
			return;
		
		int APiece = m_ChannelTxt.Count - m_nMaxTxtCount;
		
		m_ChannelTxt.RemoveRange(0, APiece);
	}
	
	public void SetChatInWhisper(string id, string msg)
	{
		m_bWhisper = true;
		
		m_WhisperTxt.Insert(m_WhisperTxt.Count, new ChatInfo(id, msg));
		
		QuickTxtEnable(id, msg);
		
		if (UIStateMachine.StaticUIMachine.rootPopupCommon != null)
		{
			if (ZenriMexMgr.gameOpenType == eGameOpenType.None)
			{
				UIStateMachine.ShowPopup("CommonChat", UIStateMachine.StaticUIMachine.rootPopupCommon.transform,
					46, m_WhisperTxt[m_WhisperTxt.Count - 1], m_WhisperTxt.Count);
			}
			else
			{
				UIStateMachine.ShowPopup("CommonChat_InGame", 
					UIStateMachine.StaticUIMachine.rootPopupCommon.transform,
					46, m_WhisperTxt[m_WhisperTxt.Count - 1], m_WhisperTxt.Count);
			}
		}
	}
	
	public void OrderByWhisperChatTxt()
	{
		if (m_WhisperTxt.Count <= m_nMaxTxtCount)
			return;
		
		int APiece = m_WhisperTxt.Count - m_nMaxTxtCount;
		
		m_WhisperTxt.RemoveRange(0, APiece);
	}
	
	public void SetChatInTown(string id, string msg)
	{
		m_TownTxt.Insert(m_TownTxt.Count, new ChatInfo(id, msg));
		
		QuickTxtEnable(id, msg);
		
		if (UIStateMachine.StaticUIMachine.rootPopupCommon != null)
		{
			if (ZenriMexMgr.gameOpenType == eGameOpenType.None)
			{
				UIStateMachine.ShowPopup("CommonChat", UIStateMachine.StaticUIMachine.rootPopupCommon.transform,
					45, m_TownTxt[m_TownTxt.Count - 1], m_TownTxt.Count);
			}
			else
			{
				UIStateMachine.ShowPopup("CommonChat_InGame", 
					UIStateMachine.StaticUIMachine.rootPopupCommon.transform,
					45, m_TownTxt[m_TownTxt.Count - 1], m_TownTxt.Count);
			}
		}
	}
	
	public void OrderByTownChatTxt()
	{
		if (m_TownTxt.Count <= m_nMaxTxtCount)
			return;
		
		int APiece = m_TownTxt.Count - m_nMaxTxtCount;
		
		m_TownTxt.RemoveRange(0, APiece);
	}
	
	#region Text Symbols
	
	/// <summary>
	/// Removes [l] and [/l] tags in place. After a removal pos stays put to test the character
	/// shifted into it. For example, "a[l]b[/l]" removes "[l]" at 1, checks "b", then removes
	/// "[/l]" at 2, giving "ab".
	/// </summary>
	void WrapText (ref string text)
	{
		int max = text.Length;
		int pos = 0;
		int changePos = text.Length;
		
		while (pos < changePos)
		{
			char ch = text[pos];

			if (ch == '[')
			{
				int ix = pos;

				if (ParseSymbol(text, ref ix))
				{
					text = text.Remove(pos, ix - pos);
					
					changePos = text.Length;
					continue;
				}
			}
			pos++;
		}
	}
	
	/// <summary>
	/// Matches a tag starting at index and, on success, moves index past it. It needs three
	/// characters for "[l]" and four for "[/l]". On any failure it leaves index unchanged and
	/// returns false.
	/// </summary>
	bool ParseSymbol (string text, ref int index)
	{
		int max = text.Length;
		
		if (index + 3 <= max && text[index] == '[')
		{
 			if (text[index + 2] == ']')
			{
				string one		= text.Substring(index, 3);
				
				switch (one)
				{
					case "[l]":
						index += 3;	
						return true;
				}
			}
			
			if (index + 4 > max) return false;
 			if (text[index + 3] == ']')
			{
				string two		= text.Substring(index, 4);
				
				switch (two)
				{
					case "[/l]":
						index += 4;	
						return true;
				}
			}
		}
		
		return false;
	}
	
	#endregion
	
	#region QuickChat
	
	private void QuickTxtEnable(string id, string msg)
	{
		m_txt.Remove(0, m_txt.Length);
		
		if (string.IsNullOrEmpty(id) == false)
		{
			m_txt.AppendFormat("{0} : {1}", id, msg);
		}
		else
		{
			m_txt.AppendFormat("{0}", msg);
		}
		
		// Truncation counts tag characters, since tags are stripped later. A 60-character line
		// becomes 50 plus "..", and exactly 50 still gets "..".
		if (m_txt.Length >= 50)
		{
			m_txt.Remove(50, m_txt.Length - 50);
			m_txt.Append("..");
		}
		
		EnableQuickLabel(m_txt.ToString());
	}
	
	private void EnableQuickLabel(string info)
	{
		// With no mode there is no button bar to update. Otherwise the preview goes to whichever
		// of the town or game UI matches the mode and exists.
		if (ZenriMexMgr.ModeID == ClientMode.None)
			return;
		
		WrapText(ref info);
		
		if (ZenriMexMgr.ModeID == ClientMode.InTown && UIStateMachine.StaticUIMachine.TownUI != null)
			UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.ChatTextSet(info);
		
		if (ZenriMexMgr.ModeID == ClientMode.InGame && UIStateMachine.StaticUIMachine.GameUI != null)
			UIStateMachine.StaticUIMachine.GameUI.GameBtnMgr.ChatTextSet(info);
	}
	
	#endregion
}
