/*
 * Plain data records for event rows: EventInfo holds an index, character image, expression,
 * left-or-right placement and description text, while EventInfoTXT holds only index and text.
 */
using UnityEngine;

public class EventInfo
{
    public int m_No;                             // 인덱스
    public string m_Character;                   // 캐릭터 이미지
    public string m_Face;                        // 표정
    public bool m_bLeft;                         // 위치 왼쪽 오른쪽 
    public string m_Desc;                        // 설명텍스트
}

public class EventInfoTXT
{
    public int m_No;                             // 인덱스
    public string m_Desc;                        // 설명텍스트
}
