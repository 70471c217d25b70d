/*
 * Fills one summon or item slot of a gacha result display from proto data. It sets the icon sprite
 * and atlas, a star row or rank label, an element icon, a leader-skill marker, a class icon and a
 * skill icon. Each setter first calls Init, which hides every optional sprite, clears the icon
 * atlas and resets summon and idx, so nothing from an earlier fill stays visible. SummonIconSet
 * and SummonIconProtoSet share the rank, element, leader and class logic but differ in where they
 * get the proto and how they set the skill icon. ItemIconSet sets only the icon.
 */
using UnityEngine;

public class InGachaSummonIcon : MonoBehaviour {
    /// <summary>
    /// Set by SummonIconSet; Init and ItemIconSet clear it.
    /// </summary>
    [HideInInspector]
    public ZenriMex.Summons summon = null;

    public UISprite Icon;
    public UISprite[] stars;
    public UISprite[] AttriIconSet;
    public UISprite[] LeaderSet;
    public UILabel[] EquipSet;
    public UISprite[] ClassSet;
    public UISprite skill;
    public UILabel Ranklbl;
    /// <summary>
    /// Reset to -1 by Init; the summon setters then store the caller's index.
    /// </summary>
    public int idx = -1;
    public string ParticleName;

    void Init()
    {
        // init
        for (byte i=0; i<LeaderSet.Length; i++)
            NGUITools.SetActive( LeaderSet[i].gameObject, false );
        for (byte i=0; i<EquipSet.Length; i++)
            NGUITools.SetActive( EquipSet[i].gameObject, false );
        for (byte i=0; i<ClassSet.Length; i++)
            NGUITools.SetActive( ClassSet[i].gameObject, false );
        for (byte i=0; i<AttriIconSet.Length; i++)
            NGUITools.SetActive( AttriIconSet[i].gameObject, false );
        for (byte i=0; i<stars.Length; i++)
            NGUITools.SetActive( stars[i].gameObject, false );

        // Clearing the atlas blanks the icon when a setter returns early for missing data.
        Icon.atlas = null;
        if( skill != null ) 
        	NGUITools.SetActive( skill.gameObject, false );
		if ( Ranklbl != null)
			Ranklbl.text = string.Empty;
        summon = null;
        idx = -1;
    }

    void CallByFX()
    {
    }

    /// <summary>
    /// 소환 정보 ProtoInfo로 셋팅 (용병 뽑기에서 대상 용병만 표시할 때 사용)
    /// </summary>
    public void SummonIconProtoSet(ProtoData.SummonsProtoInfo info, int idx)
    {
        Init();
        // Returns after Init for a null info, leaving the slot blank.
        if (info == null) return;
        this.idx = idx;

        Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(info.ID);
        Icon.spriteName = info.File1;

        ProtoData.SkillProtoInfo skillInfo = ProtoData.SummonsSkillProto.GetInfo(info.ID); string skillName, skillDesc;
        if( skill != null ) {
            NGUITools.SetActive( skill.gameObject, true );
            // CommFunc fills the skill sprite for this summon ID.
            CommFunc.SkillIconNGUIData( info.ID, 1, ref skill, out skillName, out skillDesc );
        }

		int rank = info.Rank, Attri = info.Element;
		// Rank 7 is placed as if it were rank 6 for the centring offset below, but the loop still
		// activates info.Rank stars.
		if ( info.Rank >= 7 ) rank = 6;

		// Without a rank label, stars are shown 16 units apart and the start offset centres them.
		// Rank 5 gives (5/2)*-16 = -32, so stars sit at -32 to 32. Rank 4 gives -32+8 = -24, so
		// they sit at -24, -8, 8 and 24.
		if ( Ranklbl == null ) {
            // 등급
			float rank_5star = ( rank % 2 != 0 ) ? (float)( ( rank / 2) * -16 ) :
				(float)( ( rank / 2) * -16 ) + 8;
            for (byte i=0; i<stars.Length; i++)
            {
                // Rank 7 switches every star to the second sprite.
                if ( info.Rank >= 7 )
                    stars[i].spriteName = "icon_star_summon2";
				else
                	stars[i].spriteName = "icon_star_summon";

                if ( i < info.Rank )
                {
                    NGUITools.SetActive( stars[i].gameObject, true );
                    stars[i].transform.localPosition = new Vector3( rank_5star + ( i * 16 ), stars[i].transform.localPosition.y, 0 );
                }
                else NGUITools.SetActive( stars[i].gameObject, false );
            }
        } else {
			string rank_num = string.Empty;
			// With a label, ranks 1 to 7 map to D through SSS; any other value leaves the text
			// empty.
			switch ( info.Rank ) {
            case 1: rank_num = "Rank D";  break;
            case 2: rank_num = "Rank C";  break;
            case 3: rank_num = "Rank B";  break;
            case 4: rank_num = "Rank A";  break;
            case 5: rank_num = "Rank S";  break;
            case 6: rank_num = "Rank SS";  break;
            case 7: rank_num = "Rank SSS";  break;
            }
            Ranklbl.text = rank_num;
        }

        // 속성
        switch ( (ZenriMex.eElement)Attri )
        {
        // The base and reinforced forms of an element share one icon, indexed Wind 0, Fire 1,
        // Water 2, Earth 3, Dark 4, Light 5, so AttriIconSet needs six entries.
        case ZenriMex.eElement.Water: case ZenriMex.eElement.Water_ElementReinforce: NGUITools.SetActive( AttriIconSet[2].gameObject, true ); break;
        case ZenriMex.eElement.Fire: case ZenriMex.eElement.Fire_ElementReinforce: NGUITools.SetActive( AttriIconSet[1].gameObject, true ); break;
        case ZenriMex.eElement.Wind: case ZenriMex.eElement.Wind_ElementReinforce: NGUITools.SetActive( AttriIconSet[0].gameObject, true ); break;
        case ZenriMex.eElement.Earth: case ZenriMex.eElement.Earth_ElementReinforce: NGUITools.SetActive( AttriIconSet[3].gameObject, true ); break;
        case ZenriMex.eElement.Dark: case ZenriMex.eElement.Dark_ElementReinforce: NGUITools.SetActive( AttriIconSet[4].gameObject, true ); break;
        case ZenriMex.eElement.Light: case ZenriMex.eElement.Light_ElementReinforce: NGUITools.SetActive( AttriIconSet[5].gameObject, true ); break;
        }

        // 리더스킬
        if ( LeaderSet.Length >= 2 )
        {
            // LeaderSet[1] marks a summon with a leader skill and LeaderSet[0] one without; slots
            // with fewer than two entries skip this. Below, class Type 1 to 3 lights ClassSet[0]
            // to [2].
            if ( info.LeaderSkill > 0 )
                NGUITools.SetActive( LeaderSet[1].gameObject, true );
            else
                NGUITools.SetActive( LeaderSet[0].gameObject, true );
        }

        // 타입정보
        if (ClassSet.Length >= 3 && info.Type < 4)
            NGUITools.SetActive(ClassSet[info.Type - 1].gameObject, true);
    }

    /// <summary>
    /// An item in the slot (the item ten-pull): its icon from the item atlas.
    /// </summary>
    public void ItemIconSet( ZenriMex.Item item )
    {
        Init();
        this.summon = null;
        // The item proto supplies only the icon name. Init has already hidden the rank, element
        // and other sprites, and idx stays -1.
        ProtoData.ItemProtoInfo info = ProtoData.ItemProto.GetItemInfo(item.KindID);
        if (info == null) return;

        Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetItemAtlas();
        Icon.spriteName = info.m_IconName;
    }

    public void SummonIconSet( ZenriMex.Summons summon, int idx, bool notTextInfo = false )
    {
        Init();
        this.idx = idx;
        // summon is stored before the null checks, so a summon without proto data keeps its
        // reference while the slot stays blank.
        this.summon = summon;

        if (summon == null) return;
        ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(summon.KindID);
        if (info == null) return;

        Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(info.ID);
        Icon.spriteName = info.File1;

        ProtoData.SkillProtoInfo skillInfo = ProtoData.SummonsSkillProto.GetInfo(info.ID); string spriteName;
        if( skill != null ) {
            NGUITools.SetActive( skill.gameObject, true );

            spriteName = string.Empty;
            // Skill sprite names pad the type to two digits: type 3 gives icon_skill_03, type 12
            // gives icon_skill_12.
            if ( skillInfo.m_Type < 10 )
                spriteName = "icon_skill_0" + skillInfo.m_Type;
            else
                spriteName = "icon_skill_" + skillInfo.m_Type;
            skill.spriteName = spriteName;
        }
        int rank = info.Rank, Attri = info.Element;
        if (info.Rank >= 7) rank = 6;

        // Star layout and rank label follow the same rules as in SummonIconProtoSet.
        if ( Ranklbl == null ) {
            // 등급
            float rank_5star = (rank % 2 != 0) ? (float)((rank / 2) * -16) :
                               (float)((rank / 2) * -16) + 8;
            for (byte i=0; i<stars.Length; i++)
            {
                if( info.Rank >= 7)
                    stars[i].spriteName = "icon_star_summon2";
                else
                    stars[i].spriteName = "icon_star_summon";

                if (i < info.Rank) {
                    NGUITools.SetActive( stars[i].gameObject, true );
                    stars[i].transform.localPosition = new Vector3( rank_5star + (i * 16), stars[i].transform.localPosition.y, 0 );
                } else NGUITools.SetActive( stars[i].gameObject, false );
            }
        } else {
            string rank_num = string.Empty;
            switch (info.Rank)
            {
            case 1: rank_num = "Rank D";  break;
            case 2: rank_num = "Rank C";  break;
            case 3: rank_num = "Rank B";  break;
            case 4: rank_num = "Rank A";  break;
            case 5: rank_num = "Rank S";  break;
            case 6: rank_num = "Rank SS";  break;
            case 7: rank_num = "Rank SSS";  break;
            }
            Ranklbl.text = rank_num;
        }

        // 속성
        switch ( (ZenriMex.eElement)Attri )
        {
        // Same element-to-icon indices as in SummonIconProtoSet.
        case ZenriMex.eElement.Water: case ZenriMex.eElement.Water_ElementReinforce: NGUITools.SetActive( AttriIconSet[2].gameObject, true ); break;
        case ZenriMex.eElement.Fire: case ZenriMex.eElement.Fire_ElementReinforce: NGUITools.SetActive( AttriIconSet[1].gameObject, true ); break;
        case ZenriMex.eElement.Wind: case ZenriMex.eElement.Wind_ElementReinforce: NGUITools.SetActive( AttriIconSet[0].gameObject, true ); break;
        case ZenriMex.eElement.Earth: case ZenriMex.eElement.Earth_ElementReinforce: NGUITools.SetActive( AttriIconSet[3].gameObject, true ); break;
        case ZenriMex.eElement.Dark: case ZenriMex.eElement.Dark_ElementReinforce: NGUITools.SetActive( AttriIconSet[4].gameObject, true ); break;
        case ZenriMex.eElement.Light: case ZenriMex.eElement.Light_ElementReinforce: NGUITools.SetActive( AttriIconSet[5].gameObject, true ); break;
        }

        // 리더스킬
        if ( LeaderSet.Length >= 2 )
        {
            if ( info.LeaderSkill > 0 )
                NGUITools.SetActive( LeaderSet[1].gameObject, true );
            else
                NGUITools.SetActive( LeaderSet[0].gameObject, true );
        }

        // 타입정보
        if ( ClassSet.Length >= 3 && info.Type < 4)
            NGUITools.SetActive( ClassSet[info.Type - 1].gameObject, true );
    }
}
