/*
 * Shows one boss or dungeon entry in a list: a title, a boss icon from the summon table, the
 * monster's element marker, and either a cost icon or a mask text. MonsterIconSet fills only the
 * display from a monster entry. BossIconSet and MultiIconSet also store idx, tableIdx and groupIdx
 * and check the user's open acts against ticket or mana cost. A locked or unaffordable entry gets
 * idx -1, so a click on it reports -1 through clickFunc. Press handling works like the friend row:
 * a release selects unless the scroll view had momentum during the press.
 */
using UnityEngine;
using ZenriMex;
using ProtoData;

public class InWorldStateItem : MonoBehaviour
{
	public delegate void VoidFunc(int idx);

	public Animation NewAnim;
	
	public UILabel Title;
	public UISprite BossIcon;
	public UISprite TicketIcon;
	public UILabel TicketCount;
	public UISprite TokenIcon;
	public UILabel TokenCount;
	
	/// <summary>
	/// One sprite per element index; only the one matching monInfo.m_MonElement is shown.
	/// </summary>
	public UISprite[] Atrris;
	
	public UISprite MaskIcon;
	public UILabel MaskT;
	public UILabel MaskDesc;
	public UISprite Select;
		
	UIDragScrollView dragItem  = null;
	UIScrollView scrollView = null;
	bool bDown = false;
	bool bScroll = false;			
	public VoidFunc clickFunc;

	/// <summary>
	/// Index reported on click; it is -1 when the entry cannot be entered.
	/// </summary>
	public int idx = -1;
	public int tableIdx = -1;
	public int groupIdx = -1;
	/// <summary>
	/// Hides every cost, mask, new and select marker, so only title, icon and element remain.
	/// </summary>
	public void MonsterIconSet(MonsterProtoInfo monInfo)
	{
		SummonsProtoInfo summoninfo = SummonsProto.GetSummonsInfo(monInfo.m_SummonsNum);
		
		Title.text = monInfo.m_MonName;	
		BossIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(summoninfo.ID);
		BossIcon.spriteName = summoninfo.File1;

		// For example, m_MonElement 2 leaves only Atrris[2] active, and a value past the array's
		// end shows none.
		for (byte i = 0; i < Atrris.Length; i++) {
			NGUITools.SetActive(Atrris[i].gameObject, false);
			if (monInfo.m_MonElement == i)
				NGUITools.SetActive(Atrris[i].gameObject, true);
		}
		
		NGUITools.SetActive(TokenIcon.gameObject, false);
		NGUITools.SetActive(TicketIcon.gameObject, false);		
		NGUITools.SetActive(TokenCount.gameObject, false);
		NGUITools.SetActive(TicketCount.gameObject, false);
		NGUITools.SetActive(MaskIcon.gameObject, false);
		NewAnim.gameObject.SetActive(false);
		NGUITools.SetActive(Select.gameObject, false);		
	}
	public void BossIconSet(int idx, BossBTLInfo bossInfo = null, bool singleIcon = false)
	{				
		// A null entry returns before idx or any label changes, so the item keeps its previous
		// content.
		if (bossInfo == null) return;
		this.idx = idx;
		// tableIdx holds the boss table ID and groupIdx its group, which is also used for the open
		// check below.
		this.tableIdx = bossInfo.m_ID;
		this.groupIdx = bossInfo.m_Group;
		
		ZenriMex.User uData = ZenriMexMgr.MyUser;
		MonsterProtoInfo monInfo = MonsterProto.GetMosterInfo(bossInfo.m_Monster1No);
		SummonsProtoInfo summoninfo = SummonsProto.GetSummonsInfo(monInfo.m_SummonsNum);
		
		Title.text = bossInfo.m_BossName;			
		if (summoninfo != null) {
			BossIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(summoninfo.ID);
			BossIcon.spriteName = summoninfo.File1;			
		}
		else
			BossIcon.atlas = null;
		
		for (byte i = 0; i < Atrris.Length; i++)
		{
			NGUITools.SetActive(Atrris[i].gameObject, false);
			if (monInfo.m_MonElement == i) 
				NGUITools.SetActive(Atrris[i].gameObject, true);
		}

		NGUITools.SetActive(TokenIcon.gameObject, false);
		NGUITools.SetActive(TicketIcon.gameObject, false);		
		NGUITools.SetActive(TokenCount.gameObject, false);
		NGUITools.SetActive(TicketCount.gameObject, false);		
		NewAnim.gameObject.SetActive(false);
		NGUITools.SetActive(Select.gameObject, false);	
		
		// Single icons skip the open and ticket checks, keeping idx and leaving the mask hidden.
		if (singleIcon) return;
		
		// The mask is shown by default and hidden only when the entry is both open and affordable.
		NGUITools.SetActive(MaskIcon.gameObject, true);
		// Openness is checked at Easy, whatever level is chosen.
		if (uData.clearedAct.IsOpenBossAct((short)bossInfo.m_Group, eGameDifficultyType.Easy)) 
        {
			// For example, holding 2 tickets when 3 are needed masks the entry and sets idx to -1,
			// while holding 3 shows "X3".
			if (uData.mana.CurTicket < bossInfo.m_NeedTicket) 
			{
				this.idx = -1;
				MaskDesc.text = "티켓\n부족".Replace("\\n", "\n");
			}
			else 
			{
				NGUITools.SetActive(MaskIcon.gameObject, false);
				NGUITools.SetActive(TicketIcon.gameObject, true);
				NGUITools.SetActive(TicketCount.gameObject, true);
				TicketCount.text = "X"+bossInfo.m_NeedTicket;
			}			
		}
		else {
			this.idx = -1;
			MaskDesc.text = "생성\n안됨".Replace("\\n", "\n");
		}	
	}
	
	/// <summary>
	/// Same layout as BossIconSet for a multi dungeon, keyed by act number for both tableIdx and
	/// groupIdx and costed in mana instead of tickets, with no single-icon mode.
	/// </summary>
	public void MultiIconSet(int idx, MultiDungeonInfo muitiInfo = null)
	{
		if (muitiInfo == null) return;
		
		this.idx = idx;
		this.tableIdx = muitiInfo.m_ActNo;
		this.groupIdx = muitiInfo.m_ActNo;
		
		ZenriMex.User uData = ZenriMexMgr.MyUser;
		// The boss monster comes from the multi dungeon generation table, looked up by act number.
		int monID = MultiDGGenProto.GetBossMonsterID(tableIdx);
		
		MonsterProtoInfo monInfo = MonsterProto.GetMosterInfo(monID);
		SummonsProtoInfo summoninfo = SummonsProto.GetSummonsInfo(monInfo.m_SummonsNum);
		
		Title.text = monInfo.m_MonName;		
		if (summoninfo != null) {
			BossIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(summoninfo.ID);
			BossIcon.spriteName = summoninfo.File1;
		}
		else
			BossIcon.atlas = null;
		
		for (byte i = 0; i < Atrris.Length; i++)
		{
			NGUITools.SetActive(Atrris[i].gameObject, false);
			if (monInfo.m_MonElement == i) 
				NGUITools.SetActive(Atrris[i].gameObject, true);
		}

		NGUITools.SetActive(TokenIcon.gameObject, false);
		NGUITools.SetActive(TicketIcon.gameObject, false);		
		NGUITools.SetActive(TokenCount.gameObject, false);
		NGUITools.SetActive(TicketCount.gameObject, false);
		NGUITools.SetActive(MaskIcon.gameObject, true);
		
		if (uData.clearedAct.IsOpenMultiAct((short)muitiInfo.m_ActNo, eGameDifficultyType.Easy))
		{
			// For example, 8 mana needed with 10 held shows "x8", and with 6 held the entry is
			// masked and idx becomes -1.
			if (uData.mana.CurMana < muitiInfo.m_NeedMP) 
			{
				this.idx = -1;
				MaskDesc.text = "마나\n부족".Replace("\\n", "\n");
			}
			else 
			{
				NGUITools.SetActive(MaskIcon.gameObject, false);
				NGUITools.SetActive(TokenIcon.gameObject, true);
				NGUITools.SetActive(TokenCount.gameObject, true);
				TokenCount.text = "x"+muitiInfo.m_NeedMP;
			}			
		}
		else {
			this.idx = -1;
			MaskDesc.text = "생성\n안됨".Replace("\\n", "\n");
		}	
		// Here Select and the new marker are cleared last, after the mask logic.
		NGUITools.SetActive(Select.gameObject, false);				
		NewAnim.gameObject.SetActive(false);
	}
	
	void Start()
	{
		dragItem = gameObject.GetComponent<UIDragScrollView>();
		if (dragItem != null)
			scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;	
	}
	
	void Update() 
	{		
		if (scrollView == null) return;
		// Momentum while the press is held turns it into a scroll.
		if (bDown && scrollView.currentMomentum != Vector3.zero) bScroll = true;
	}
	
	void OnPress(bool isDown)
	{
		if (isDown) {
			bDown= true;
		}
		else if (!isDown) {
			bDown = false;
			if (bScroll) {
				bScroll = false;
				return;
			}
			
			// Reports idx, which is -1 for masked entries.
			if (clickFunc != null) clickFunc(idx);			
		}
	}
}
