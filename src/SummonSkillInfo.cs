/*
 * Drives one skill button for a summon skill in battle. SetOwner finds the owning character by
 * uid. Update then shows that owner's skill slot idx as a cooldown bar, and OnPress fires
 * skillCallback with idx when IsUseSkill allows it. SetUseBlock forces the slot's cooldown on or
 * off, and the attribute and boss methods pass effect toggles on to Icon.
 */
using System.Collections.Generic;
using ZenriMex;
using ProtoData;
using UnityEngine;

public class SummonSkillInfo : MonoBehaviour {
    public delegate void DelegateOnSkill(int idx);

    public UIWidget widget;
    public UIProgressBar slider;
    public string textEffectName;
    public string effectName;
    public GameSummonIcon Icon;

    public int skillType;
    public int subSkillType;

    public int idx;

    /// <summary>
    /// Null until SetOwner finds a match; Update skips its work while it is null, but IsUseSkill
    /// and SetUseBlock need it set.
    /// </summary>
    CharacterControl owner;

    public Animation coolEndAnim;
    public GameObject coolParticle;

    public DelegateOnSkill skillCallback;

    // Use this for initialization
    void Start ()
    {
        slider.value = 0;
        NGUITools.SetActive(slider.gameObject, false);
    }
    
    // Update is called once per frame
    void Update ()
    {
        if (owner != null)
        {
            if (owner.MySkillMgr.m_Infos[idx].coolTime > 0.0f)
            {
                if (!slider.gameObject.activeSelf)
                {
                    NGUITools.SetActive(slider.gameObject, true);
                }

                // Remaining fraction of the cooldown: coolTime 3 with nowTimeMax 10 shows 0.3.
                float val = owner.MySkillMgr.m_Infos[idx].coolTime / owner.MySkillMgr.m_Infos[idx].nowTimeMax;
                slider.value = val;

                if (slider.value <= 0.0f)
                {
                    coolEndAnim.Play();
                }
            }
            else
            {
                // Once the cooldown reaches zero the bar is hidden; it shows again on the next
                // positive coolTime.
                if(slider != null)
                {
                    if (slider.gameObject.activeSelf)
                    {
                        NGUITools.SetActive(slider.gameObject, false);
                    }
                }
            }
        }
    }

    public void SetOwner(uint ownerUID)
    {
        // Linear search over the player-character list; if no uid matches, owner keeps its
        // previous value.
        LinkedList<Actor>.Enumerator actorIter = Actor.PCListIter;
        while (actorIter.MoveNext())
        {
            if (actorIter.Current.uid == ownerUID)
            {
                owner = actorIter.Current.GetComponent<CharacterControl>();
                break;
            }
        }
    }

    public bool IsUseSkill()
    {
        // Having no callback, or a summon already booked on the player, blocks use before the slot
        // itself is asked.
        if (skillCallback == null || GameMgr.Instance.player.bookedSummonID != 0)
            return false;

        if (owner.MySkillMgr.m_Infos[idx].IsUseSkill())
        {
            return true;
        }
        return false;
    }
    
    public void SetUseBlock(bool bBlock, bool bImmediately = true)
    {
        if (bBlock)
        {
            if(bImmediately)
            {
                // Setting nowTimeMax together with coolTime makes Update show a full bar.
                // bUpdateBlock is set in both branches, while the cooldown values change only when
                // bImmediately is true.
                owner.MySkillMgr.m_Infos[idx].nowTimeMax = owner.MySkillMgr.m_Infos[idx].coolTimeMax;
                owner.MySkillMgr.m_Infos[idx].coolTime = owner.MySkillMgr.m_Infos[idx].coolTimeMax; ;
            }
            owner.MySkillMgr.m_Infos[idx].bUpdateBlock = true;
        }
        else
        {
            if(bImmediately)
            {
                owner.MySkillMgr.m_Infos[idx].coolTime = 0;
            }
            
            owner.MySkillMgr.m_Infos[idx].bUpdateBlock = false;
        }
    }
    
    public void OnPress(bool isDown)
    {
        // Without a GameMgr a press only spawns the particle; a release falls through and does
        // nothing, since isDown is false.
        if ((GameMgr.Instance == null))
        {
            if (isDown)
            {
                Instantiate(coolParticle.gameObject, transform.position, Quaternion.identity);
                return;
            }
        }
        
        if (isDown && IsUseSkill())
        {
            Instantiate(coolParticle.gameObject, transform.position, Quaternion.identity);
            skillCallback.Invoke(idx);
        }
    }
    
    public void AttributeOnOff(byte element)
    {
       // Skill type 17, and type 20 with sub type 0, leave the icon's attribute effect unchanged.
       if (this.skillType == 17 || (this.skillType == 20 && this.subSkillType == 0))
           return;
       this.Icon.AttributeSFXOnOff(element);
    }
    public void AttributeOff()
    {
        Icon.AttributeSFXOff();
    }
    public void BossIconOnOff(bool isActive)
    {
        Icon.BossSFXOnOff(isActive);
    }

    

}
