/*
 * Cooldown button: a click runs ClickEvent only after the cooldown has run out, and doing so
 * restarts it at MaxCoolTime. Update shrinks the mask fill by the remaining fraction of the
 * cooldown.
 */
using UnityEngine;

public class InGameBtn : MonoBehaviour
{

    public UIButton Btn;
    public UISprite Sprite_Main;
    public UISprite Sprite_Mask;            // coolTime Mask
    public UILabel Lebel_label;
    public float MaxCoolTime;
    public delegate void OnClickFunc();

    protected float globalCoolTime = 1;      //공통쿨타임
    protected float nowTimeMax;
    protected float coolTime;
    public OnClickFunc ClickEvent;          // Btn Activation Func

    private void SetBtn()
    {

    }

    protected void Start()
    {
        coolTime = 0;
        Sprite_Mask.fillAmount = 0;
        EventDelegate.Set(Btn.onClick, OnPressBtn);
    }

    /// <summary>
    /// Returns false without starting a cooldown when no ClickEvent is bound.
    /// </summary>
    public virtual bool IsUseSkill()
    {
        if (ClickEvent == null) return false;

        if (coolTime <= 0)
        {
            coolTime = MaxCoolTime;
            nowTimeMax = MaxCoolTime;
            return true;
        }
        else return false;
    }

    public virtual void SetCoolTime()
    {
        coolTime = MaxCoolTime;
        nowTimeMax = MaxCoolTime;
    }

    public void OnPressBtn()
    {
        if (IsUseSkill())
        {
            ClickEvent.Invoke();
        }
    }

    protected virtual void Update()
    {
        if (coolTime > 0)
        {
            coolTime -= Time.deltaTime;
            // Remaining fraction of the current cooldown: with nowTimeMax 10 and 4 seconds passed,
            // the mask is 0.6 full.
            float ft = coolTime / nowTimeMax;
            Sprite_Mask.fillAmount = ft;
        }
    }

    /// <summary>
    /// Raises a shorter remaining cooldown to one second and makes that second the full mask span;
    /// a longer cooldown is left alone.
    /// </summary>
    public virtual void SetGlobalCoolTime()
    {
        if (coolTime < globalCoolTime)
            coolTime = nowTimeMax = globalCoolTime;
    }
}
