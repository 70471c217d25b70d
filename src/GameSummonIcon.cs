/*
 * Fills one summon-creature icon from the summons tables: portrait sprite, skill icon, level,
 * reinforce value, rank stars, element badge, leader marker and class marker. SummonIconSet calls
 * Init first, so a reused icon keeps none of the previous creature's state. It also stores the
 * creature's element and active skill id, which AttributeSFXOnOff checks before it will show its
 * particle effect, so SummonIconSet has to run before that effect can appear. BossSFXOnOff
 * separately shows or hides a looping boss animation.
 */
using UnityEngine;
using ZenriMex;
using SmoothMoves;

public class GameSummonIcon : MonoBehaviour {
    public delegate void VoidFunc(int idx);

    public UISprite         Icon;
    public UISprite         skill;                  // skill Icon

    public UILabel          level;

    public UILabel          reinforce;              // reinforce Value

    public UISprite         select;
    public UISprite[]       stars;
    /// <summary>
    /// Indexed by element as SummonIconSet maps it: 0 Wind, 1 Fire, 2 Water, 3 Earth, 4 Dark, 5
    /// Light.
    /// </summary>
    public UISprite[]       AttriIconSet;           // 0 ~ 5

    public string           AttriSFXName;
    /// <summary>
    /// Hex colour strings indexed 0 Wind, 1 Water, 2 Fire, 3 Earth, 4 Dark, 5 Light, which is a
    /// different order from AttriIconSet; AttributeSFXOnOff reads each one as three digit pairs.
    /// </summary>
    public string[]         AttriSFXColor;

    /// <summary>
    /// Created on the first AttributeSFXOnOff call as a child of this icon; m_AttriParent is the
    /// instantiated object that is shown or hidden.
    /// </summary>
    ParticleSystem          m_AttriSFX;
    GameObject              m_AttriParent;

    public Animation        BossAnim;
    public UISprite[]       LeaderSet;
    public UILabel[]        EquipSet;
    public UISprite[]       ClassSet;
    
    public VoidFunc clickFunc;
    /// <summary>
    /// Slot index passed to SummonIconSet; Init resets it to -1.
    /// </summary>
    [HideInInspector]
    public int idx = -1;

    /// <summary>
    /// Both stay -1 until SummonIconSet loads a creature, and AttributeSFXOnOff returns early while
    /// either is -1.
    /// </summary>
    int                     m_nType = -1;
    int                     m_nSkillActiveID = -1;
    System.Text.StringBuilder m_txt = new System.Text.StringBuilder();

    #region Common

    /// <summary>
    /// Blanks the icon by hiding every marker and clearing the atlas, texts and state; skill,
    /// reinforce, select and BossAnim are null-checked, while the arrays, Icon and level must be
    /// assigned.
    /// </summary>
    void Init()
    {
        for(byte i = 0; i < LeaderSet.Length; ++i)
            NGUITools.SetActive(LeaderSet[i].gameObject, false);

        for(byte i = 0; i < EquipSet.Length; ++i)
            NGUITools.SetActive(EquipSet[i].gameObject, false);

        for(byte i = 0; i < ClassSet.Length; ++i)
            NGUITools.SetActive(ClassSet[i].gameObject, false);

        for(byte i = 0; i < AttriIconSet.Length; ++i)
            NGUITools.SetActive(AttriIconSet[i].gameObject, false);

        for(byte i = 0; i < stars.Length; ++i)
            NGUITools.SetActive(stars[i].gameObject, false);

        Icon.atlas = null;
        if (skill != null)
            NGUITools.SetActive(skill.gameObject, false);

        level.text = string.Empty;
        if (reinforce != null)
            reinforce.text = string.Empty;
        if (select != null)
            NGUITools.SetActive(select.gameObject, false);
        if (BossAnim != null)
            NGUITools.SetActive(BossAnim.gameObject, false);

        idx = -1;
        m_nType = -1;
        m_nSkillActiveID = -1;
    }

    /// <summary>
    /// With kindID 0 or below, or a kind missing from the table, the icon stays blank after Init
    /// and only idx is kept. When a Summons is passed, the skill icon and level come from its skill
    /// level and Level; otherwise skill level 1 is used and the level label stays empty.
    /// </summary>
    public void SummonIconSet(int idx, int kindID = 0, Summons summon = null)
    {
        Init();
        this.idx = idx;
        if (kindID > 0)
        {
            ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(kindID);
            if (info == null) return;
            Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(info.ID);
            Icon.spriteName = info.File1;

            if (summon != null)
            {
                string _name, _full = string.Empty;
                if (skill != null)
                {
                    NGUITools.SetActive(skill.gameObject, true);
                    CommFunc.SkillIconNGUIData(summon.KindID, summon.skillLevel, ref skill, out _name, out _full);
                }

                // The active skill id comes from the skill-up row for this kind at this skill
                // level.
                ProtoData.SkillUpProtoInfo Skillinfo = ProtoData.SummonsSkillUpProto.GetInfo(summon.KindID, summon.skillLevel);
                ProtoData.SkillProtoInfo _Skillinfo = ProtoData.SummonsSkillProto.GetInfo(Skillinfo.m_ActiveSkillID1);

                level.text = "Lv." + summon.Level;
                // Caps the shown level at the level that the kind's maximum experience reaches in
                // the user level table; a creature at level 60 whose max experience maps to 50
                // shows "Lv.50".
                int maxExp = ProtoData.SummonsProto.GetMaxExp(summon.KindID);
                int maxLevel = ProtoData.UserLevelProto.CaclLevel(maxExp);
                if (maxLevel < summon.Level)
                    level.text = "Lv." + maxLevel;
                m_nSkillActiveID = Skillinfo.m_ActiveSkillID1;
            }
            else
            {
                ProtoData.SkillUpProtoInfo Skillinfo = ProtoData.SummonsSkillUpProto.GetInfo(kindID, 1);
                ProtoData.SkillProtoInfo _Skillinfo = ProtoData.SummonsSkillProto.GetInfo(Skillinfo.m_ActiveSkillID1);

                if (skill != null)
                {
                    NGUITools.SetActive(skill.gameObject, true);
                    string _name, _full = string.Empty;
                    CommFunc.SkillIconNGUIData(kindID, 1, ref skill, out _name, out _full);
                }

                m_nSkillActiveID = Skillinfo.m_ActiveSkillID1;
            }

            // Integer division: a ReinforcePoint of 47 shows "+3".
            if (reinforce != null && summon != null)
                reinforce.text = "+" + summon.ReinforcePoint / 15;

            int rank = info.Rank;
            int attr = info.Element;
            // Element values start at 1, so m_nType is 0-based; AttributeSFXOnOff adds the one
            // back.
            m_nType = attr - 1;

            // Ranks of 7 and above use the alternate star sprite and are laid out as rank 6.
            if (info.Rank >= 7)
                rank = 6;

            // X position of the first star, chosen so the row is centred on 0 with 16 units
            // between stars: rank 3 gives -16, placing stars at -16, 0 and 16; rank 4 gives -32 +
            // 8 = -24, placing them at -24, -8, 8 and 24.
            float starsPos = (rank % 2 != 0) ? ((rank / 2) * (-16)) : (((rank / 2) * (-16)) + 8); 
            for (byte i = 0; i < stars.Length; i++)
            {
                if (info.Rank >= 7)
                    stars[i].spriteName = "icon_star_summon2";
                else
                    stars[i].spriteName = "icon_star_summon";

                // Only the first info.Rank stars, up to the length of stars, are shown and placed;
                // the rest are hidden.
                if (i < info.Rank)
                {
                    NGUITools.SetActive(stars[i].gameObject, true);
                    stars[i].transform.localPosition = new Vector3(starsPos + (i * 16), stars[i].transform.localPosition.y, 0);
                }
                else
                {
                    NGUITools.SetActive(stars[i].gameObject, false);
                }
            }

            // At most one element badge is shown, since Init hid them all; each reinforced element
            // variant shares the plain element's badge, and any other value shows none.
            switch ((eElement)attr)
            {
                case eElement.Water:
                case eElement.Water_ElementReinforce: NGUITools.SetActive(AttriIconSet[2].gameObject, true); break;
                case eElement.Fire:
                case eElement.Fire_ElementReinforce: NGUITools.SetActive(AttriIconSet[1].gameObject, true); break;
                case eElement.Wind:
                case eElement.Wind_ElementReinforce: NGUITools.SetActive(AttriIconSet[0].gameObject, true); break;
                case eElement.Earth:
                case eElement.Earth_ElementReinforce: NGUITools.SetActive(AttriIconSet[3].gameObject, true); break;
                case eElement.Dark:
                case eElement.Dark_ElementReinforce: NGUITools.SetActive(AttriIconSet[4].gameObject, true); break;
                case eElement.Light:
                case eElement.Light_ElementReinforce: NGUITools.SetActive(AttriIconSet[5].gameObject, true); break;

            }

            // LeaderSet[1] marks a creature with a leader skill and LeaderSet[0] one without; this
            // is skipped when fewer than two markers are assigned.
            if(LeaderSet.Length >= 2)
            {
                if (info.LeaderSkill > 0)
                    NGUITools.SetActive(LeaderSet[1].gameObject, true);
                else
                    NGUITools.SetActive(LeaderSet[0].gameObject, true);
            }
                   
            // Type 1 to 3 maps to ClassSet[0] to ClassSet[2]; types of 4 and above show no class
            // marker.
            if (ClassSet.Length >= 3 && info.Type < 4)
                NGUITools.SetActive(ClassSet[info.Type - 1].gameObject, true);
        }
    }

    void Start()
    {

    }
    #endregion

    /// <summary>
    /// Once the effect exists, each call hides it and shows it again only when element matches the
    /// loaded creature's element and an active skill id is set, so passing a different element
    /// turns it off.
    /// </summary>
    public void AttributeSFXOnOff(byte element)
    {
        // Instantiates the particle prefab named by AttriSFXName once; if the name is empty or no
        // ParticleSystem is found, later calls do nothing.
        if (m_AttriSFX == null && string.IsNullOrEmpty(AttriSFXName) == false)
        {
            m_AttriParent = NGUITools.AddChild(this.gameObject,
                SingletonDontD<UIDataMgr>.Instance.GetUIParticle(AttriSFXName));
            if (m_AttriParent != null)
                m_AttriSFX = m_AttriParent.GetComponentInChildren<ParticleSystem>();
        }

        if (m_AttriSFX != null)
        {
            NGUITools.SetActive(m_AttriParent, false);

            // m_nType is the creature's element less one (SummonIconSet), -1 when none is set.
            if (m_nType == -1) return;
            if (m_nType + 1 != element) return;
            if (m_nSkillActiveID == -1) return;

            float r = 0, g = 0, b = 0;
            int nCT = 0; int nVal = 0;

            // Picks the colour string for the creature's element; Fire and Water use indices 2 and
            // 1 here, the reverse of AttriIconSet.
            char[] charA = null;
            if ((eElement)(m_nType + 1) == eElement.Fire) charA = AttriSFXColor[2].ToCharArray(0, AttriSFXColor[2].Length);
            if ((eElement)(m_nType + 1) == eElement.Water) charA = AttriSFXColor[1].ToCharArray(0, AttriSFXColor[1].Length);
            if ((eElement)(m_nType + 1) == eElement.Wind) charA = AttriSFXColor[0].ToCharArray(0, AttriSFXColor[0].Length);
            if ((eElement)(m_nType + 1) == eElement.Earth) charA = AttriSFXColor[3].ToCharArray(0, AttriSFXColor[3].Length);
            if ((eElement)(m_nType + 1) == eElement.Dark) charA = AttriSFXColor[4].ToCharArray(0, AttriSFXColor[4].Length);
            if ((eElement)(m_nType + 1) == eElement.Light) charA = AttriSFXColor[5].ToCharArray(0, AttriSFXColor[5].Length);
            // Resizes to six characters so the loop below reads exactly three digit pairs, for
            // red, green and blue.
            System.Array.Resize(ref charA, 6);
            // Each hex digit d becomes d + 1. The first digit of a pair is stored, the second
            // multiplies it, and the product divided by 256 is the channel. "FF" gives 16 * 16 /
            // 256 = 1.0, "00" gives 1 / 256, and "8F" gives 9 * 16 / 256 = 0.5625.
            for (byte i = 0; i < charA.Length; ++i)
            {
                nCT += 1;
                int D = System.Convert.ToInt32(charA[i].ToString(), 16) + 1;
                if (nCT == 2)
                {
                    nVal *= D; r = (float)nVal / 256; nVal = 0;
                }
                else if (nCT == 4)
                {
                    nVal *= D; g = (float)nVal / 256; nVal = 0;
                }
                else if (nCT == 6)
                {
                    nVal *= D; b = (float)nVal / 256; nVal = 0;
                }
                else
                    nVal = D;
            }
            m_AttriSFX.startColor = new Color(r, g, b);
            NGUITools.SetActive(m_AttriParent, true);
        }
    }

    /// <summary>
    /// Hides the effect but keeps the loaded creature's element and skill id, so a later
    /// AttributeSFXOnOff can show it again.
    /// </summary>
    public void AttributeSFXOff()
    {
        if (m_AttriSFX != null)
        {
            NGUITools.SetActive(m_AttriParent.gameObject, false);
        }
    }

    /// <summary>
    /// Shows or hides the boss animation object; when showing it, sets the default clip to loop and
    /// restarts it at once.
    /// </summary>
    public void BossSFXOnOff(bool isActive)
    {
        if (BossAnim == null) return;

        NGUITools.SetActive(BossAnim.gameObject, isActive);
        if (isActive == false) return;
        BossAnim[BossAnim.clip.name].wrapMode = WrapMode.Loop;
        BossAnim.PlayQueued(BossAnim.clip.name, QueueMode.PlayNow);
    }
}
