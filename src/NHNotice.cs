using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

/// <summary>
/// Holds the notice bar reference.
/// </summary>
public class NHNotice : MonoBehaviour
{
	public NHNoticeActionBar actionObj;

}
