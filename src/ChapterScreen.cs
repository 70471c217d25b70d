/*
 * Holds three inspector-assigned labels: a chapter title and two info lines.
 */
using UnityEngine;

public class ChapterScreen : MonoBehaviour {
	public UILabel	m_Title;
	public UILabel	m_Info_1;	
	public UILabel	m_Info_2;	
}
