/*
 * Lets the player pick a language from tabs and then commit it. SetLanguage marks the tab of the
 * current language and shows the panel. The Set methods store a pending choice, and OkFunc applies
 * it through LocalizeArdor and asks m_EventReceiver to rerun ActivePrivacyBtn.
 */
using UnityEngine;

public class InOptionLanguage : MonoBehaviour
{
    public GameObject           m_EventReceiver;
    public UIToggle[]           m_LanguageTap;

    /// <summary>
    /// The pending choice, which stays 0 until SetLanguage or a Set method runs.
    /// </summary>
    private eLocalLanguage      m_eLanguage = 0;

    public void SetLanguage()
    {
        for (byte cnt=0; cnt < m_LanguageTap.Length; ++cnt)
        {
            m_LanguageTap[cnt].startsActive = false;
            m_LanguageTap[cnt].value        = false;
            m_LanguageTap[cnt].Set(false);
        }
        // Tabs follow enum order starting at value 1: a current language of value 3 selects tab 2,
        // and a value of 0 or one beyond the tab count throws.
        m_LanguageTap[(int)(LocalizeArdor.m_eNowLanguage - 1)].value = true;

		m_eLanguage = LocalizeArdor.m_eNowLanguage;

        NGUITools.SetActive(gameObject, true);
    }
    public bool ChkNowLanguage(eLocalLanguage lang)
    {
        if (lang == m_eLanguage)
           return true;

        return false;
    }
    public void OkFunc()
    {
        if (m_eLanguage != LocalizeArdor.m_eNowLanguage)
        {
            //언어 변환 하기
            LocalizeArdor.ChangeLanguae(m_eLanguage);
            // DontRequireReceiver keeps SendMessage from reporting an error when nothing on the
            // receiver handles ActivePrivacyBtn.
            m_EventReceiver.SendMessage("ActivePrivacyBtn", SendMessageOptions.DontRequireReceiver);
        }
        else
            NGUITools.SetActive(gameObject, false);
    }
    public void ExitFunc()
    {
        NGUITools.SetActive(gameObject, false);
    }
    public void SetKorean()
    {
        m_eLanguage = eLocalLanguage.KR;
    }
    public void SetChinese()
    {
        m_eLanguage = eLocalLanguage.CH_sim;
    }
    public void SetTaiwanese()
    {
        m_eLanguage = eLocalLanguage.TW;
    }
    public void SetJapanese()
    {
        m_eLanguage = eLocalLanguage.JP;
    }
    public void SetEnglish()
    {
        m_eLanguage = eLocalLanguage.US;
    }
}
