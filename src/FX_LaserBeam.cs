/*
 * Draws a beam from this object to TargetPoint with an added LineRenderer, keeps a spawned marker
 * on the target, and scrolls this renderer's material texture. Start builds the line and marker
 * and disables the component when there is no textured material. Update then recomputes endpoints,
 * tiling and offset every frame, and OnDestroy removes the marker.
 */
using UnityEngine;

public class FX_LaserBeam : MonoBehaviour {
	public Material Meterial;
	public Color StartColor = Color.red;
	public Color EndColor = Color.yellow;
		
	public int Width = 1;
	
	public GameObject TargetPoint;					//타겟하고 가운데 표시 ex) 에임
	public GameObject TargetPointPrefab;			//인스턴시에이트하는 레이저 타겟해이하나.
	
	/// <summary>
	/// Instance of TargetPointPrefab created in Start, moved onto TargetPoint every frame and
	/// destroyed together with this component.
	/// </summary>
	protected GameObject m_Prefab;
		
	public float m_ScrollSpeedX = 1.0f;				//스크롤
	public float m_TilingX = 1.0f;		
	public bool TilingFix = false;				
	
	protected float m_fTilingX = 1.0f;				//Tiling 조절
	
	protected float m_fOffsetX = 0.0f;				//실시간 오프셋 (Tiling값 짤림 방지)
	protected Vector3 m_OriginalScale = new Vector3();
	protected Vector2 m_OriginalTiling = new Vector2();
	protected Renderer m_Renderer;

	protected Vector2 m_EndOffset = new Vector2();
	
	void Start () {
		//라인정보 초기화
		LineRenderer line = this.gameObject.AddComponent<LineRenderer>();	
		line.material = Meterial;
		line.SetColors(StartColor, EndColor);
		line.SetWidth(Width, Width);
		
		m_Prefab = Instantiate(TargetPointPrefab, TargetPoint.transform.position, TargetPoint.transform.rotation) as GameObject;
		
		m_Renderer = renderer;
		if (m_Renderer == null || m_Renderer.sharedMaterial == null || m_Renderer.sharedMaterial.mainTexture == null)
		{
			this.enabled = false;
			return;
		}
		
		renderer.material.mainTextureScale = new Vector2(m_fTilingX, 1);
		
		//End 지점에서 lossyScale.x에 따라 튀는 문제들을 해결하기 위한 오프셋값....
		m_EndOffset.x = 1 - (m_fTilingX - (int)m_fTilingX + ((m_fTilingX - (int)m_fTilingX) < 0 ? 1 : 0));		
	}
		
	void Update () {
		LineRenderer line = this.GetComponent<LineRenderer>();
			
		//타겟부터 캐릭터 위치까지 그리기
		Vector3 start = this.transform.position;
		Vector3 end = TargetPoint.transform.position;
	
		// Point 0 is the target and point 1 is this object, so StartColor appears at the target
		// end.
		line.SetPosition(0, end);  
		line.SetPosition(1, start);
		
		//인스턴시에이션 한 모델
		if (m_Prefab != null)
			m_Prefab.transform.position = TargetPoint.transform.position;
		
		// Depth is dropped before measuring, so only x/y distance counts; the 0.01 factor turns
		// 250 units into 2.5, which the clamp below turns into 1.
		start.z = 0f; end.z = 0f;
		
		float l_fDistance;
		l_fDistance = (start - end).magnitude * 0.01f;
		
		// Without TilingFix the inspector tiling is used; with it, tiling follows the distance,
		// capped at 1.
		if (TilingFix == false)
			m_fTilingX = m_TilingX;
		
		//거리에 따라 Tiling 조정.	
		else if (l_fDistance >= 1)	m_fTilingX = 1;
		else						m_fTilingX = l_fDistance;

		if ((m_Renderer == null) || (m_Renderer.sharedMaterial == null) || (m_Renderer.sharedMaterial.mainTexture == null))
			return;

		// When scrolling with a recorded original scale, tiling is rescaled by the current
		// lossyScale.x relative to it, replacing the choice made above.
		if (m_ScrollSpeedX != 0 && m_OriginalScale.x != 0)
		{
			m_fTilingX = m_OriginalTiling.x * (transform.lossyScale.x / m_OriginalScale.x);
		}
		
		renderer.material.mainTextureScale = new Vector2(m_fTilingX, 1);
		
		// The offset grows by m_ScrollSpeedX per second; speed 1 at 60 fps adds about 0.0167 per
		// frame.
		m_fOffsetX += Time.deltaTime * m_ScrollSpeedX;
		m_Renderer.material.mainTextureOffset = new Vector2(m_fOffsetX, 0);
	}
	
	void OnDestroy () {
		if (m_Prefab != null)
			Destroy(m_Prefab);
	}
}
