/*
 * Fills one costume inventory cell from an Item and keeps its remaining-days label current.
 * CostumeIconSet first clears every widget through Init, then loads the icon from a costume atlas
 * picked from the icon name. It then lays out the grade stars and rank sprite, writes the option
 * stat line and restarts the TickCounter coroutine. TickCounter and OnEnable share the coroutine
 * name string, so a restart never leaves two counters running. Press, scroll and click handling is
 * separate: OnClick only reports idx through clickFunc.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ZenriMex;
using ProtoData;
using UnityEngine;

public class TownInvenItemCostumeIcon : MonoBehaviour {
	public Item item;
	public UISprite Icon;

	public UISprite InfoBack;
	public UILabel Info;
	
	public UISprite Select;
	public UISprite[] StarIcons;
	public UISprite[] RankIcons;
	
	public int idx = -1;
	public GameObject m_newMark;

	public GameObject m_LimitMark;
	private UISprite m_LimitSprite;
	public UILabel m_TickCount;
	private StringBuilder m_OptionTxt = new StringBuilder();
	private StringBuilder m_txt = new StringBuilder();
	/// <summary>
	/// Last remaining-days value read by TickCounter; it is reset to 0 at each start, so a counter
	/// that never sees an item ends after one second.
	/// </summary>
	private long m_DayCount = 0;


	private UIDragScrollView dragItem;
	private UIScrollView scrollView;
	private bool bDown = false;
	private bool bScroll = false;
	public TownInven.VoidClickFunc clickFunc;

	/// <summary>
	/// A null item leaves the cell blank after Init but still stores id; an unknown KindID returns
	/// before the icon is shown or the counter restarts.
	/// </summary>
	public void CostumeIconSet(Item item = null, int id = -1)
	{
		Init();
		idx = id;

		this.item = item;
		
		if(item == null)
			return;
		ProtoData.ItemProtoInfo info = ProtoData.ItemProto.GetItemInfo(item.KindID);
		if(info == null) {
			idx = id;
			return;
		}


		NGUITools.SetActive(Icon.gameObject, true);
			
		string[] name = info.m_IconName.Split('_');
		// The fourth '_'-separated part of m_IconName must parse as an integer, or Convert.ToInt32
		// and the index throw.
		int atlasNo = System.Convert.ToInt32(name[3]);
		Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetCostumeAtlas(atlasNo) != null ? 
						SingletonDontD<UIDataMgr>.Instance.GetCostumeAtlas(atlasNo) : null;
		Icon.spriteName = info.m_IconName;


		if(StarIcons.Length > 0)
		{						
			// Centers the stars 16 units apart around x = 0: grade 3 starts at -16 (-16, 0, 16),
			// grade 4 at -32 + 8 = -24 (-24, -8, 8, 24).
			float posX = info.m_Grade % 2 == 0 ?
						info.m_Grade / 2 * -16 + 8 :
						info.m_Grade / 2 * -16;
						
			for (byte i = 0; i < StarIcons.Length; i++) 
			{
				NGUITools.SetActive(StarIcons[i].gameObject, false);
				if (i < info.m_Grade)
				{
					// Grade 7 or higher switches every shown star to the second sprite.
					if(info.m_Grade >= 7)
					{
						StarIcons[i].spriteName = "icon_star_summon2";
					}
					else
					{
						StarIcons[i].spriteName = "icon_star_summon";
					}
						
					NGUITools.SetActive(StarIcons[i].gameObject, true);
					StarIcons[i].transform.localPosition = new Vector3(posX + (i * 16), StarIcons[i].transform.localPosition.y, 0);
				}
			}
		}
		if(RankIcons.Length > 0)
		{						
			// Grade g lights RankIcons[g - 1], so the grade must lie between 1 and
			// RankIcons.Length.
			NGUITools.SetActive(RankIcons[info.m_Grade - 1].gameObject, true);
		}	

		m_OptionTxt.Remove(0, m_OptionTxt.Length);
		switch (item.optionType)
		{
			case eItemOption.ATK:
				m_OptionTxt.AppendFormat("{0} + {1}", LocalizeArdor.GetUIString("ATK", "UI_ST"), item.AtkValue);
				break;
			case eItemOption.DEF:
				m_OptionTxt.AppendFormat("{0} + {1}", LocalizeArdor.GetUIString("DEF", "UI_ST"), item.DefValue);
				break;
			case eItemOption.HP:
				m_OptionTxt.AppendFormat("{0} + {1}", LocalizeArdor.GetUIString("HP", "UI_ST"), item.HpValue);
				break;
			case eItemOption.LUC:
				m_OptionTxt.AppendFormat("{0} + {1}", LocalizeArdor.GetUIString("LUC", "UI_ST"), item.LucValue);
				break;
			default:
				m_OptionTxt.Append(string.Empty);
				break;
		}
		NGUITools.SetActive(InfoBack.gameObject, true);
		Info.text = m_OptionTxt.ToString();
		
		// StartCoroutine needs an active object; an inactive cell gets its counter from OnEnable
		// instead.
		if(gameObject.activeSelf) {
			StopCoroutine("TickCounter");
			StartCoroutine("TickCounter");
		}
	}

	private void Init() {
		item = null;
		Icon.atlas = null;
		NGUITools.SetActive(InfoBack.gameObject, false);


		if (Select != null)
			NGUITools.SetActive(Select.gameObject, false);

		if(StarIcons.Length > 0)
		{
			for (byte i = 0; i < StarIcons.Length; i++)
			{
				NGUITools.SetActive(StarIcons[i].gameObject, false);
			}
		}

		if(RankIcons.Length > 0)
		{
			for (byte i = 0; i < RankIcons.Length; i++)
			{
				NGUITools.SetActive(RankIcons[i].gameObject, false);
			}
		}

		if (m_newMark != null) {
			NGUITools.SetActive(m_newMark, false);			
		}


		if(m_LimitMark != null) {
			// The cached sprite makes the atlas assignment happen only on the first Init.
			if(m_LimitSprite == null) {
				m_LimitSprite = m_LimitMark.GetComponent<UISprite>();
				m_LimitSprite.atlas = SingletonDontD<UIDataMgr>.Instance.GetCostumeAtlas(16);
			}
			NGUITools.SetActive(m_LimitMark, false);
		}

		if(m_TickCount != null) {
			m_TickCount.text = string.Empty;
		}
	}

	//	갱신시 호출
	private void OnEnable() {
		// Unity stops coroutines when the object is deactivated, so each enable starts the counter
		// again.
		StopCoroutine("TickCounter");
		StartCoroutine("TickCounter");
	}

	//	초기화시 호출!
	private void Start()
	{
		dragItem = gameObject.GetComponent<UIDragScrollView>();
		if (dragItem != null)
		{
			scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;
		}
	}

	// Update is called once per frame
	void Update () {
		if (scrollView == null)
			return;

		if (bDown)
		{
			if (scrollView.currentMomentum != Vector3.zero)
			{
				// Marks the current press as a scroll when the scroll view moves while pressed;
				// release clears the flag.
				bScroll = true;
			}
		}
	}

	void OnPress(bool isDown)
	{
		if (isDown)
		{
			bDown = true;
		}
		else if (!isDown)
		{
			bDown = false;
			if (bScroll)
			{
				bScroll = false;
				return;
			}
		}
	}

	void OnClick()
	{
		if (clickFunc != null)
			clickFunc(idx);		
	}
	
	public void NewMarkUpdate() {
		if (m_newMark != null) {
			NGUITools.SetActive(m_newMark, false);
		}
		if (item == null)
			return;

		if (m_newMark != null) {
			NGUITools.SetActive(m_newMark, NewmarkMgr.isNewCotume(item.OID));
		}
	}

	/// <summary>
	/// Shows "&lt;days&gt;&lt;day unit&gt;" and the limit mark once a second while expireRemainDays
	/// is above 0. When it reaches 0 or below, or no item arrives within the first second, both are
	/// hidden and the loop ends.
	/// </summary>
	IEnumerator TickCounter() {
		m_DayCount = 0;

		if(m_TickCount != null) {
			m_TickCount.text = string.Empty;
		}
		else {
			yield break;
		}		
		while(true) {
			if(item == null) {
				yield return new WaitForSeconds(1f);
			}

			if(item != null) {
				m_DayCount = item.expireRemainDays;
			}

			if(m_DayCount > 0) {
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat("{0}{1}", m_DayCount, LocalizeArdor.GetUIString("TIME_DAY_UNIT_FULL", "UI_ST"));
			}
			else {
				if(m_LimitMark != null) {
					NGUITools.SetActive(m_LimitMark, false);
				}
				if(m_TickCount != null) {
					m_TickCount.text = string.Empty;
				}
				yield break;
			}

			if(m_LimitMark != null) {
				NGUITools.SetActive(m_LimitMark, true);
			}
			if(m_TickCount != null) {
				m_TickCount.text = m_txt.ToString();
			}
			yield return new WaitForSeconds(1f);			
		}
	}

}
