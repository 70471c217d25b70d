/*
 * Picks the intro screen. The static m_bFirst survives scene loads, so the first Start shows the
 * CI state and later ones show login with its music.
 */
using UnityEngine;

public class LoginSceneMgr : MonoBehaviour
{
    public UIRoot uiCI;
    public UIRoot uiLogin;
    public GameObject stateCI;
    public GameObject stateLogin;
    public GameObject m_bgmMgr;

    static bool m_bFirst = false;


	/// <summary>
	/// Both panels start hidden so that neither flashes before OnStateProc picks one.
	/// </summary>
	void Awake ()	{
        uiCI.GetComponent<UIPanel>().alpha = 0.0f;
        uiLogin.GetComponent<UIPanel>().alpha = 0.0f;
	}

	void Start ()
    {
        OnStateProc();
	}

    public void OnStateProc()
    {
        if (!m_bFirst)
        {
            m_bFirst = true;
            uiCI.GetComponent<UIPanel>().alpha = 1.0f;
            stateCI.SetActive(true);
        }
        else
        {
            uiCI.gameObject.SetActive(false);
            stateLogin.SetActive(true);
            m_bgmMgr.SetActive(true);
            uiLogin.GetComponent<UIPanel>().alpha = 1.0f;

        }
    }
}
