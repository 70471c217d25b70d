/*
 * Popup that lets the player pick a display language with a row of toggles. In Awake each toggle's
 * change event is bound to SetLanguage with its own index. That index picks a two-letter code, so
 * toggle order must match the code array's order. ShowWindow re-checks the last chosen toggle and
 * applies its code again.
 */
using UnityEngine;

public class NHPopup_LanguageSelect : NHGUIPopup<NHPopup_LanguageSelect>
{
    public UIToggle[] uiTogglesLanguage;

    private static readonly string[] ISOLanguageNames = new string[]
    {
        "TW", // Chinese (Tradition)
        "CN", // Chinese (Simple)
        "JP", // Japanese
        "US", // English
        "KO", // Korean
    };

    /// <summary>
    /// Starts at 3, the "US" entry, so until a toggle is picked ShowWindow selects that one.
    /// </summary>
    int currentLanguageIdx = 3;

    protected void Awake()
    {
        base.Awake();

        for (int i = 0, cnt = uiTogglesLanguage.Length; i < cnt; i++)
        {
            NHCommonUtils.SetEventHandlerWithArgumentsEx(uiTogglesLanguage[i].onChange, i).Invoke(SetLanguage);
        }
    }

    void SetLanguage(int idx)
    {
        currentLanguageIdx = idx;
        NHCommonUtils.SetLanguage(ISOLanguageNames[idx]);
    }

    void ShowWindow()
    {
        uiTogglesLanguage[currentLanguageIdx].Set(true, true);

        NHCommonUtils.SetLanguage(ISOLanguageNames[currentLanguageIdx]);
    }
}
