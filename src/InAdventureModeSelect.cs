/*
 * Shows a two-choice popup for entering a dungeon. GoldDgMode or BossDgMode opens it, fills the
 * title and both button labels from localized UI strings, and binds one handler to each side.
 * LeftFunc and RightFunc run the bound handler, which closes the popup and forwards to the
 * matching InAdventure method. While the popup is open, the adventure's center effect is hidden
 * and CloseFunc is registered with the UI state machine; CloseFunc undoes both.
 */
using ZenriMex;
using System;
using UnityEngine;
public class InAdventureModeSelect : MonoBehaviour
{
    public InAdventure m_Adventure;
    public UIPanel m_panel;

    public UILabel m_ulTitle;
    public UILabel m_ulLeft;
    public UILabel m_ulRight;
    Action m_leftFunc;
    Action m_rightFunc;

    /// <summary>
    /// Clearing both delegates here means the += in the mode setters leaves exactly one handler per
    /// side, even if the popup was last opened in the other mode.
    /// </summary>
    private void Init()
    {
        m_leftFunc = null;
        m_rightFunc = null;
        m_ulTitle.text = string.Empty;
        m_ulLeft.text = string.Empty;
        m_ulRight.text = string.Empty;
    }

    public void GoldDgMode()
    {
        OpenFunc();

        m_ulTitle.text = LocalizeArdor.GetUIString("TODAY_DUNGEON_TITLE", "UI_ST");
        m_ulLeft.text = LocalizeArdor.GetUIString("TODAY_SINGLE_DUNGEON_TITLE", "UI_ST");
        m_ulRight.text = LocalizeArdor.GetUIString("TODAY_MULTI_DUNGEON_TITLE", "UI_ST");

        m_leftFunc += SingleDungeon;
        m_rightFunc += MultiDungeon;

    }
    public void BossDgMode()
    {
        OpenFunc();

        m_ulTitle.text = LocalizeArdor.GetUIString("BOSS_MULTI_DUNGEON_TITLE", "UI_ST");
        m_ulLeft.text = LocalizeArdor.GetUIString("BOSS_SINGLE_DUNGEON_TITLE", "UI_ST");
        m_ulRight.text = LocalizeArdor.GetUIString("BOSS_MULTI_DUNGEON_TITLE", "UI_ST");


        m_leftFunc += SingleDungeonBoss;
        m_rightFunc += MultiDungeonBoss;
    }

    /// <summary>
    /// Does nothing until a mode has been opened, because the delegates start out null.
    /// </summary>
    public void LeftFunc()
    {
        if (m_leftFunc != null)
        {
            m_leftFunc();
        }
    }
    public void RightFunc()
    {
        if (m_rightFunc != null)
        {
            m_rightFunc();
        }
    }

    void SingleDungeon()
    {
        CloseFunc();
        m_Adventure.SingleDungeon();
    }
    void MultiDungeon()
    {
        CloseFunc();
        m_Adventure.MultiDungeon();
    }
    void SingleDungeonBoss()
    {
        CloseFunc();
        m_Adventure.SingleDungeonBoss();
    }
    void MultiDungeonBoss()
    {
        CloseFunc();
        m_Adventure.MultiDungeonBoss();
    }

    void OpenFunc()
    {
        Init();

        NGUITools.SetActive(m_Adventure.m_CenterEffect, false);
        NGUITools.SetActive(gameObject, true);

        // The entry added here is removed again in CloseFunc, so each open has to be paired with a
        // close.
        UIStateMachine.StaticUIMachine.AddPath(gameObject, new Action[] { CloseFunc });
    }
    public void CloseFunc()
    {
        UIStateMachine.StaticUIMachine.RemovePath(gameObject);

        NGUITools.SetActive(gameObject, false);
        NGUITools.SetActive(m_Adventure.m_CenterEffect, true);
    }
}
