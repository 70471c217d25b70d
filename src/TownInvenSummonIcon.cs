/*
 * Draws one summon cell in a list, either from a prototype entry (SummonIconProtoSet) or from an
 * owned summon (SummonIconSet). Both start with Init, which hides every overlay and resets the
 * stored ids, and then light the rank, element, leader and class marks. EquipSetFunc,
 * NewMarkUpdate and ClassEquipBuffPrint add overlays afterwards, but do nothing unless
 * SummonIconSet stored a summon, because SummonIconProtoSet leaves it null. Press, scroll and
 * click callbacks work together so that a drag in a scroll view is not also taken as a click; a
 * real click passes idx to clickFunc.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ProtoData;
using ZenriMex;
using System.Text;

public class TownInvenSummonIcon : MonoBehaviour 
{
    /// <summary>
    /// Index handed back to clickFunc; it is -1 after Init or when no index is given.
    /// </summary>
    public int idx = -1;
    
	[HideInInspector]
	public Summons summon;
	public UISprite Icon;
	public UISprite skill;
	public UILabel level;
    public UILabel reinforce;

	public UISprite select;
	public UISprite[] stars;
	public UISprite[] rankSprite;
    public UISprite[] AttriIconSet;
    public UISprite[] LeaderSet;
    public UILabel[] EquipSet;
    public UISprite[] ClassSet;
    public UISprite[] ClassSetBuff;
    
	public UILabel Ranklbl;

    public GameObject RepresentSet;
    public GameObject m_newMark;
    public GameObject m_ClosenessMark;

    /// <summary>
    /// KindIdx and RanKValue mirror the shown summon's kind id and rank, and are -1 while the cell
    /// is empty.
    /// </summary>
    public int       KindIdx    = -1;
    public int       RanKValue  = -1;
	private UIDragScrollView dragItem;
	private UIScrollView scrollView;
	/// <summary>
	/// bDown is true while pressed, bScroll records that the scroll view moved during that press,
	/// and bSkipClick tells OnClick to drop the click that ends it.
	/// </summary>
	private bool bDown = false;
	private bool bScroll = false;
	private bool bSkipClick = false;
    public TownInven.VoidClickFunc clickFunc;

    StringBuilder    m_txt      = new StringBuilder();
	
    void Start ()
    {
		// Without a UIDragScrollView, scrollView stays null and Update does nothing, so no click
		// is skipped.
		dragItem = gameObject.GetComponent<UIDragScrollView>();
		if(dragItem != null)
		{
			scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;
		}
    }
	
	void Update () 
	{
		if(scrollView == null)
			return;

		// Any nonzero momentum while the press is held marks the press as a scroll.
		if(bDown && scrollView.currentMomentum != Vector3.zero)
		{
			bScroll = true;
		}
	}

	void OnPress(bool isDown)
	{
		if(isDown == true)
		{
			bDown = true;
			bSkipClick = false;
		}
		else if(isDown == false)
		{
			bDown = false;
			// On release after a scroll, the next click is flagged to be dropped and the scroll
			// flag is cleared for the next press.
			if(bScroll == true)
			{
				bSkipClick = true;
				bScroll = false;
				return;
			}
		}
	}
	void OnClick()
	{
        // The flag is cleared here so only one click is dropped; a new press also clears it.
        if (bSkipClick)
        {
            bSkipClick = false;
            return;
        }
        if (clickFunc != null)
        {
            clickFunc(idx);
        }
	}
	void Init()
	{
		// These arrays are used without null checks, while stars, rankSprite and the single
		// widgets below are checked as optional.
		for(byte i = 0; i < LeaderSet.Length; i++)
		{
			NGUITools.SetActive(LeaderSet[i].gameObject, false);
		}
		for(byte i = 0; i < EquipSet.Length; i++)
		{
			NGUITools.SetActive(EquipSet[i].gameObject, false);
		}
        for (byte i = 0; i < ClassSet.Length; i++)
        {
            NGUITools.SetActive(ClassSet[i].gameObject, false);
        }
        for (byte i = 0; i < ClassSetBuff.Length; i++)
        {
            NGUITools.SetActive(ClassSetBuff[i].gameObject, false);
        }
        for (byte i = 0; i < AttriIconSet.Length; i++)
		{
			NGUITools.SetActive(AttriIconSet[i].gameObject, false);
		}
		for(byte i = 0; i < stars.Length; i++)
		{
			if(stars[i] != null)
				NGUITools.SetActive(stars[i].gameObject, false);
		}
		for(byte i=0; i < rankSprite.Length; i++)
		{
			if(rankSprite[i] != null)
				NGUITools.SetActive(rankSprite[i].gameObject, false);
		}
		Icon.atlas = null;
		if(skill != null)
		{
			NGUITools.SetActive(skill.gameObject, false);
		}
		level.text = string.Empty;
        if(reinforce != null)
            reinforce.text = string.Empty;
		if(Ranklbl != null)
			Ranklbl.text = string.Empty;
		if(select != null)
		{
			NGUITools.SetActive(select.gameObject, false);
		}
		if(RepresentSet != null)
		{
			NGUITools.SetActive(RepresentSet, false);
		}
		if(m_newMark != null)
		{
			NGUITools.SetActive(m_newMark, false);
		}
		if( m_ClosenessMark != null ) {
			NGUITools.SetActive( m_ClosenessMark, false );
		}
		// Clearing summon makes EquipSetFunc, NewMarkUpdate and ClassEquipBuffPrint return early
		// until SummonIconSet stores one.
		summon = null;
		idx = -1;
		KindIdx = -1;
		RanKValue = -1;
	}
	public void SummonIconProtoSet(SummonsProtoInfo info, int idx = -1)
	{
		Init();
		if(info == null)
		{
			return;
		}
		
		this.idx = idx;
		KindIdx = info.ID;
		RanKValue = info.Rank;
		Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(info.ID);
		Icon.spriteName = info.File1;
		// Prototype cells show the skill at level 1, and the skill icon appears only if level 1
		// has an entry.
		SkillUpProtoInfo skillInfo = SummonsSkillUpProto.GetInfo(info.ID, 1);
		if(skillInfo != null)
		{
			NGUITools.SetActive(skill.gameObject, true);
			string spriteName;
			string szUimesh;
			CommFunc.SkillIconNGUIData(info.ID, 1, ref skill, out spriteName, out szUimesh);
		}

		int attribute = info.Element;
		
		// Without a rank label, the rank is shown as a sprite: Rank 3 activates rankSprite[2]
		// after all are hidden. With a label, Rank 3 gives "Rank B", and ranks outside 1 to 7 give
		// an empty label.
		if(Ranklbl == null)
		{
			for(byte i = 0; i < rankSprite.Length; i++)
			{
				if(rankSprite[i] != null)
					NGUITools.SetActive(rankSprite[i].gameObject, false);
			}
			if(rankSprite.Length > 0)
			{
				NGUITools.SetActive(rankSprite[(info.Rank-1)].gameObject, true);
			}
		}
		else
		{
			string rank = string.Empty;
			switch(info.Rank)
			{
			case 1:
				rank = "Rank D";
				break;
			case 2:
				rank = "Rank C";
				break;
			case 3:
				rank = "Rank B";
				break;
			case 4:
				rank = "Rank A";
				break;
			case 5:
				rank = "Rank S";
				break;
			case 6:
				rank = "Rank SS";
				break;
			case 7:
				rank = "Rank SSS";
				break;
			}
			Ranklbl.text = rank;
		}
		
		// A base element and its reinforced form share one icon; the slots are Wind 0, Fire 1,
		// Water 2, Earth 3, Dark 4 and Light 5, and any other value shows none.
		switch((eElement)attribute)
		{
		case eElement.Water:
		case eElement.Water_ElementReinforce:
			NGUITools.SetActive(AttriIconSet[2].gameObject, true);
			break;	
		case eElement.Fire:
		case eElement.Fire_ElementReinforce:
			NGUITools.SetActive(AttriIconSet[1].gameObject, true);
			break;
		case eElement.Wind:
		case eElement.Wind_ElementReinforce:
			NGUITools.SetActive(AttriIconSet[0].gameObject, true);
			break;
		case eElement.Earth:
		case eElement.Earth_ElementReinforce:
			NGUITools.SetActive(AttriIconSet[3].gameObject, true);
			break;
		case eElement.Dark:
		case eElement.Dark_ElementReinforce:
			NGUITools.SetActive(AttriIconSet[4].gameObject, true);
			break;
		case eElement.Light:
		case eElement.Light_ElementReinforce:
			NGUITools.SetActive(AttriIconSet[5].gameObject, true);
			break;
		}

		// With at least two leader sprites, index 1 marks a summon whose LeaderSkill is above 0
		// and index 0 marks one without.
		if(LeaderSet.Length >= 2)
		{
			if(info.LeaderSkill > 0)
			{
				NGUITools.SetActive(LeaderSet[1].gameObject, true);
			}
			else	
			{
				NGUITools.SetActive(LeaderSet[0].gameObject, true);
			}
		}
        // Types 1 to 3 light ClassSet[Type - 1], so Type 2 shows ClassSet[1]; Type 4 and above
        // show no class mark.
        if (ClassSet.Length >= 3)
        {
            if (info.Type < 4)
            {
                NGUITools.SetActive(ClassSet[info.Type - 1].gameObject, true);
            }
        }
    }
    public void SummonIconSet(Summons summon = null, int idx = -1, bool notTextInfo = false)
    {
        Init();
        // idx and summon are stored before the null check, so a null summon leaves an empty cell
        // that still reports its index on click.
        this.idx = idx;
        this.summon = summon;

        if (summon == null)
        {
            return;
        }

        KindIdx = summon.KindID;
        RanKValue = summon.Rank;
        SummonsProtoInfo info = SummonsProto.GetSummonsInfo(summon.KindID);
		if(info == null)
		{
			return;
		}
        Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(info.ID);
        Icon.spriteName = info.File1;
        // Uses the owned summon's skill level rather than level 1.
        SkillUpProtoInfo skillInfo = SummonsSkillUpProto.GetInfo(this.summon.KindID, this.summon.skillLevel);

        if (skillInfo != null)
        {
            NGUITools.SetActive(skill.gameObject, true);
            string spriteName;
            string szUimesh;
            CommFunc.SkillIconNGUIData(this.summon.KindID, this.summon.skillLevel, ref skill, out spriteName, out szUimesh);
        }

        if (notTextInfo)
        {
            level.text = string.Empty;
            if (reinforce != null)
                reinforce.text = string.Empty;
        }
        else
        {
            level.text = "Lv." + summon.Level;
            // The shown level is capped at the level reached by the kind's maximum experience: if
            // that comes to 50, a summon at level 55 shows "Lv.50".
            int exp = SummonsProto.GetMaxExp(summon.KindID);
            int lv = UserLevelProto.CaclLevel(exp);
            if (lv < summon.Level)
            {
                level.text = "Lv." + lv;
            }
            // Reinforce points are divided by 15 with integer division, so 47 points shows "+3".
            if (reinforce != null)
                reinforce.text = "+" + (summon.ReinforcePoint / 15);
        }

        // The rank, element, leader and class steps below match those in SummonIconProtoSet.
        int attribute = info.Element;

        if (Ranklbl == null)
        {
            for (byte i = 0; i < rankSprite.Length; i++)
            {
                if (rankSprite[i] != null)
                    NGUITools.SetActive(rankSprite[i].gameObject, false);
            }
            if (rankSprite.Length > 0)
            {
                NGUITools.SetActive(rankSprite[(info.Rank - 1)].gameObject, true);
            }
        }
        else
        {
            string rank = string.Empty;
            switch (info.Rank)
            {
                case 1:
                    rank = "Rank D";
                    break;
                case 2:
                    rank = "Rank C";
                    break;
                case 3:
                    rank = "Rank B";
                    break;
                case 4:
                    rank = "Rank A";
                    break;
                case 5:
                    rank = "Rank S";
                    break;
                case 6:
                    rank = "Rank SS";
                    break;
                case 7:
                    rank = "Rank SSS";
                    break;
            }
            Ranklbl.text = rank;
        }
        switch ((eElement)attribute)
        {
            case eElement.Water:
            case eElement.Water_ElementReinforce:
                NGUITools.SetActive(AttriIconSet[2].gameObject, true);
                break;
            case eElement.Fire:
            case eElement.Fire_ElementReinforce:
                NGUITools.SetActive(AttriIconSet[1].gameObject, true);
                break;
            case eElement.Wind:
            case eElement.Wind_ElementReinforce:
                NGUITools.SetActive(AttriIconSet[0].gameObject, true);
                break;
            case eElement.Earth:
            case eElement.Earth_ElementReinforce:
                NGUITools.SetActive(AttriIconSet[3].gameObject, true);
                break;
            case eElement.Dark:
            case eElement.Dark_ElementReinforce:
                NGUITools.SetActive(AttriIconSet[4].gameObject, true);
                break;
            case eElement.Light:
            case eElement.Light_ElementReinforce:
                NGUITools.SetActive(AttriIconSet[5].gameObject, true);
                break;
        }
        
        if( LeaderSet.Length >= 2 )
        {
            if (info.LeaderSkill > 0)
            {
                NGUITools.SetActive(LeaderSet[1].gameObject, true);
            }
            else
            {
                NGUITools.SetActive(LeaderSet[0].gameObject, true);
            }
        }
        if (ClassSet.Length >= 3)
        {
            if (info.Type < 4)
            {
                NGUITools.SetActive(ClassSet[info.Type - 1].gameObject, true);
            }
        }
        if( summon != null ) {
            User user = ZenriMexMgr.MyUser;

            // RepresentSet is shown exactly when GetMainSummonChkec returns true for this summon's
            // OID.
            if(RepresentSet != null)
            {
                NGUITools.SetActive(RepresentSet, user.GetMainSummonChkec(summon.OID));
            }
            // 친밀도 표식
            if (m_ClosenessMark != null && summon.IntimacyPer >= 100.0f) { 
				NGUITools.SetActive( m_ClosenessMark, true );
			}
        }
    }

    /// <summary>
    /// main_pvpDck picks the flag: 0 reads bEquiped, 1 reads isEquipedInMainDeck and 2 reads
    /// isEquipedInPvpDeck. Convert.ToInt32 turns the flag into 0 or 1, so EquipSet[1] shows when
    /// the flag is set and EquipSet[0] otherwise, both with the localized EQUIP text.
    /// </summary>
    public void EquipSetFunc(byte main_pvpDck = 0)
    {
        if(summon == null)
            return;
        int idx = -1;
        switch(main_pvpDck)
        {
        case 0:
            idx = Convert.ToInt32(summon.bEquiped);
            break;
        case 1:
            idx = Convert.ToInt32(summon.isEquipedInMainDeck);
            break;
        case 2:
            idx = Convert.ToInt32(summon.isEquipedInPvpDeck);
            break;
        }
        EquipSet[idx].text = LocalizeArdor.GetUIString("EQUIP", "UI_ST");
        NGUITools.SetActive(EquipSet[idx].gameObject, true);
    }
    public void NewMarkUpdate()
    {
        // The mark is hidden first so an empty cell keeps no old mark; after that it follows
        // NewmarkMgr for the summon's OID.
        if (m_newMark != null)
        {
            NGUITools.SetActive(m_newMark, false);
        }
        if (summon == null)
            return;

        if (m_newMark != null)
        {
            NGUITools.SetActive(m_newMark, NewmarkMgr.isNewSummonsOID(summon.OID));
        }
    }
    /// <summary>
    /// Runs only for an equipped summon and only when print is true. It hides all class marks and
    /// redraws one: the buff version when the summon's Type matches the main character's class
    /// (Fighter 1, Wizard 2, Archer 3), otherwise the plain one.
    /// </summary>
    public void ClassEquipBuffPrint(bool print = false)
    {
        if (summon == null)
            return;
        // 장비중인것만
        if (!summon.bEquiped)
            return;
        if (!print)
            return;
        Character mainCharacter  = ZenriMexMgr.MyUser.MainCharacter;
        SummonsProtoInfo ownSumInfo = SummonsProto.GetSummonsInfo(summon.KindID);
        if (ownSumInfo == null)
        {
            return;
        }
        for (byte i = 0; i < ClassSet.Length; i++)
        {
            NGUITools.SetActive(ClassSet[i].gameObject, false);
        }
        for (byte i = 0; i < ClassSetBuff.Length; i++)
        {
            NGUITools.SetActive(ClassSetBuff[i].gameObject, false);
        }
        m_txt.Remove(0, m_txt.Length);
        // With 30 reinforce points this builds "+[ffff00]2[-][00ff00]+1[-]", the whole-number
        // level in yellow followed by a green +1; it reaches the reinforce label only on a class
        // match.
        m_txt.AppendFormat("+[ffff00]{0}[-][00ff00]+1[-]", summon.ReinforcePoint / 15);
        // Types 4 and above return here after the marks were hidden, so they end with no class
        // mark; character kinds outside the switch also leave the marks hidden.
        if (ownSumInfo.Type >= 4) { return; }
        switch (mainCharacter.KindID)
        {
            case eCharacterKind.Fighter:
                {
                    if (ownSumInfo.Type == 1)
                    {
                        NGUITools.SetActive(ClassSetBuff[ownSumInfo.Type - 1].gameObject, true);
                        if (reinforce != null)
                            reinforce.text = m_txt.ToString();
                    }
                    else
                    {
                        NGUITools.SetActive(ClassSet[ownSumInfo.Type - 1].gameObject, true);
                    }
                }
                break;
            case eCharacterKind.Wizard:
                {
                    if (ownSumInfo.Type == 2)
                    {
                        NGUITools.SetActive(ClassSetBuff[ownSumInfo.Type - 1].gameObject, true);
                        if (reinforce != null)
                            reinforce.text = m_txt.ToString();
                    }
                    else
                    {
                        NGUITools.SetActive(ClassSet[ownSumInfo.Type - 1].gameObject, true);
                    }
                }
                break;
            case eCharacterKind.Archer:
                {
                    if (ownSumInfo.Type == 3)
                    {
                        NGUITools.SetActive(ClassSetBuff[ownSumInfo.Type - 1].gameObject, true);
                        if (reinforce != null)
                            reinforce.text = m_txt.ToString();
                    }
                    else
                    {
                        NGUITools.SetActive(ClassSet[ownSumInfo.Type - 1].gameObject, true);
                    }
                }
                break;
        }
    }
}
