/*
 * Shows an evolution preview, with a frame tint, a grade and a reinforcement label for a rank.
 */
using UnityEngine;
using ZenriMex;

public class NHGUIItem_EquipIconEvolution : MonoBehaviour {
    public UILabel uiLabGrade;
    public UILabel uiLabReinforce;
    public UISprite uiSprFrame;
    public Color[] rankColor;
    public Color defaultColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

    public void SetEvolvePreview(int rank) {
        if (uiSprFrame != null) {
            // Rank -1 blanks both labels and uses defaultColor, and any other rank of zero or
            // below also uses defaultColor. A positive rank indexes rankColor directly, e.g. 3
            // uses rankColor[3] and shows "3" and "+0".
            uiSprFrame.color = (rank != -1) ? ((0 >= rank) ? defaultColor : rankColor[rank]) : defaultColor;
        }

        if (rank == -1) {
            uiLabGrade.text = string.Empty;
            uiLabReinforce.text = string.Empty;
        } else {
            uiLabGrade.text = rank.ToString();
            uiLabReinforce.text = NHCommonUtils.Fmt("+{0}", 0);
        }
    }
}
