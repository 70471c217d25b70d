/*
 * Shows the result panel for one summon. SetResultFunc resets the panel through Init, fills its
 * labels and icons from the summon and its proto tables, spawns a rank-dependent illustration
 * effect and starts the TopLeftAnimPlay coroutine, which plays the intro, rank and star animations
 * over time. CloseFunc undoes what SetResultFunc made visible: it destroys the illustration, hides
 * the panel and both fade overlays, and stops the TownUI visual for the stored kind ID.
 * m_Attribute is an attribute-info popup that is found or created once under the UI root and shown
 * on demand.
 */
using ZenriMex;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ProtoData;

public class InStoreResultSummon : MonoBehaviour
{
	public UIButton ExitBtn;
	public Animation DecoAnim;
	public Animation CloseAnim;
	public Animation[] RankAnim;
	public Animation[] StarAnim;
	public GameObject StarGroup;
	/// <summary>
	/// Filled lazily by Init from StarGroup's UISprite children; the coroutine restyles all of
	/// them, so Init must run before it.
	/// </summary>
	private UISprite[] StarSprite;

	/// <summary>
	/// Found or added once by Init and kept hidden until AttributeInfoFunc shows it; it stays null
	/// if StaticUIMachine was null when Init ran.
	/// </summary>
	private TownInvenAttributeInfo m_Attribute;
	public GameObject AttributeObj;

	public UILabel TitleT;
	public UILabel SummonDescText;
	public UISprite ValueSprite;
	public UILabel ValueText;

	[System.Serializable]
	public struct SkillInfo
	{
		public UISlider LvSlider;
		public UILabel LvPersent;

		public UISlider ReinforcePer;
		public UILabel ReinforceTxt; 
		public UILabel ReinforceNow; 
		public UILabel ReinforceFull; 

		public UILabel ATTValue;
		public UILabel DEFValue;
		public UILabel HPValue;
		public UILabel LUCValue;

		public UISprite ActiveIcon;
		public UISprite[] LeaderIcons;

		public UILabel ActiveSkillDesc;
		public UILabel LeaderSkillDesc;

		public UISprite[] ClassIcon;
		public UILabel ClassDesc;

		public UISprite[] TypeIcon;
		public UILabel TypeDesc;
	}

	public SkillInfo SummonInfo;

	/// <summary>
	/// Walks every Transform under rootEvnet_Child, inactive ones included, and returns the first
	/// TownInvenAttributeInfo it finds, or null; an existing popup is reused before a new one is
	/// added.
	/// </summary>
	private TownInvenAttributeInfo AttributeInfoFind()
	{
		var trs = UIStateMachine.StaticUIMachine.rootEvnet_Child.gameObject.GetComponentsInChildren<Transform>(true);

		for (int i = 0; i < trs.Length; i++ )
		{
			TownInvenAttributeInfo obj = trs[i].GetComponent<TownInvenAttributeInfo>();

			if (obj != null) return obj;
		}
		return null;
	}

	void Init()
	{
		if (UIStateMachine.StaticUIMachine != null && m_Attribute == null)
		{
			m_Attribute = AttributeInfoFind();
			
			if (m_Attribute == null)
			{
				m_Attribute = NGUITools.AddChild(UIStateMachine.StaticUIMachine.rootEvnet_Child.gameObject, AttributeObj).GetComponent<TownInvenAttributeInfo>();
			}

			// The popup starts hidden whether it was found or just added.
			NGUITools.SetActive(m_Attribute.gameObject, false);
		}

		if (StarSprite == null)
		{
			StarSprite = StarGroup.GetComponentsInChildren<UISprite>();
		}

		// All rank and star animation objects are hidden so that only the ones for the new rank
		// are turned back on by the coroutine.
		for (byte i = 0; i < RankAnim.Length; i++ )
		{
			NGUITools.SetActive(RankAnim[i].gameObject, false);
		}

		for (byte i = 0; i < StarAnim.Length; i++ )
		{
			NGUITools.SetActive(StarAnim[i].gameObject, false);
		}

		SummonInfo.ActiveSkillDesc.text = string.Empty;
		SummonInfo.LeaderSkillDesc.text = string.Empty;
		SummonInfo.ClassDesc.text = string.Empty;
		SummonInfo.TypeDesc.text = string.Empty;

		// Reinforcement resets to zero of one; SetResultFunc then overwrites only the total with
		// fullReinforce.
		SummonInfo.ReinforcePer.value = 0f;
		SummonInfo.ReinforceTxt.text = "0%";
		SummonInfo.ReinforceNow.text = "0";
		SummonInfo.ReinforceFull.text = "/1";

		for (byte i = 0; i < SummonInfo.LeaderIcons.Length; i++)
		{
			NGUITools.SetActive(SummonInfo.LeaderIcons[i].gameObject, false);
		}

		for (byte i = 0; i < SummonInfo.ClassIcon.Length; i++)
		{
			NGUITools.SetActive(SummonInfo.ClassIcon[i].gameObject, false);
		}

		for (byte i = 0; i < SummonInfo.TypeIcon.Length; i++)
		{
			NGUITools.SetActive(SummonInfo.TypeIcon[i].gameObject, false);
		}
	}

	public void SetResultFunc(Summons summon)
	{
		// A null summon returns before anything is shown.
		if (summon == null) return;
		Init();

		gameObject.SetActive(true);
		// Both fade overlays are switched on here and switched off only in CloseFunc.
		NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, true);
		NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadePageEvent.gameObject, true);
		Init();

		SummonInfo.ReinforceFull.text = string.Concat("/", summon.fullReinforce);

		// Each of these lookups may return null, and each block below checks its own result, so a
		// missing row leaves that part as Init or the previous display left it.
		SummonsProtoInfo tableInfo = SummonsProto.GetSummonsInfo(summon.KindID);
		SkillUpProtoInfo skillInfo = SummonsSkillUpProto.GetInfo(summon.KindID, summon.skillLevel);
		SummonsBFSKillInfo leaderinfo = ProtoData.SummonsBFSkillProto.GetBFSkillInfo(summon.leaderSkill);

		StringBuilder createStr = new StringBuilder();
		// Remove(0, Length) empties the builder; the same builder is reused for the active skill,
		// the leader skill and the title.
		createStr.Remove(0, createStr.Length);

		if (skillInfo != null)
		{
			SkillProtoInfo skill = SummonsSkillProto.GetInfo(skillInfo.m_ActiveSkillID1);
			if (skill != null)
			{
				createStr.AppendFormat("{0}\n{1}", skill.m_Name, skill.m_Desc);
			}
		}
		SummonInfo.ActiveSkillDesc.text = createStr.ToString().Replace("\\n", "\n");

		createStr.Remove(0, createStr.Length);
		if (leaderinfo != null)
		{
			createStr.AppendFormat("{0}\n{1}", leaderinfo.m_Name, "Desc");
			// Index 1 marks a summon with a leader skill and index 0 one without, so LeaderIcons
			// needs at least two entries.
			NGUITools.SetActive(SummonInfo.LeaderIcons[1].gameObject, true);
		}
		else
		{
			NGUITools.SetActive(SummonInfo.LeaderIcons[0].gameObject, true);
		}
		SummonInfo.LeaderSkillDesc.text = createStr.ToString().Replace("\\n", "\n");

		if (tableInfo != null)
		{
			// Element 1 to 6 maps to TypeIcon[Element-1], e.g. Element 3 lights TypeIcon[2]; the
			// switch sets the matching fixed label.
			NGUITools.SetActive(SummonInfo.TypeIcon[tableInfo.Element - 1].gameObject, true);
			switch (tableInfo.Element)
			{
				case 1: SummonInfo.TypeDesc.text = "바람의 속성"; break;
				case 2: SummonInfo.TypeDesc.text = "불의 속성"; break;
				case 3: SummonInfo.TypeDesc.text = "물의 속성"; break;
				case 4: SummonInfo.TypeDesc.text = "땅의 속성"; break;
				case 5: SummonInfo.TypeDesc.text = "어둠의 속성"; break;
				case 6: SummonInfo.TypeDesc.text = "빛의 속성"; break;
			}

			// Types 1 to 3 have a ClassIcon at Type-1; type 4 gets a description but no icon.
			if (tableInfo.Type < 4)
			{
				NGUITools.SetActive(SummonInfo.ClassIcon[tableInfo.Type-1].gameObject, true);
			}
			switch (tableInfo.Type)
			{
				case 1: SummonInfo.ClassDesc.text = "전사 장착 시\n..".Replace("\\n", "\n"); break;
				case 2: SummonInfo.ClassDesc.text = "법사 장착 시\n..".Replace("\\n", "\n"); break;
				case 3: SummonInfo.ClassDesc.text = "궁사 장착 시\n..".Replace("\\n", "\n"); break;
				case 4: SummonInfo.ClassDesc.text = "공통 장착 시\n..".Replace("\\n", "\n"); break;
			}

			createStr.Remove(0, createStr.Length);
			createStr.AppendFormat("Lv.{0} {1}", summon.Level, tableInfo.Name);
			TitleT.text = createStr.ToString();

			SummonDescText.text = tableInfo.DescFull;

			// n0 adds group separators and drops decimals, so an ATK of 12345 reads 12,345 under
			// an English culture.
			SummonInfo.ATTValue.text = string.Format("{0:n0}", summon.ATK);
			SummonInfo.DEFValue.text = string.Format("{0:n0}", summon.DEF);
			SummonInfo.HPValue.text = string.Format("{0:n0}", summon.HP);
			SummonInfo.LUCValue.text = string.Format("{0:n0}", summon.LUC);
		}

		// Saved so that CloseFunc, which gets no summon, can switch off the same TownUI visual.
		m_nVisualSumID = summon.KindID;
		UIStateMachine.StaticUIMachine.TownUI.EventAnimFunc(m_nVisualSumID, true);
		
		// The previous illustration is destroyed first, so at most one exists at a time.
		if (Effect_Illust != null)
		{
			Destroy(Effect_Illust);
			Effect_Illust = null;
		}

		// Ranks up to 4 share one prefab, and ranks 5 and 6 each have their own; rank 7 or above
		// creates no illustration.
		if (summon.Rank <= 4)
		{
			Effect_Illust = Instantiate(Effect_Illust_1_4, Effect_Target.position, Quaternion.identity) as GameObject;
		}
		else if (summon.Rank == 5)
		{
			Effect_Illust = Instantiate(Effect_Illust_5, Effect_Target.position, Quaternion.identity) as GameObject;
		}
		else if (summon.Rank == 6)
		{
			Effect_Illust = Instantiate(Effect_Illust_6, Effect_Target.position, Quaternion.identity) as GameObject;
		}

		if (Effect_Illust != null)
		{
			// Every child, inactive ones included, goes to layer 19, the same layer that
			// TopLeftAnimPlay gives the detail effects.
			foreach (var trans in Effect_Illust.GetComponentsInChildren<Transform>(true))
			{
				trans.gameObject.layer = 19;
			}
		}

		// Started by name, with the summon as its single argument.
		StartCoroutine("TopLeftAnimPlay", summon);
	}

	public Transform Effect_Target;
	public GameObject Effect_Illust_1_4;
	public GameObject Effect_Illust_5;
	public GameObject Effect_Illust_6;

	public Transform Detail_Target_1;
	public Transform Detail_Target_2;
	public GameObject Detail_Effect_1;
	public GameObject Detail_Effect_2; 

	private GameObject Effect_Illust;

	/// <summary>
	/// Plays the intro decoration, waits about 0.2 seconds of frame time, adds the two detail
	/// effects, then plays the close and rank animations and reveals one star roughly every 0.2
	/// seconds.
	/// </summary>
	IEnumerator TopLeftAnimPlay(Summons summon)
	{
		DecoAnim.PlayQueued("SDetailIntroDeco");
		float passT = 0f;

		while (passT < 0.2f)
		{
			passT += Time.deltaTime;
			yield return null;
		}


		var obj_1 = NGUITools.AddChild(Detail_Target_1.gameObject, Detail_Effect_1);
		foreach (var trans in obj_1.GetComponentsInChildren<Transform>(true))
		{
			trans.gameObject.layer = 19;
		}

		var obj_2 = NGUITools.AddChild(Detail_Target_2.gameObject, Detail_Effect_2);
		foreach (var trans in obj_2.GetComponentsInChildren<Transform>(true))
		{
			trans.gameObject.layer = 19;
		}

		StringBuilder CloseAniString = new StringBuilder();
		CloseAniString.Remove(0, CloseAniString.Length);
		
		// The clip is chosen by rank plus 2, capped at 9: rank 3 plays STROpen5, and rank 8 would
		// give 10 and so plays STROpen9.
		int openRank = summon.Rank + 2;
		if (openRank > 9)
		{
			openRank = 9;
		}

		CloseAniString.AppendFormat("STROpen{0}", openRank);

		CloseAnim.PlayQueued(CloseAniString.ToString(), QueueMode.PlayNow);


		// RankAnim is indexed by Rank-1, so Rank must lie between 1 and RankAnim.Length.
		NGUITools.SetActive(RankAnim[summon.Rank - 1].gameObject, true);
		RankAnim[summon.Rank - 1].wrapMode = WrapMode.Once;
		RankAnim[summon.Rank - 1].PlayQueued(RankAnim[summon.Rank - 1].clip.name, QueueMode.PlayNow);

		CloseAniString.Remove(0, CloseAniString.Length);
		
		// Ranks of 7 and above switch every star to the second sprite and cap the star count at
		// six.
		int RankP = summon.Rank;
		if (RankP >= 7)
		{
			RankP = 6;
			for (byte i = 0; i < StarSprite.Length; i++)
			{
				StarSprite[i].spriteName = "icon_star_summon2";
			}
		}
		else
		{
			for (byte i = 0; i < StarSprite.Length; i++)
			{
				StarSprite[i].spriteName = "icon_star_summon";
			}
		}

		passT = 0f;
		int count = 0;
		// starP is the first star's x, chosen so the row is centred on 0 with 16-unit spacing:
		// RankP 5 gives -32, with stars at -32, -16, 0, 16 and 32; RankP 4 gives -24, with stars
		// at -24, -8, 8 and 24.
		float starP = ((RankP % 2) != 0) ? (RankP / 2) * -16f : ((RankP / 2) * -16f) + 8f;

		NGUITools.SetActive(StarAnim[count].gameObject, true);
		StarAnim[count].PlayQueued(StarAnim[count].clip.name, QueueMode.PlayNow);
		StarAnim[count].transform.localPosition = new Vector3(starP + (count * 16f), 0f, 0f);

		while (true)
		{
			// passT accumulates frame time, so each further star appears a little over 0.2 seconds
			// after the one before.
			if (passT > 0.2f)
			{
				count++;

				// Stops once `count` reaches the capped rank, so the number of stars shown equals
				// the rank, at most 6.
				if (count >= RankP)
				{
					yield break;
				}

				passT = 0f;
				NGUITools.SetActive(StarAnim[count].gameObject, true);
				StarAnim[count].transform.localPosition = new Vector3(starP + (count * 16f), 0f, 0f);
				StarAnim[count].wrapMode = WrapMode.Once;
				StarAnim[count].PlayQueued(StarAnim[count].clip.name, QueueMode.PlayNow);
			}

			passT += Time.deltaTime;
			yield return null;
		}
	}

	public void GachaFunc()
	{
		CloseFunc();
	}

	public void AttributeInfoFunc()
	{
		// Relies on Init having set m_Attribute.
		NGUITools.SetActive(m_Attribute.gameObject, true);
	}

	public void CloseFunc()
	{
		if (Effect_Illust != null)
		{
			Destroy(Effect_Illust);
			Effect_Illust = null;
		}

		gameObject.SetActive(false);
		// Uses the kind ID saved by SetResultFunc; before any result is shown it is still -1.
		UIStateMachine.StaticUIMachine.TownUI.EventAnimFunc(m_nVisualSumID, false);
		NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, false);
		NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadePageEvent.gameObject, false);
	}

	[HideInInspector]
	public Container_Store store;
	private int m_nVisualSumID = -1;
}
