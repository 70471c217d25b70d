/*
 * Runs one error popup through static calls. Start stores this object in a static field and hides
 * it. PopupOn fills the label, stores an OK callback and shows the popup. OnPopUpOk hides it and
 * then runs that callback. The static calls do nothing before Start has run or after the object is
 * destroyed.
 */
using UnityEngine;

public class ErrPopUp : MonoBehaviour
{
    public delegate void OnOkButton();
    public UILabel m_ErrTextLable;

    OnOkButton  m_fnOnOKButton;

    static GameObject m_ErrPopup;

    void Start()
    {
        m_ErrPopup = gameObject;
        m_ErrPopup.SetActive(false);
    }

    void OnDestroy()
    {
        m_ErrPopup = null;
    }

    public void OnPopUpOk()
    {
        m_ErrPopup.SetActive(false);

        if (m_fnOnOKButton != null)
        {
            m_fnOnOKButton();
        }
    }

    public static void PopupOn(string ErrMsg, OnOkButton fnOnOkButton = null)
    {
        if (m_ErrPopup != null)
        {
            ErrPopUp popup = m_ErrPopup.GetComponent<ErrPopUp>();
            if (popup != null)
            {
                // A null message shows a placeholder text.
                if (ErrMsg == null)
                {
                    ErrMsg = "???";
                }

                popup.m_ErrTextLable.text = ErrMsg;
                // Replaces any earlier callback; with none given, OK only hides the popup.
                popup.m_fnOnOKButton = fnOnOkButton;
            }
            // The popup is shown even without an ErrPopUp component, and then the label keeps its
            // old text.
            m_ErrPopup.SetActive(true);
        }
    }

    public static void PoupOff()
    {
        if (m_ErrPopup != null)
        {
            m_ErrPopup.SetActive(false);
        }
    }
}
