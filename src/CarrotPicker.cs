/*
 * Places and hides a ground marker for click-to-move. UpdateCarrot reads the left mouse button and
 * ray-casts from the pointer. It returns true only when the marker was just moved onto Ground.
 * Clicking an Enemy, releasing near the character or the character having an action target hides
 * the marker. SetUpMomCharCon must run before UpdateCarrot.
 */
using UnityEngine;

public class CarrotPicker : MonoBehaviour 
{
	// Main
	private CharacterControl	m_CharCon;
	//Transform
	public Transform			m_Trans;
	public GameObject			m_CarrotObj;
	public GameObject			m_RingObj;
	
	
	private void Awake()
	{
		m_Trans		= transform;
	}
	
	private void Start()
	{
		HideCarrot();
	}
	
	public bool UpdateCarrot()
	{
		// 필드에 이펙트를 출력할 것이다...
		if (UnityEngine.Input.GetMouseButton(0) || 
			UnityEngine.Input.GetMouseButtonDown(0))
		{
			RaycastHit hit = ScreanPointToRay();
			
			if (hit.collider != null)
			{
				if (hit.collider.CompareTag("Ground")) 
				{
					VisibleCarrot();
					transform.position = hit.point;
					return true;
				}
				else if (hit.collider.CompareTag("Enemy"))
				{
					HideCarrot();
				}
			}			
		}
		
		// Release is only checked when the pointer isn't over a UI widget. A release on Ground
		// within 1.5 units of the character hides the marker.
		if (UICamera.hoveredObject == null || UICamera.hoveredObject == UICamera.fallThrough)
		{
			if (UnityEngine.Input.GetMouseButtonUp(0))
			{
				RaycastHit hit = ScreanPointToRay();
			
				if (hit.collider != null &&
					hit.collider.CompareTag("Ground") && Vector3.Distance(m_CharCon.myTransform.position, hit.point) < 1.5)
				{
					HideCarrot();
				}
			}
		}
		
		
		
		if (m_CharCon.m_ActionTarget != null)
		{
			HideCarrot();
		}
		
		return false;
	}
	
	public void HideCarrot()
	{
		m_CarrotObj.renderer.enabled = false;
		m_RingObj.SetActive(false);
	}
	
	public void VisibleCarrot()
	{
		m_CarrotObj.renderer.enabled = true;
		m_RingObj.SetActive(true);
	}
	
	public bool IsVisibleCarrot()
	{
		return m_CarrotObj.renderer.enabled;
	}
	
	private RaycastHit ScreanPointToRay()
	{
		Ray ray = Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
		RaycastHit outVal;
		// The mask covers every layer except Default and Obstacle. On a miss the returned hit has
		// a null collider, which callers test.
		int layer = (1 << LayerMask.NameToLayer("Default")) |
					(1 << LayerMask.NameToLayer("Obstacle"));
		layer = ~layer;
		Physics.Raycast(ray, out outVal, Mathf.Infinity, layer);
		
		return outVal;
	}
	
	public void SetUpMomCharCon(CharacterControl Con)
	{
		m_CharCon = Con;
	}
	
	public void OnCharTargetReached()
	{
		HideCarrot();
		transform.position = m_CharCon.myTransform.position;
	}
}
