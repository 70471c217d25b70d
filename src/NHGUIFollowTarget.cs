/*
 * Keeps this UI transform over a world target by projecting the target through a camera into
 * viewport space and mapping that into the panel's window, centred on the origin. Children are
 * switched off while the target is behind a perspective camera or, with disableIfInvisible,
 * outside the viewport. Start hides them first, and turns the component off when no target is set.
 */
using UnityEngine;
using PathologicalGames;

public class NHGUIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public UIPanel uiPanel;
	public bool disableIfInvisible = true;
	public Vector3 latestViewPos = Vector3.zero;
	private Transform mTrans;
	private bool mIsVisible;
	
	private void Awake()
	{
		mTrans = transform;
	}
	
	private void Start()
	{
		if (target != null)
		{
			if (gameCamera == null)
			{
				gameCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
			}
			
			if (uiPanel == null)
			{
				uiPanel = UIPanel.Find(transform);
			}
			
			SetVisible(false);
		}
		else
		{
			// 타겟이 없는데 Update를 돌릴 필요는 없다.
			enabled = false;
		}
	}

	public void SetVisible(bool val)
	{
		mIsVisible = val;
		// Only the children are toggled, not this object, so LateUpdate keeps running and can show
		// them again.
		for (int i = 0, upBound = mTrans.childCount; i < upBound; ++i)
			mTrans.GetChild(i).gameObject.SetActive(val);
	}

	public bool GetVisible()
	{
		return mIsVisible;
	}

	private void LateUpdate()
	{
		if (gameCamera == null)
		{
			return;
		}
		
		var viewPos = gameCamera.WorldToViewportPoint(target.position);
		latestViewPos = viewPos;
		// For a perspective camera z must be positive (in front); the strict 0..1 test hides the
		// target exactly on a screen edge.
		bool visible = (gameCamera.isOrthoGraphic || viewPos.z > 0f) && (!disableIfInvisible || viewPos.x > 0f && viewPos.x < 1f && viewPos.y > 0f && viewPos.y < 1f);
		
		if (mIsVisible != visible)
		{
			SetVisible(visible);
		}
		
		if (visible)
		{
			var targetPos = uiPanel.GetWindowSize();
			// Viewport 0..1 maps to a window centred on zero: for a 1280 by 720 window and
			// viewport (0.75, 0.5), x = 960 - 640 = 320 and y = 360 - 360 = 0.
			viewPos.x = targetPos.x * viewPos.x - targetPos.x / 2.0f;
			viewPos.y = targetPos.y * viewPos.y - targetPos.y / 2.0f;
			viewPos.z = 0f;
			mTrans.localPosition = viewPos;
		}
	}
}
