using UnityEngine;
using System;

/// <summary>
/// 인게임에서 버튼에 함수를 바인딩 하기위해 사용하는 클래스
/// </summary>
public class InGameBtnBinding : MonoBehaviour
{
    public Action<bool> m_PressFunc;
    public Action       m_ClickFunc;


    /// <summary>
    /// NGUI sends OnPress and OnClick messages to the collider's object; these forward them to
    /// whatever actions were bound.
    /// </summary>
    private void OnPress(bool isPlay)
    {
        if (m_PressFunc != null)
            m_PressFunc.Invoke(isPlay);
    }

    private void OnClick()
    {
        if (m_ClickFunc != null)
            m_ClickFunc.Invoke();
    }
}
