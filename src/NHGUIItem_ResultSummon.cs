/*
 * Shows one summon on the result screen: level, friendship flag, skill icon text, face icon, rank
 * label and frame color, experience bar and percentage, and a level-up animation. Init hides the
 * parent object when summonID is 0 and otherwise looks the summon up in TableSummons. Every widget
 * is optional and is skipped when not assigned.
 */
using UnityEngine;
using ZenriMex;
public class NHGUIItem_ResultSummon : MonoBehaviour
{
	public UILabel uiLevel;
	public UISprite uiFriendshipIcon;
	public UILabel uiActiveSkillIcon;
	public GameObject uiFaceIconAnchor;
	public UILabel uiRank;
	public UISprite uiFrame;
	public Color[] rankColor;
	public UISlider uiExpBar;
	public UILabel uiExpRate;

	public Animation uiLevelUpAnim;

	public Color defaultColor = new Color(1, 1, 1, 1);
	protected bool skillInputEnabled;
	protected IconPackage faceIcon;
	protected IconPackage activeSkillIcon;
	protected bool gameHUDAppeared = true;

	public void Init(NHResultSummonInfo info)
	{
		if (info.summonID == 0)
		{
			transform.parent.gameObject.SetActive(false);
			return;
		}
		DataSummons data = TableData<TableSummons, DataSummons>.Instance.Find(info.summonID);
		transform.parent.gameObject.SetActive(true);
		
		if (uiLevel != null)
		{
			this.uiLevel.text = string.Format(TextLoader.Get(eCommon.ENTER_MULTI_CONDITION), info.level);
		}

		if (uiFriendshipIcon != null)
		{
			uiFriendshipIcon.gameObject.SetActive(info.friendshipAcquired);
		}

		if (uiActiveSkillIcon != null)
		{
			uiActiveSkillIcon.text = data.GetStrSkillIcon();
		}

		if (uiFaceIconAnchor != null)
		{
			faceIcon = IconPackage.Load(uiFaceIconAnchor, "FaceIcon");
			if (faceIcon != null)
			{
				faceIcon.SetIcon(IconPackage.eIconType.Summon_Face, info.summonID);
			}
		}
		
		int Rank = data.Rank;
		// Rank 1 maps to index 0, so rankColor needs an entry for every rank in the table.
		int rankIndex = Rank - 1;
		if (this.uiRank != null)
		{
			this.uiRank.text = rankIndex.ToString();
		}
		if (uiFrame != null)
		{
			this.uiFrame.color = rankColor[rankIndex];
		}

		if (uiExpBar != null)
		{
			this.uiExpBar.value = info.expRate;
		}

		if (this.uiExpRate != null)
		{
			// The cast truncates toward zero, so expRate 0.456 gives 45%.
			int rate = (int)(info.expRate * 100);
			this.uiExpRate.text = string.Format("{0}%", rate);
		}

		if (this.uiLevelUpAnim != null)
		{
			this.uiLevelUpAnim.gameObject.SetActive(info.levelUp);
			if (info.levelUp)
			{
				// Rewinding first makes a replayed row start the animation from the beginning.
				this.uiLevelUpAnim.Rewind();
				this.uiLevelUpAnim.Play();
			}
		}
	}


	/// <summary>
	/// Toggles the listed widgets together; the face icon, experience percentage and level-up
	/// animation are left as they are.
	/// </summary>
	private void SetVisible(bool visible)
	{
		if (uiLevel != null)
		{
			this.uiLevel.gameObject.SetActive(visible);
		}
		if (uiFriendshipIcon != null)
		{
			this.uiFriendshipIcon.gameObject.SetActive(visible);
		}
		if (uiActiveSkillIcon != null)
		{
			this.uiActiveSkillIcon.gameObject.SetActive(visible);
		}
		if (uiRank != null)
		{
			this.uiRank.gameObject.SetActive(visible);
		}
		if (uiFrame != null)
		{
			this.uiFrame.gameObject.SetActive(visible);
		}
		if (uiExpBar != null)
		{
			this.uiExpBar.gameObject.SetActive(visible);
		}
	}
}
