/*
 * Shows an animated 3D model inside a rectangle of a 2D UI by driving a child camera and the
 * UIViewport on it. SetViewPort must run first: it picks the UI camera to overlay, adopts the
 * given model as a child, sizes it from the on-screen height of the topLeft and bottomRight
 * markers, and starts its Idle clip. Update then keeps resizing the model for a set time, while
 * the play, rotate and enable methods act on the adopted model.
 */
using UnityEngine;

public class CommonUI3DGroup : MonoBehaviour {
	Camera m_Camera;
	UIViewport m_ViewPort;
	Animation m_Anim;
	Camera m_targetCam;

	float m_loopT;
	float m_passT;
	bool m_Active = true;

	/// <summary>
	/// Lazily caches the child camera and the UIViewport on it, so methods that need them call this
	/// first.
	/// </summary>
	void Init()
	{
		if (m_Camera == null)
		{
			m_Camera = GetComponentInChildren<Camera>();
		}
		if (m_ViewPort == null)
		{
			m_ViewPort = m_Camera.GetComponent<UIViewport>();
		}
	}

	public void SetAnimClipPlay(string clipName, WrapMode warp = WrapMode.Loop)
	{
		AnimationClip aniClip = m_Anim.GetClip(clipName);

		if (aniClip != null)
		{
			m_Anim.GetClip (clipName).wrapMode = WrapMode.Loop;
			// PlayNow starts the clip at once instead of after clips already queued.
			m_Anim.PlayQueued (clipName, QueueMode.PlayNow);
		}
	}

	public void SetAnimBledingPlay(string clipName, WrapMode warp = WrapMode.Loop)
	{
		AnimationClip aniClip = m_Anim.GetClip(clipName);

		if (aniClip != null)
		{
			m_Anim.GetClip (clipName).wrapMode = WrapMode.Loop;
			m_Anim.CrossFade(clipName);
		}
	}

	public void SetViewRotate(Quaternion _rotate)
	{
		Init();

		if (m_Anim == null || !gameObject.activeSelf)
			return;

		Transform tr = m_Anim.transform;
		// Pre-multiplying applies the rotation on top of the current one in the parent's frame, so
		// repeated calls accumulate.
		tr.localRotation = _rotate * tr.localRotation;
	}

	public void SetViewPort(GameObject _Object, Transform topLeft, Transform bottomRight, Camera cameraT = null, float duration = 0.0f)
	{
		NGUITools.SetActive(gameObject, true);
		Init();

		Camera targetCam = null;
		if(cameraT == null)
		{
			targetCam = UIStateMachine.StaticUIMachine.rootCamera.camera;
		}
		else
		{
			targetCam = cameraT;
		}

		m_targetCam = targetCam;
		// One above the target camera's depth, so this camera draws after it, over the UI.
		m_Camera.depth = m_targetCam.depth+1f;

		m_ViewPort.sourceCamera = m_targetCam;
		m_ViewPort.topLeft = topLeft;
		m_ViewPort.bottomRight = bottomRight;

		// A zero duration keeps the previous m_loopT, and resetting m_passT restarts the resize
		// window in Update.
		if (duration > 0)
		{
			m_loopT = duration;
		}
		m_passT = 0;

		Vector3 topLeftScreen = m_targetCam.WorldToScreenPoint(m_ViewPort.topLeft.position);
		Vector3 bottomRightScreen = m_targetCam.WorldToScreenPoint(m_ViewPort.bottomRight.position);;

		// Viewport-relative rect from the two markers: with topLeft at (100,500) and bottomRight
		// at (300,200) on a 1000x1000 screen it is x 0.1, y 0.2, width 0.2, height 0.3, and only
		// the height feeds the scale, giving fullSize*0.3.
		Rect screenRect = new Rect((float)topLeftScreen.x / (float)Screen.width, (float)bottomRightScreen.y / (float)Screen.height, ((float)bottomRightScreen.x - (float)topLeftScreen.x) / Screen.width, ((float)topLeftScreen.y - (float)bottomRightScreen.y) / Screen.height);
		float scale = m_ViewPort.fullSize * screenRect.height;

		// The previously shown model is destroyed, so a group holds one model at a time.
		if( m_Anim != null )
		{
			GameObject.Destroy( m_Anim.gameObject );
			m_Anim = null;
		}

		m_Anim = null;

		// The object must carry an Animation with an Idle clip; it is reparented under this group
		// and placed according to the scale.
		m_Anim = _Object.GetComponent<Animation>();
		m_Anim.transform.parent = transform;

		m_Anim.transform.localScale = Vector3.one * scale;
		m_Anim.transform.localPosition = new Vector3(0,-scale,scale);
		m_Anim.transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));

		m_Anim.GetClip("Idle").wrapMode = WrapMode.Loop;
		m_Anim.PlayQueued("Idle",QueueMode.PlayNow);

		Transform[] arrTrans = m_Anim.GetComponentsInChildren<Transform>();
		for(int i=0; i<arrTrans.Length; i++)
		{
			// Every child takes this group's layer, so the whole model renders with the group's
			// layer settings.
			arrTrans[i].gameObject.layer = gameObject.layer;
		}

		// Applies an earlier SetEnable(false) to the newly adopted model.
		if( false == m_Active )
		{
			m_Anim.gameObject.SetActive( m_Active );
		}
	}

	public void SetEnable(bool _active)
	{
		// Stored so that a model adopted later by SetViewPort also gets this state.
		m_Active = _active;

		if( m_Anim != null )
		{
			m_Anim.gameObject.SetActive( _active );

			// Re-enabling restarts the looping Idle clip.
			if( _active )
			{
				m_Anim.GetClip("Idle").wrapMode = WrapMode.Loop;
				m_Anim.PlayQueued("Idle",QueueMode.PlayNow);
			}
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Runs only while m_passT is below m_loopT, so for that many seconds after SetViewPort the
		// size follows the markers, repeating the rect math each frame.
		if (gameObject.activeSelf && (m_Anim != null) && (m_loopT > m_passT))
		{
			m_passT += Time.deltaTime;

			Vector3 topLeftScreen = m_targetCam.WorldToScreenPoint(m_ViewPort.topLeft.position);
			Vector3 bottomRightScreen = m_targetCam.WorldToScreenPoint(m_ViewPort.bottomRight.position);;
			
			Rect screenRect = new Rect((float)topLeftScreen.x / (float)Screen.width, (float)bottomRightScreen.y / (float)Screen.height, ((float)bottomRightScreen.x - (float)topLeftScreen.x) / Screen.width, ((float)topLeftScreen.y - (float)bottomRightScreen.y) / Screen.height);
			float scale = m_ViewPort.fullSize * screenRect.height;
			
			m_Anim.transform.localScale = Vector3.one * scale;
			m_Anim.transform.localPosition = new Vector3(0,-scale,scale);
		}
	}
}
