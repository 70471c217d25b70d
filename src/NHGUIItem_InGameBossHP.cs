/*
 * Shows a boss's health as a stack of hpBarCount coloured bars, each covering an equal slice of
 * the total HP rate, and animates them when the boss takes damage. Init sets the slice width and
 * the colours, and it has to run first because a null owner makes every other entry point return
 * early. Each ActorDamaged message for the owner starts a coroutine that slides a rate from the
 * previous HP rate to the new one over 0.4 seconds. The fake bar follows that sliding rate within
 * its slice. Whenever the slice index changes, the real bar and the colours are refreshed.
 */
using System.Collections;
using UnityEngine;

public class NHGUIItem_InGameBossHP : NHMessageObject
{
    public UILabel uiBossName;
    public UISlider uiHPBar;
    public UISprite uiFakeHPBar;
    public UISprite uiBackHPBar;
    public Color[] hpBarColors;


    protected Npc owner;
    protected int hpBarCount;
    /// <summary>
    /// Width of one bar as a share of total HP; with 4 bars it is 0.25.
    /// </summary>
    protected float unitHPBarRate;

    /// <summary>
    /// HP rate the last hit ended on; the next animation starts from here.
    /// </summary>
    protected float prevHPRate;
    /// <summary>
    /// Bar the fake bar is in now, and the bar it was in on the previous step; UpdateFakeHPBar
    /// compares them to detect a drop into a lower bar.
    /// </summary>
    protected int hpBarIndex;
    protected int prevHPBarIndex;
    protected Coroutine updatingHPBar;


    public override bool GameMessageProc(eGameMessage messageType, object arg1, object arg2)
    {
        // An inactive panel, or one whose Init has not set an owner, ignores messages.
        if (this.gameObject.activeInHierarchy == false || owner == null)
            return false;

        switch (messageType)
        {
            case eGameMessage.ActorDamaged:
                {
                    sGMActorDamaged Data = (sGMActorDamaged)arg1;
                    if (Data.victimUID == owner.uid)
                    {
                        OnActorDamaged(Data.damage, Data.currentHP);
                    }
                    return true;
                }
        }

        return base.GameMessageProc(messageType, arg1, arg2);
    }


    protected override void Awake()
    {
        base.Awake();

        if (NHMessageObjectManager.Instance != null)
        {
            NHMessageObjectManager objManager = NHMessageObjectManager.Instance;
            objManager.SubscribeToMessage(eGameMessage.ActorDamaged, this);
        }
    }

    public void Init(Npc owner, int hpBarCount)
    {
        this.owner = owner;
        this.hpBarCount = hpBarCount;

        prevHPRate = 1f;

        hpBarIndex = hpBarCount - 1;
        prevHPBarIndex = hpBarIndex;

        // A bar count of zero, or more bars than colours, leaves no colour for the top bar. The
        // panel then hides itself and clears owner, which turns messages, Show and Hide into
        // no-ops.
        if (hpBarIndex < 0 || hpBarIndex >= hpBarColors.Length)
        {
            gameObject.SetActive(false);
            this.owner = null;
            return;
        }

        unitHPBarRate = 1f / (float)hpBarCount;


        if (uiBossName != null)
        {
            uiBossName.gameObject.SetActive(true);
            uiBossName.text = string.Format("{0} {1}",
                NHCommonUtils.Fmt(TextLoader.Get(eCommon.GLOBAL_LEVEL), owner.Level),
                owner.DataMonster.GetStrName());
        }

        if (uiHPBar != null)
        {
            uiHPBar.gameObject.SetActive(true);
            uiHPBar.value = 1f;
        }

        if (uiFakeHPBar != null)
        {
            uiFakeHPBar.gameObject.SetActive(true);
            uiFakeHPBar.fillAmount = 1f;
        }

        if (uiBackHPBar != null)
        {
            uiBackHPBar.gameObject.SetActive(true);
            uiBackHPBar.fillAmount = 1f;
        }


        UpdateHPBarColor(hpBarIndex);
    }

    void UpdateHPBarColor(int barIndex)
    {
        if (uiHPBar != null)
        {
            uiHPBar.foregroundWidget.color = hpBarColors[barIndex];
        }

        if (uiBackHPBar != null)
        {
            // The back bar takes the colour of the next bar down, so that bar shows underneath as
            // the front one drains; when the bottom bar is in front there is none, and the back
            // bar is hidden.
            int backHPBarIndex = hpBarIndex - 1;

            if (backHPBarIndex >= 0)
            {
                uiBackHPBar.color = hpBarColors[backHPBarIndex];
            }
            else
            {
                uiBackHPBar.gameObject.SetActive(false);
            }
        }
    }

    public void Show()
    {
        if (owner == null)
            return;

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        if (owner == null)
            return;

        gameObject.SetActive(false);
    }

    void OnActorDamaged(int damage, int currentHP)
    {
        // 300 current HP of 1000 max gives 0.3.
        float hpRate = (float)currentHP / (float)owner.HP;

        // A newer hit replaces a running animation, which restarts from prevHPRate (the
        // interrupted animation's target), not from where its slide had reached.
        if (updatingHPBar != null)
        {
            StopCoroutine(updatingHPBar);
        }


        // The coroutine uses all three bars, so if any is missing only prevHPRate advances.
        if (uiHPBar != null && uiFakeHPBar != null && uiBackHPBar != null)
        {
            updatingHPBar = StartCoroutine(UpdatingHPBar(prevHPRate, hpRate));
        }

        prevHPRate = hpRate;
    }

    IEnumerator UpdatingHPBar(float prevHPRate, float hpRate)
    {
        UpdateHPBar(prevHPRate, hpRate);

        float hpBarTime = 0f;
        float hpBarTimeConst = 0.4f;

        do
        {
            hpBarTime += Time.deltaTime;

            float tempRate;
            // After 0.4 s the final rate is used, and the -1 sentinel ends the loop after this
            // frame.
            if (hpBarTime > hpBarTimeConst)
            {
                tempRate = hpRate;
                hpBarTime = -1f;
            }
            else
            {
                tempRate = Mathf.Lerp(prevHPRate, hpRate, hpBarTime / hpBarTimeConst);
            }

            // The real bar and the colours change only when the sliding rate drops into another
            // bar.
            if (UpdateFakeHPBar(tempRate))
            {
                UpdateHPBar(tempRate, hpRate);
                UpdateHPBarColor(hpBarIndex);
            }

            yield return null;
        } while (hpBarTime != -1f);

        updatingHPBar = null;
    }

    void UpdateHPBar(float rate, float endRate)
    {
        // The real bar stays empty while the sliding rate is in a higher bar than the target. Once
        // both are in the same bar, it fills to the target's place in that bar: with 4 bars, 0.6
        // is in bar 2, giving (0.6 - 0.5) / 0.25 = 0.4.
        float hpBar = 0f;

        int hpIndex = FindHPBarIndex(rate);
        int endHPIndex = FindHPBarIndex(endRate);

        if (hpIndex == endHPIndex)
        {
            hpBar = (endRate - unitHPBarRate * hpIndex) / unitHPBarRate;
        }

        uiHPBar.value = hpBar;
    }

    bool UpdateFakeHPBar(float rate)
    {
        prevHPBarIndex = hpBarIndex;
        hpBarIndex = FindHPBarIndex(rate);

        float fakeHPBar = (rate - unitHPBarRate * hpBarIndex) / unitHPBarRate;

        uiFakeHPBar.fillAmount = fakeHPBar;

        if (hpBarIndex != prevHPBarIndex)
            return true;
        else
            return false;
    }

    int FindHPBarIndex(float rate)
    {
        // Returns the highest bar whose lower edge lies below rate: with 4 bars, 0.6 is not above
        // 0.75 but is above 0.5, so the result is 2. A rate of 0 or less matches no bar and keeps
        // the top index.
        int hpIndex = hpBarCount - 1;

        for (int i = hpBarCount - 1; i >= 0; --i)
        {
            if (rate > unitHPBarRate * i)
            {
                hpIndex = i;
                break;
            }
        }

        return hpIndex;
    }

}
