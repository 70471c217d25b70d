/*
 * Boss icon on the detail panel. BtnFunc opens a choice popup for single or multi, and the chosen
 * path forwards m_BossGroupID to the matching callback that the owning group assigned.
 */
using UnityEngine;

public class InWorldActInfoBoss : MonoBehaviour
{
    private Container_InWorld conatinerWorld = null;

    //ボスの開放条件は幕で出来るよにしておく
    public int m_BossOpenAct;
    public int m_BossGroupID;
    public UIButton m_Btn;
    public System.Action< System.Int32 > m_ClickSIngle;
    public System.Action< System.Int32 > m_ClickMulti;

    public void SetBossIcon()
    {
        // Only hides the icon.
        NGUITools.SetActive( gameObject, false );
    }

    //シングル、マルチ時にそれぞれ遷移する
    public void BtnFunc()
    {
        UIStateMachine.StaticUIMachine.Popup.PopupBossSelect( BossSingle, BossMulti );
    }

    //シングル
    void BossSingle()
    {
        if ( m_ClickSIngle != null )
        {
            m_ClickSIngle( m_BossGroupID );
        }
    }

    //マルチ
    void BossMulti()
    {
        if ( m_ClickMulti != null )
        {
            m_ClickMulti( m_BossGroupID );
        }
    }
}
