/*
 * Shows one reward's icon and description, and sends a reward claim when clicked. Summons and item
 * rewards treat the value as a proto ID. Any other type uses the value as a key into GMS_RWD and
 * gets its icon and text from CommFunc. OnClick shows the loading overlay and requests the reward
 * for ITemID; OnComplete hides the background collider.
 */
using UnityEngine;
using System.Text;
using ZenriMex;
using ProtoData;

public class Popup_EventRewards : MonoBehaviour {

	public int ITemID
	{ get; set; }
	
	public TownInvenSummonIcon m_SummonIcon;
	public TownInvenItemIcon m_ItemIcon;
	public InEventLogin.ETC_Icon m_ETCIcon;
	public UILabel m_ulInfo;
	
	public BoxCollider m_Background;

	private StringBuilder m_txt = new StringBuilder();
	
	void Awake()
	{
	}

	public void SetRewardInfo(int rewardType, int rewarValue)
	{
		NGUITools.SetActive (m_ETCIcon.Parent.gameObject, false);
		NGUITools.SetActive (m_SummonIcon.gameObject, false);
		NGUITools.SetActive (m_ItemIcon.gameObject, false);
		
		// The cast keeps only the low 8 bits, so 258 would select type 2.
		switch ((eRewardType)((byte)rewardType))
		{
		case eRewardType.Summons:
		{
			SummonsProtoInfo sInfo = SummonsProto.GetSummonsInfo(rewarValue);
			Summons summon = new Summons(new SummonsInfo(){m_KindID = sInfo.ID});
			m_SummonIcon.SummonIconSet(summon, sInfo.ID, true);

			m_ulInfo.text = sInfo.DescShort;

			NGUITools.SetActive(m_SummonIcon.gameObject, true);
			break;
		}
		case eRewardType.Item:
		{
			ItemProtoInfo iInfo = ItemProto.GetItemInfo(rewarValue);
			Item item = new Item(new ItemInfo(){m_KindID = iInfo.m_ID});
			m_ItemIcon.ItemIconSet(item, item.KindID, string.Empty);

			m_ulInfo.text = iInfo.m_desc_Short;
			NGUITools.SetActive(m_ItemIcon.gameObject, true);
			break;
		}
		default:
		{
			string etcName = string.Empty;
			string info = string.Empty;
			string descInfo = string.Empty;

			// This placeholder atlas is replaced by the out argument of SummonItemEtcNGUIDataInfo.
			UIAtlas atlas = new UIAtlas();
			
			eRewardType eType = eRewardType.None;
			int nID = 0;
			GMS_RWD.GMSRwd rData = GMS_RWD.GetEventGMSSell(rewarValue);

			eType = rData.m_GMS_RWD_Type;
			nID = rData.m_ID_VL;
			
			m_txt.Remove(0,m_txt.Length);
			// For example, an amount of 500 becomes "X500".
			m_txt.AppendFormat("X{0}",rData.m_GMS_VL);
			string downTimeStr = string.Empty;
			
			CommFunc.SummonItemEtcNGUIDataInfo(eType, nID,
			                                   out info, out descInfo, out etcName,
			                                   out atlas, out downTimeStr);
			
			m_ulInfo.text = descInfo;
			
			m_ETCIcon.Icon.atlas = atlas;
			m_ETCIcon.Icon.spriteName = info;

			// Ticket rewards show the time string from CommFunc in place of the amount.
			if (eType == eRewardType.SummonsTkt || eType == eRewardType.ItemTkt) {
				m_ETCIcon.Info.text = downTimeStr;
			}
			else {
				m_ETCIcon.Info.text = m_txt.ToString ();
			}

			NGUITools.SetActive (m_ETCIcon.Parent, true);
			break;
		}
		}
	}
	
	public void OnClick()
	{
		UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);
		ArdorServerCaller.Instance.C2S_EventRewardReq(ITemID);
	}

	public void OnComplete()
	{
		if (m_Background != null) {
			NGUITools.SetActive (m_Background.gameObject, false);
		}
	}
}
