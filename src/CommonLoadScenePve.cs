/*
 * Drives the PVE loading screen. Start writes the localized title, a line break and "<ActNo>" into
 * both the subtitle and its shadow label. It then picks the world background by matching the
 * current loading level name against WorldBG. SetPveLoading rewrites the same subtitle, starts the
 * load animation, returns its length and spawns a loading particle effect. In ClientMode.None it
 * returns a length of 0 and does nothing else.
 */
using UnityEngine;
using System;
using ZenriMex;
using System.Text;
using System.Linq;

public class CommonLoadScenePve : MonoBehaviour {
	public UILabel m_LabelSubTitle;
    public UILabel m_LabelSubTitleShadow;
    public UITexture m_WorldBG;
    public Animation m_LoadAnim;

    /// <summary>
    /// Holds flat pairs: each even index is a level name and the next odd index is its texture, so
    /// "DL02_01" at 2 maps to "Pop_WorldMap05" at 3.
    /// </summary>
    private string[] WorldBG = new string[]{"BL02_01", "Pop_WorldMap08", 
                                            "DL02_01", "Pop_WorldMap05", 
                                            "FL02_01", "Pop_WorldMap02", 
                                            "MC01_01", "Pop_WorldMap11", 
                                            "SL02_01", "Pop_WorldMap15"};
	// Use this for initialization
	void Start () {
        StringBuilder sb = new StringBuilder();

		sb.Append(LocalizeArdor.GetUIString("UI_PVE_TITLE", "UI_ST"));   
        sb.AppendLine();
        sb.Append("<" + ZenriMexMgr.ActNo.ToString() + ">");
        
        m_LabelSubTitle.text = sb.ToString();
        m_LabelSubTitleShadow.text = sb.ToString();

        int WorldBGidx = -1;
        // Walks the five pairs, comparing only the even entries. With no match, WorldBGidx stays
        // -1 and the texture is left as it is.
        for (int i = 0, size = this.WorldBG.Length / 2; i < size; i++)
        {
            if (this.WorldBG[i * 2].Equals(LoadLevel.loadingLveelNmae))
            {
                WorldBGidx = i * 2 + 1;
                break;
            }
        }

        if (WorldBGidx != -1)
        {
            // The texture's array index is also passed as the third argument.
            m_WorldBG.mainTexture = SingletonDontD<UIDataMgr>.Instance.GetMapDitherTexture(UIDataMgr.eBundleListType.PveTexture, WorldBG[WorldBGidx], WorldBGidx);
        }
	}

    public void SetPveLoading(out float length)
    {
        // An out parameter must be assigned before the early return.
        length = 0;

        if (ClientMode.None == ZenriMexMgr.ModeID)
        {
            return;
        }

        StringBuilder sb = new StringBuilder();
        sb.Append(LocalizeArdor.GetUIString("UI_PVE_TITLE", "UI_ST"));
        sb.AppendLine();
        sb.Append("<" + ZenriMexMgr.ActNo.ToString() + ">");

        m_LabelSubTitle.text = sb.ToString();
        m_LabelSubTitleShadow.text = sb.ToString();

        // Reports the clip's length so the caller knows how long the loading animation runs.
        length = m_LoadAnim.clip.length;
        m_LoadAnim.PlayQueued(m_LoadAnim.clip.name, QueueMode.PlayNow);

        GameObject FX = SingletonDontD<UIDataMgr>.Instance.GetUIParticle("FX_UI_Loading_PVP");
        // The effect is created at this object's position, with no parent.
        Instantiate(FX, transform.position, Quaternion.identity);

    }
}
