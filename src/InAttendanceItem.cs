/*
 * Draws one attendance day slot. SetReward shows the icon for a reward table index. SetEmpty,
 * SetEmptyToday, SetComplete and SetToday toggle the overlay sprites and labels. Init hides every
 * overlay and all three icon kinds, so a state method that calls Init must run before SetReward,
 * as InAttendance does. Clicks are forwarded to the owning InAttendance.
 */
using System;
using UnityEngine;
using ZenriMex;
using ProtoData;

public class InAttendanceItem : MonoBehaviour
{
    [Serializable]
    public struct ETC_Icon
    {
        public GameObject Parent;
        public UISprite Icon;
        public UILabel Info;
    }
    public UISprite m_Dis;
    public UISprite m_Seal;
    public UILabel m_Complete;
    public UILabel m_Today;
    public UISprite m_TodayBack;

    public ETC_Icon etcIcon;
    public TownInvenSummonIcon summonIcon;
    public TownInvenItemIcon itemIcon;


    [HideInInspector]
    public InAttendance m_AttendMgr;

    private enum eState
    {
        None = 0,
        Complete,
        Today
    }

    /// <summary>
    /// Fetched in Init, so SetToday needs Init to have run on this slot first.
    /// </summary>
    private Animation m_Anim;
    /// <summary>
    /// Reused for the count text so each refresh does not allocate a new builder.
    /// </summary>
    System.Text.StringBuilder m_txt = new System.Text.StringBuilder();

    private void Init()
    {
        NGUITools.SetActive(m_Dis.gameObject, false);
        NGUITools.SetActive(m_Seal.gameObject, false);
        NGUITools.SetActive(m_Complete.gameObject, false);
        NGUITools.SetActive(m_Today.gameObject, false);
        NGUITools.SetActive(m_TodayBack.gameObject, false);
        NGUITools.SetActive(etcIcon.Parent, false);
        NGUITools.SetActive(summonIcon.gameObject, false);
        NGUITools.SetActive(itemIcon.gameObject, false);
        if(m_Anim == null)
            m_Anim = GetComponent<Animation>();

    }

    /// <summary>
    /// Summons and item rewards pass the entry's m_Count as the proto ID, while other types use
    /// m_VLID. Each branch enables only its own icon.
    /// </summary>
    public void SetReward(int idx)
    {
        RWDListProtoInfo pInfo = RWDListProto.GetInfo(idx);

        if(pInfo.m_Type == eRewardType.Summons)
        {
            SummonsProtoInfo info = SummonsProto.GetSummonsInfo(pInfo.m_Count);

            summonIcon.SummonIconProtoSet( info, 0);
            NGUITools.SetActive(summonIcon.gameObject, true);

            return;
        }
        else if( pInfo.m_Type == eRewardType.Item)
        {
            Item itemInfo = new Item(new ItemInfo() { m_KindID = pInfo.m_Count });
            itemIcon.ItemIconSet(itemInfo, 0, string.Empty);
            NGUITools.SetActive(itemIcon.gameObject, true);
            return;
        }

        string spirit_icon = string.Empty;
        string atlasType = string.Empty;
        string itemName = string.Empty;
        // Overwritten by the out argument of the following call.
        UIAtlas sprAtlas = new UIAtlas();

        eRewardType type = pInfo.m_Type;
        int vlID = pInfo.m_VLID;
        string increaseType = string.Empty;

        CommFunc.SummonItemEtcNGUIDataInfo(type, vlID, out spirit_icon, out itemName, out atlasType, out sprAtlas, out increaseType);


        // Ticket rewards show the ticket text alone; others show the count, e.g. count 5 gives
        // "x5".
        if (type == eRewardType.SummonsTkt || type == eRewardType.ItemTkt)
        {
            etcIcon.Info.text = increaseType;
        }
        else
        {
        
            m_txt.Remove(0, m_txt.Length);
            m_txt.AppendFormat("x{0}", pInfo.m_Count);
            etcIcon.Info.text = m_txt.ToString(); //f"x{0}"
        }
        
        etcIcon.Icon.atlas = sprAtlas;
        etcIcon.Icon.spriteName = spirit_icon;
        
        NGUITools.SetActive(etcIcon.Parent, true);
    }
    /// <summary>
    /// A past day: seal and completed label over a cleared slot.
    /// </summary>
    public void SetComplete()
    {
        Init();
        NGUITools.SetActive(m_Seal.gameObject, true);
        NGUITools.SetActive(m_Complete.gameObject, true);
        NGUITools.SetActive(m_Today.gameObject, false);
    }

    /// <summary>
    /// Adds the seal and today markers without calling Init, so the existing icons stay. Then it
    /// starts the default clip immediately, which needs an Animation with a default clip.
    /// </summary>
    public void SetToday()
    {
        NGUITools.SetActive(m_Seal.gameObject, true);
        NGUITools.SetActive(m_Today.gameObject, true);
        NGUITools.SetActive(m_Complete.gameObject, false);
        NGUITools.SetActive(m_TodayBack.gameObject, true);
        m_Anim.PlayQueued(m_Anim.clip.name, QueueMode.PlayNow);
    }

    public void SetEmpty()
    {
        Init();
        NGUITools.SetActive(m_Dis.gameObject, true);
    }

    /// <summary>
    /// Today's slot before its reward is claimed: dimmed like an empty day, with the today
    /// background shown.
    /// </summary>
    public void SetEmptyToday()
    {
        Init();
        NGUITools.SetActive(m_Dis.gameObject, true);
        NGUITools.SetActive(m_TodayBack.gameObject, true);
    }

    /// <summary>
    /// NGUI click callback; m_AttendMgr is set by InAttendance.SetAttendance.
    /// </summary>
    private void OnClick()
    {
        m_AttendMgr.OnCliceReward();
    }
}
