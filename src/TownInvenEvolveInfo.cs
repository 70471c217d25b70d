/*
 * Shows a summon's evolution chain as a centered row of icons with arrows between them, with the
 * given summon selected first. Choosing another icon and confirming shows that summon's details in
 * the linked detail view, with a single button, and then closes this panel.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoData;
using ZenriMex;

public class TownInvenEvolveInfo : MonoBehaviour
{
	[HideInInspector]
	public TownInvenSummonDetail Detail;

	public TownInvenSummonIcon[] summonIcon;
	public UISprite[] ArrowIcon;

	public UIButton OkBtn;
	public UIButton CancelBtn;

	public void SetEvolveInfo(int ID)
	{
		Init();
		List<int> evolveList = ProtoData.SummonsEvolveProto.GetEvolveInfo(ID);

		EvolveInfoSet(ID,evolveList);

		NGUITools.SetActive(gameObject,true);
	}

	void Init()
	{
		for(byte i=0;i<summonIcon.Length;i++)
			NGUITools.SetActive(summonIcon[i].gameObject,false);		

		for(byte i=0;i<ArrowIcon.Length;i++)
			NGUITools.SetActive(ArrowIcon[i].gameObject,false);
	}

	int m_nSetID = -1;
	int m_nSelectID = -1;
	void EvolveInfoSet(int ID, List<int> evolveList)
	{
		for(byte i=0;i<summonIcon.Length;i++)
			NGUITools.SetActive(summonIcon[i].gameObject,false);
		for(byte i=0;i<ArrowIcon.Length;i++)
			NGUITools.SetActive(ArrowIcon[i].gameObject,false);

		// icon
		float fSet = (evolveList.Count%2 != 0 ? (evolveList.Count/2) * -(166) : (evolveList.Count/2) * -(166) + (166/2));

		// Icons are 166 units apart and centered on 0: three icons sit at -166, 0 and 166, and two
		// at -83 and 83.
		for(byte i=0;i<evolveList.Count;i++)
		{
			ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(evolveList[i]);			
			Summons summon =  new Summons(new SummonsInfo(){
				m_KindID = info.ID,
			});
			summonIcon[i].SummonIconSet(summon, i);
			summonIcon[i].clickFunc = OnClickIconFunc;
			summonIcon[i].transform.localPosition = new Vector3(fSet + (i * 166), 60, 0);
			NGUITools.SetActive(summonIcon[i].gameObject,true);

			// The entry that matches the given ID is recorded as the current one and clicked
			// through its handler, so it starts selected.
			if(ID == summon.KindID)
			{
				m_nSetID = i;
				summonIcon[i].clickFunc(i);
			}
		}

		// arrow
		fSet = ((evolveList.Count-1)%2 != 0 ? ((evolveList.Count-1)/2) * -(166) : ((evolveList.Count-1)/2) * -(166) + (166/2) + 1);

		// There is one arrow fewer than icons, centered the same way, so with three icons the
		// arrows sit at -82 and 84, between the icons.
		for(byte i=0;i<evolveList.Count-1;i++)
		{
			NGUITools.SetActive(ArrowIcon[i].gameObject,true);
			ArrowIcon[i].transform.localPosition = new Vector3(fSet + (i * 166), 38, 0);
		}
	}

	/// <summary>
	/// Turns off the previously selected icon's marker before marking the new one.
	/// </summary>
	void OnClickIconFunc(int id)
	{
		if(m_nSelectID > -1)
			NGUITools.SetActive(summonIcon[m_nSelectID].select.gameObject,false);

		m_nSelectID = id;
		NGUITools.SetActive(summonIcon[m_nSelectID].select.gameObject,true);

	}

	/// <summary>
	/// Does nothing when the selection is still the summon that was opened; otherwise it plays the
	/// town UI animation, shows the chosen summon's details with one confirm button, and closes.
	/// </summary>
	public void OkFunc()
	{
		if(m_nSelectID < -1)
			return;

		if(m_nSelectID == m_nSetID)
			return;

		TownInvenSummonDetail.DetailFuncSet data = new TownInvenSummonDetail.DetailFuncSet();
		data.SingleFuncSet(null, "확인", null);

		UIStateMachine.StaticUIMachine.TownUI.EventAnimFunc();

		Detail.SetSummonDetailInfo(summonIcon[m_nSelectID].summon);
		Detail.RedNotSingleFuncSet(data);

		CloseFunc();
	}

	public void CloseFunc()
	{
		NGUITools.SetActive(gameObject,false);
	}
}
