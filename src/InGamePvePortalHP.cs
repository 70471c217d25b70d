/*
 * Shows a portal's HP as "current/max", as a whole percentage, and as a slider that tweens to the
 * new value with a punch-scale effect.
 */
using UnityEngine;
using System.Text;

public class InGamePvePortalHP : MonoBehaviour 
{
	public UILabel 	PointLabel;
	public UILabel  PercentLabel;
	public UISlider PortalSlider;
	
	// Use this for initialization
#region Unity Function	
	void Start () 
	{
		PortalSlider.value = 0.0f;
	}
#endregion
	
#region Inner Function
	public void UpdatePortalHP(int nCurr, int nMax)
	{
		StringBuilder szLabel = new StringBuilder();
		szLabel.AppendFormat("{0}/{1}", nCurr, nMax);
		PointLabel.text = szLabel.ToString();
		
		// Integer division truncates, so 333 of 1000 shows 33%.
		int perCent = nCurr * 100 / nMax;
		PercentLabel.text = perCent.ToString() + "%";
		
		float to = (float)nCurr / (float)nMax;
		float from = PortalSlider.value;
		
		// Stops tweens on this object so an earlier ValueTo stops writing the slider.
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to, "time", 0.3f, "easetype", iTween.EaseType.easeOutCubic, "onupdate", "SlidePercentage", "onupdatetarget", gameObject));		
		iTween.PunchScale(PortalSlider.gameObject, iTween.Hash("amount", new Vector3(0.16f,0.16f,0), "time", 0.7f, "onstart", "resetScale"));
	}
	
	void resetScale()
	{
		PortalSlider.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}

	/// <summary>
	/// iTween calls this by name on each update of the ValueTo tween.
	/// </summary>
	public void SlidePercentage(float val)
	{
		PortalSlider.value = val;
	}
#endregion
}
