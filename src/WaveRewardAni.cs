/*
 * Plays one reward's icon animation on a result screen and then shows that reward in its slot.
 * DoAction picks the sprite from the reward data and starts DoRewardAdd. DoRewardAdd queues the
 * Animation's clip, waits for it to finish, hides the sprite and calls SetNode. A pos of 0 means a
 * gemstone for m_GemItem; any other pos is a reward-list entry shown as a summon, item or counted
 * icon. SetNode then asks the parent Container_WaveResult for an effect chosen by pos.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using ZenriMex;

public class WaveRewardAni : MonoBehaviour
{
    /// <summary>
    /// Count is the running total that SetNode writes into Info.
    /// </summary>
    [System.Serializable]
    public struct ETC_Icon
    {
        public GameObject Parent;
        public UISprite Icon;
        public UILabel Info;
        public UISprite InfoBG;
        public int Count;
    }

    [System.Serializable]
    public struct ClearItem
    {
        public TownInvenSummonIcon SummonIcon;
        public TownInvenItemIcon ItemIcon;
        public ETC_Icon ETCIcon;
    }

    public Animation anim;
    public UISprite sprite;

    private StringBuilder builder = new StringBuilder();
    private bool m_bPlay = false;
    private AnimationState state;
    public InJewelIcon m_GemItem;
    public RWAni m_AniInfo;
    private Container_WaveResult m_parent;

    public ClearItem RewardItem;

    public bool IsPlay
    {
        get { return m_bPlay; }
    }

    void Start()
    {
        if (m_GemItem)
        {
            m_GemItem.Init();
        }

        // Slots start hidden, and SetNode reveals the one that matches the reward type.
        if (RewardItem.SummonIcon)
        {
            NGUITools.SetActive(RewardItem.SummonIcon.gameObject, false);
            NGUITools.SetActive(RewardItem.ItemIcon.gameObject, false);
            NGUITools.SetActive(RewardItem.ETCIcon.Icon.gameObject, false);
            NGUITools.SetActive(RewardItem.ETCIcon.InfoBG.gameObject, false);
        }
    }

    public void DoAction(RWAni rwAni, Container_WaveResult parent)
    {
        m_AniInfo = rwAni;
        SetIcon(m_AniInfo);

        StartCoroutine("DoRewardAdd", m_AniInfo);
        m_parent = parent;
    }

    void SetIcon(RWAni rwAni)
    {
        // For pos 0, the gemstone's atlas and sprite come from its type and grade; for other
        // values they come from the reward list's type and VLID.
        if (rwAni.pos != 0)
        {
            ProtoData.RWDListProtoInfo info = rwAni.rwInfo;

            string front = string.Empty;
            string rear = string.Empty;
            string title = string.Empty;
            UIAtlas atlas;
            eRewardType Type = info.m_Type;
            int vlID = info.m_VLID;
            string name = string.Empty;
            CommFunc.SummonItemEtcNGUIDataInfo(Type, vlID, out front, out title, out rear, out atlas, out name);

            sprite.atlas = atlas;
            sprite.spriteName = front;
        }
        else
        {
            GemstoneInfo gemInfo = rwAni.gemInfo;
            sprite.atlas = SingletonDontD<UIDataMgr>.Instance.GetJewelIcon(gemInfo.m_GemType);
            sprite.spriteName = cJewelManager.Instance.GetSpriteName(gemInfo.m_GemType, gemInfo.m_Grade);
        }
    }

    void SetNode(RWAni rwAni, bool bAdd = true)
    {
        if (rwAni.pos == 0)
        {
            Gemstone gem = m_GemItem.m_Gem;
            // A gem type of 0 or less shows nothing. If the slot already holds a gem, the grade
            // becomes the existing grade, plus one when bAdd is set (grade 3 becomes 4), and it is
            // written into the passed gemInfo.
            if (rwAni.gemInfo.m_GemType > 0)
            {
                if (gem == null)
                {
                    gem = new Gemstone(rwAni.gemInfo);
                }
                else
                {
                    byte lv = gem.Grade;
                    if (bAdd)
                    {
                        ++lv;
                    }

                    gem = null;
                    rwAni.gemInfo.m_Grade = lv;

                    gem = new Gemstone(rwAni.gemInfo);                    
                }
                m_GemItem.SetJewel(-1, gem);
                if (m_parent)
                    m_parent.MakeEffect((Container_WaveResult.EnumEffectType)rwAni.pos);
            }
        }
        else
        {
            ProtoData.RWDListProtoInfo info = rwAni.rwInfo;

            TownInvenSummonIcon SummonIcon = RewardItem.SummonIcon;
            TownInvenItemIcon ItemIcon = RewardItem.ItemIcon;
            // ETC_Icon is a struct, so this is a copy: its UI references still reach the real
            // widgets, but Count must be written through RewardItem.ETCIcon.
            ETC_Icon EtcIcon = RewardItem.ETCIcon;

            string front = string.Empty;
            string rear = string.Empty;
            string title = string.Empty;
            UIAtlas atlas;
            eRewardType Type = info.m_Type;
            string name = string.Empty;
            int count = info.m_Count;
            int vlID = info.m_VLID;
            CommFunc.SummonItemEtcNGUIDataInfo(Type, vlID, out front, out title, out rear, out atlas, out name);

            switch (Type)
            {
                case eRewardType.Summons:
                    ProtoData.SummonsProtoInfo proto = ProtoData.SummonsProto.GetSummonsInfo(vlID);
                    SummonIcon.SummonIconProtoSet(proto, 0);
                    NGUITools.SetActive(RewardItem.SummonIcon.gameObject, true);
                    break;
                case eRewardType.Item:
                    ZenriMex.Item item = new ZenriMex.Item(new ItemInfo()
                    {
                        m_KindID = vlID
                    });

                    ItemIcon.ItemIconSet(item, 0, string.Empty);
                    NGUITools.SetActive(RewardItem.ItemIcon.gameObject, true);
                    break;
                default:
                    // Adding accumulates, so 100 and then 50 shows x 150; with bAdd false the
                    // count is set outright.
                    if (bAdd)
                    {
                        RewardItem.ETCIcon.Count += count;
                    }
                    else
                    {
                        RewardItem.ETCIcon.Count = count;
                    }

                    NGUITools.SetActive(RewardItem.ETCIcon.Parent, true);
                    NGUITools.SetActive(RewardItem.ETCIcon.Icon.gameObject, true);
                    NGUITools.SetActive(RewardItem.ETCIcon.InfoBG.gameObject, true);

                    EtcIcon.Icon.atlas = atlas;
                    EtcIcon.Icon.spriteName = front;

                    // Tickets show their name, with " x N" only when the total is above zero;
                    // other rewards show just "x N".
                    if (Type == eRewardType.SummonsTkt
                        || Type == eRewardType.ItemTkt)
                    {
                        builder.Remove(0, builder.Length);
                        builder.Append(name);
                        if (RewardItem.ETCIcon.Count > 0)
                            builder.AppendFormat(" x {0}", RewardItem.ETCIcon.Count);
                        EtcIcon.Info.text = builder.ToString();
                    }
                    else
                    {
                        EtcIcon.Info.text = string.Format("x {0}", RewardItem.ETCIcon.Count);
                    }
                    break;
            }

            if (m_parent)
                m_parent.MakeEffect((Container_WaveResult.EnumEffectType)rwAni.pos);
        }
    }

    System.Collections.IEnumerator DoRewardAdd(RWAni rwAni)
    {
        sprite.enabled = true;
        
        // Waits frame by frame until the state from PlayQueued compares equal to null, keeping
        // IsPlay true until then.
        state = anim.PlayQueued(anim.clip.name);
        while (state != null)
        {
            m_bPlay = true;
            yield return null;
        }

        SetNode(rwAni);
        m_bPlay = false;
        sprite.enabled = false;
    }
}
