using ZenriMex;
using UnityEngine;

/// <summary>
/// Each label is optional. A null label is skipped rather than failing.
/// </summary>
public class NHGUIItem_EvaluationView : MonoBehaviour
{
    #region Member Variables
    /// <summary>
    /// 유저의 이름
    /// </summary>
    public UILabel uiLabUserName;
    /// <summary>
    /// 소환된 정보
    /// </summary>
    public UILabel uiLabSummonInfo;
    /// <summary>
    /// 평가 점수
    /// </summary>
    public UILabel uiLabScore;
    #endregion

    #region Public Functions
    /// <summary>
    /// 평가 정보를 셋팅 합니다.
    /// </summary>
    /// <param name="eInfo">누가 평가했는지 정보가 들어있음.</param>
    public void SetEvaluation(EvaluateInfo eInfo)
    {
        // 평가 점수를 셋팅 합니다
        if (uiLabScore != null)
        {
            // Only scores 1 to 5 have text. Any other score leaves the label as it was, so a
            // reused entry keeps its previous score text.
            switch (eInfo.Score)
            {
            case 1:
                uiLabScore.text = TextLoader.Get((object)eCommon.EVALUATE_SCORE_1);
                break;

            case 2:
                uiLabScore.text = TextLoader.Get((object)eCommon.EVALUATE_SCORE_2);
                break;

            case 3:
                uiLabScore.text = TextLoader.Get((object)eCommon.EVALUATE_SCORE_3);
                break;

            case 4:
                uiLabScore.text = TextLoader.Get((object)eCommon.EVALUATE_SCORE_4);
                break;

            case 5:
                uiLabScore.text = TextLoader.Get((object)eCommon.EVALUATE_SCORE_5);
                break;
            }
        }

        // 유저의 이름을 셋팅 합니다
        if (uiLabUserName != null)
        {
            uiLabUserName.text = eInfo.Name;
        }

        // 소환 정보를 셋팅 합니다
        if (uiLabSummonInfo != null)
        {
            uiLabSummonInfo.text = eInfo.Msg;
        }
    }
    #endregion
}
