/*
 * Relays parameterless calls to an InGacha10Effect, so each one can be triggered by method name
 * alone. The _ChoiceIcon_n and _RankView_n methods pass the fixed index n - 1, from 0 to 10, to
 * SetIconAnim and RankAnim. TotalIconPaticle triggers the total aura effect.
 */
using UnityEngine;

public class InGacha10AnimKey : MonoBehaviour {

    /// <summary>
    /// Must be assigned before any call, since every method here dereferences it.
    /// </summary>
    public InGacha10Effect m_Gacha10Effect = null;

    public    string TotalIconFXName;

    /// <summary>
    /// Suffix 1 maps to index 0, so _ChoiceIcon_11 passes 10.
    /// </summary>
    public void _ChoiceIcon_1() {
        m_Gacha10Effect.SetIconAnim(0);
    }
    public void _ChoiceIcon_2() {
        m_Gacha10Effect.SetIconAnim(1);
    }
    public void _ChoiceIcon_3() {
        m_Gacha10Effect.SetIconAnim(2);
    }
    public void _ChoiceIcon_4() {
        m_Gacha10Effect.SetIconAnim(3);
    }
    public void _ChoiceIcon_5() {
        m_Gacha10Effect.SetIconAnim(4);
    }
    public void _ChoiceIcon_6() {
        m_Gacha10Effect.SetIconAnim(5);
    }
    public void _ChoiceIcon_7() {
        m_Gacha10Effect.SetIconAnim(6);
    }
    public void _ChoiceIcon_8() {
        m_Gacha10Effect.SetIconAnim(7);
    }
    public void _ChoiceIcon_9() {
        m_Gacha10Effect.SetIconAnim(8);
    }
    public void _ChoiceIcon_10() {
        m_Gacha10Effect.SetIconAnim(9);
    }
    public void _ChoiceIcon_11() {
        m_Gacha10Effect.SetIconAnim(10);
    }

    /// <summary>
    /// Same numbering as the icon methods: _RankView_1 passes 0 and _RankView_11 passes 10.
    /// </summary>
    public void _RankView_1() {
        m_Gacha10Effect.RankAnim(0);
    }
    public void _RankView_2() {
        m_Gacha10Effect.RankAnim(1);
    }
    public void _RankView_3() {
        m_Gacha10Effect.RankAnim(2);
    }
    public void _RankView_4() {
        m_Gacha10Effect.RankAnim(3);
    }
    public void _RankView_5() {
        m_Gacha10Effect.RankAnim(4);
    }
    public void _RankView_6() {
        m_Gacha10Effect.RankAnim(5);
    }
    public void _RankView_7() {
        m_Gacha10Effect.RankAnim(6);
    }
    public void _RankView_8() {
        m_Gacha10Effect.RankAnim(7);
    }
    public void _RankView_9() {
        m_Gacha10Effect.RankAnim(8);
    }
    public void _RankView_10() {
        m_Gacha10Effect.RankAnim(9);
    }
    public void _RankView_11() {
        m_Gacha10Effect.RankAnim(10);
    }

    public void TotalIconPaticle() {
        m_Gacha10Effect.IconTotalAuraFx();
    }
}
