/*
 * Shows one chapter row, writing the given number into the title and info labels through a reused
 * StringBuilder.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;



public class InSumBookChapterItem : MonoBehaviour
{

    public UILabel m_Title;
    public UILabel m_Info;

    private int m_nID;

    System.Text.StringBuilder m_txt = new System.Text.StringBuilder();

    /// <summary>
    /// The same number feeds both labels, and the builder is cleared before each format so no text
    /// carries over.
    /// </summary>
    public void SetItemInfo(int idx)
    {
        m_nID = idx;
        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("Chapter.{0}", m_nID);
        m_Title.text = m_txt.ToString(); //f"Chapter.{0}"


        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("Chaper.{0} Info - ", m_nID);
        m_Info.text = m_txt.ToString(); //f"Chaper.{0} Info - "
    }

}
