/*
 * Shows the clear-screen summary. SetClearBouns fills each reward slot with a creature, item or
 * resource icon, writes the four gold sources and their total, and plays a reward animation chosen
 * by the reward count. The gold animation follows once that clip ends, or at once when there are
 * no rewards. GoToClear closes the panel, hands control back to containerClear and destroys any
 * spawned particles. containerClear must be set by other code before GoToClear runs.
 */
using UnityEngine;
using System.Linq;

public class InClearEvent : MonoBehaviour
{
    //클리어시 연출에서 얻은 정보들을 모아서 출력하는 역할

    [HideInInspector]
    public Container_Clear containerClear;

    /// <summary>
    /// One reward slot; at most one of its three icon kinds is shown, and none for an unused slot.
    /// </summary>
    [System.Serializable]
    public struct ClearItem
    {
        public UILabel RwrardInfo;
        public TownInvenSummonIcon SummonIcon;
        public TownInvenItemIcon ItemIcon;
        public ETC_Icon ETCIcon;
    }

    [System.Serializable]
    public struct ETC_Icon
    {
        public GameObject Parent;
        public UISprite Icon;
        public UILabel Info;
    }

    public ClearItem[] RewardItem;
    public AnimationClip[] RewardClip;
    public Animation RewardAnim;
    public Animation GoldAnim;

    public UILabel GoldHunter;
    public UILabel GoldTreasure;
    public UILabel GoldPersist;
    public UILabel GoldEvent;
    public UILabel GoldTotal;

    public GameObject Particle_1;
    public GameObject Particle_2;

    private GameObject _Particle_1;
    private GameObject _Particle_2;

    void Init()
    {

    }

    //해당 데이터 넘어와서 출력해줌
    public void SetClearBouns(byte[] typeArray, int[] valueArray, short[] countArray, int[] Golds)
    {
        // typeArray, valueArray and countArray are read at the same index, so the value and count
        // arrays must be at least as long as typeArray for the slots shown, and Golds needs at
        // least four entries. The success music plays unless the client mode is None.
        if (ZenriMex.ZenriMexMgr.ModeID != ZenriMex.ClientMode.None)
            BGMPlayer.instance.PlayBGM("BGM_success", false, 1);

        NGUITools.SetActive(GoldAnim.gameObject, false);

        NGUITools.SetActive(RewardAnim.gameObject, true);

        int Money = 0;

        // Loops over the UI slots, not the rewards: rewards beyond RewardItem.Length are not
        // drawn, and slots beyond typeArray.Length stay fully hidden.
        for (byte i = 0; i < RewardItem.Length; ++i)
        {
            TownInvenSummonIcon ti = RewardItem[i].SummonIcon;

            TownInvenItemIcon ii = RewardItem[i].ItemIcon;
            // eti is a copy of the struct, but its fields are references, so setting eti.Icon and
            // eti.Info changes the real slot widgets.
            ETC_Icon eti = RewardItem[i].ETCIcon;

            // All three icon kinds are hidden first so a slot never keeps an icon from an earlier
            // call; a reward type with no matching case leaves the slot empty.
            NGUITools.SetActive(RewardItem[i].SummonIcon.gameObject, false);
            NGUITools.SetActive(RewardItem[i].ItemIcon.gameObject, false);
            NGUITools.SetActive(RewardItem[i].ETCIcon.Parent, false);

            //type 1 = 소환수, 2 = 아이템
            if (typeArray.Length > i)
            {
                int value = valueArray[i];
                short _num = countArray[i];
                ProtoData.SummonsProtoInfo SprotoInfo;
                ZenriMex.Item Iteminfo;

                ZenriMex.eRewardType type = (ZenriMex.eRewardType)(typeArray[i]);

                switch (type)
                {
                    case ZenriMex.eRewardType.Summons:
                        //소환수
                        SprotoInfo = ProtoData.SummonsProto.GetSummonsInfo(value);
                        ti.SummonIconProtoSet(SprotoInfo);
                        NGUITools.SetActive(RewardItem[i].SummonIcon.gameObject, true);
                        break;
                    case ZenriMex.eRewardType.Item:
                        //아이템
                        ZenriMex.ItemInfo iteminfo = new ZenriMex.ItemInfo();
                        iteminfo.m_KindID = value;
                        Iteminfo = new ZenriMex.Item(iteminfo);
                        ii.ItemIconSet(Iteminfo);
                        NGUITools.SetActive(RewardItem[i].ItemIcon.gameObject, true);
                        break;

                    case ZenriMex.eRewardType.Gold:
                        {
                            NGUITools.SetActive(RewardItem[i].ETCIcon.Parent, true);
                            eti.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetStoreAtlas();
                            eti.Icon.spriteName = "Icon_GoldStore01";
                            eti.Info.text = "x " + countArray[i];
                            // Gold rewards also add their count to Money, which goes into the
                            // total below but into none of the four per-source labels.
                            Money += countArray[i];
                        }
                        break;

                    case ZenriMex.eRewardType.Mana:
                        {
                            NGUITools.SetActive(RewardItem[i].ETCIcon.Parent, true);

                            eti.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetStoreAtlas();
                            eti.Icon.spriteName = "item_token";
                            eti.Info.text = "x " + countArray[i];
                        }
                        break;

                    case ZenriMex.eRewardType.Ticket:
                        {
                            NGUITools.SetActive(RewardItem[i].ETCIcon.Parent, true);

                            eti.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetStoreAtlas();
                            eti.Icon.spriteName = "item_tickets";
                            eti.Info.text = "x " + countArray[i];
                        }
                        break;
                    case ZenriMex.eRewardType.Cash:
                        {
                            NGUITools.SetActive(RewardItem[i].ETCIcon.Parent, true);

                            eti.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetStoreAtlas();
                            eti.Icon.spriteName = "Icon_Crown01";
                            eti.Info.text = "x " + countArray[i];
                        }
                        break;
                    case ZenriMex.eRewardType.GoldMulti:
                        {
                            NGUITools.SetActive(RewardItem[i].ETCIcon.Parent, true);

                            eti.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetStoreAtlas();
                            eti.Icon.spriteName = "Icon_MissionRewardGOLD";
                            eti.Info.text = "x " + countArray[i];
                        }
                        break;
                    case ZenriMex.eRewardType.ExpMulti:
                        {
                            NGUITools.SetActive(RewardItem[i].ETCIcon.Parent, true);

                            eti.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetStoreAtlas();
                            eti.Icon.spriteName = "Icon_MissionRewardEXP";
                            eti.Info.text = "x " + countArray[i];
                        }
                        break;
                    case ZenriMex.eRewardType.StackItem:
                        {
                            // For stack items the value field holds the stack item kind rather
                            // than an id; kinds not listed here leave the slot hidden.
                            switch ((ZenriMex.eStackItemType)value)
                            {
                                case ZenriMex.eStackItemType.Potion:
                                    NGUITools.SetActive(RewardItem[i].ETCIcon.Parent, true);

                                    eti.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetStoreAtlas();
                                    eti.Icon.spriteName = "item_portion02";
                                    eti.Info.text = "x " + countArray[i];
                                    break;
                                case ZenriMex.eStackItemType.ResScroll:
                                    NGUITools.SetActive(RewardItem[i].ETCIcon.Parent, true);

                                    eti.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetStoreAtlas();
                                    eti.Icon.spriteName = "Icon_RScroll01";
                                    eti.Info.text = "x " + countArray[i];
                                    break;
                                case ZenriMex.eStackItemType.PartyResScroll:
                                    NGUITools.SetActive(RewardItem[i].ETCIcon.Parent, true);

                                    eti.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetStoreAtlas();
                                    eti.Icon.spriteName = "Icon_RScroll02";
                                    eti.Info.text = "x " + countArray[i];
                                    break;
                            }
                        }
                        break;
                }//end switch
            }//end if type
        }//end for i



        GoldHunter.text = string.Format("{0:n0}", Golds[0]);
        GoldTreasure.text = string.Format("{0:n0}", Golds[1]);
        GoldPersist.text = string.Format("{0:n0}", Golds[2]);
        GoldEvent.text = string.Format("{0:n0}", Golds[3]);
        // The total adds up every Golds entry, not only the first four, plus the reward gold.
        // Example: Golds {100, 200, 0, 50} with one gold reward of count 30 gives 380. The n0
        // format drops decimals and adds group separators.
        GoldTotal.text = string.Format("{0:n0}", Golds.Sum() + Money);

        NGUITools.SetActive(GoldAnim.gameObject, false);

        if (typeArray.Length > 0)
        {
            // The clip is picked by reward count: three rewards play RewardClip[2], and the gold
            // animation is scheduled after that clip's length in seconds.
            RewardAnim.PlayQueued(RewardClip[typeArray.Length - 1].name, QueueMode.CompleteOthers);
            // The particle is placed one unit along negative z from the animation's position.
            _Particle_1 = Instantiate(Particle_1, RewardAnim.transform.position - Vector3.forward, Quaternion.identity) as GameObject;
            Invoke("GoldAnimFunc", RewardClip[typeArray.Length - 1].length);
        }
        else
        {
            // With no rewards, no reward particle spawns and the gold panel shows at once.
            GoldAnimFunc();
        }
    }

    void GoldAnimFunc()
    {
        NGUITools.SetActive(GoldAnim.gameObject, true);
        // Queued with CompleteOthers, so the gold clip starts only after any clip already playing
        // on GoldAnim has finished.
        GoldAnim.PlayQueued(GoldAnim.clip.name, QueueMode.CompleteOthers);
        _Particle_2 = Instantiate(Particle_2, GoldAnim.transform.position - Vector3.forward, Quaternion.identity) as GameObject;
    }

    public void GoToClear()
    {
        NGUITools.SetActive(gameObject, false);
        containerClear.ClearCallFunc();


        // Either particle may be missing, for example when no reward or gold animation has spawned
        // one yet, so each is checked before it is destroyed.
        if (_Particle_1 != null) Destroy(_Particle_1);
        if (_Particle_2 != null) Destroy(_Particle_2);
    }
}
