/*
 * Fills one row of the skill list with a level title, the skill's name and description, and shows
 * or animates that row's selection marker.
 */
using UnityEngine;
using System.Text;
using ProtoData;

public class InSumMgrSkillInfoItem : MonoBehaviour
{
    public UILabel m_TitleTxt;
    public UILabel m_InfoTxt;
    public UISprite m_Select;
    public Animation m_ThisAnim;

    /// <summary>
    /// A single builder is cleared and reused for both labels to avoid new strings per call.
    /// </summary>
    private StringBuilder m_txt = new StringBuilder();

    public void SetSkillInfo(int lv, int SkillID)
    {
        SkillProtoInfo _info = SummonsSkillProto.GetInfo( SkillID );
        m_txt.Remove( 0, m_txt.Length );
        m_txt.AppendFormat( "Lv.{0}", lv );
        m_TitleTxt.text = m_txt.ToString();

        m_txt.Remove( 0, m_txt.Length );
        m_txt.AppendFormat( "{0}\n{1}", _info.m_Name, _info.m_Desc );
        m_InfoTxt.text = m_txt.ToString();

        // The marker always starts hidden, so SetSelect must follow to mark the row, as UpdateItem
        // does.
        NGUITools.SetActive( m_Select.gameObject, false );
    }

    public void SetSelect( bool enable, bool isPlay )
    {
        NGUITools.SetActive( m_Select.gameObject, enable );

        // When unmarked, it returns before touching the animation, so a running loop is not
        // stopped here.
        if( enable == false ) return;

        if ( isPlay )
        {
            // The default clip is set to loop, and PlayNow starts it at once rather than after
            // queued clips.
            m_ThisAnim[m_ThisAnim.clip.name].wrapMode = WrapMode.Loop ;
            m_ThisAnim.PlayQueued( m_ThisAnim.clip.name, QueueMode.PlayNow );
        }
    }
}
