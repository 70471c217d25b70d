using UnityEngine;

/// <summary>
/// Virtual joystick that appears where the player touches: the first touch (or mouse press) sets
/// the pad's centre, and dragging gives the direction. Axes is the drag from the centre divided by
/// the pad radius (at most length 1); X is its horizontal direction (-1, 0 or 1).
/// </summary>
public class DynamicDpad : MonoBehaviour
{
	/// <summary>Drag distance, in pixels, that gives a full push.</summary>
	public float radius = 100f;

	bool m_HasTouch = false;
	Vector2 m_Center = Vector2.zero;
	Vector2 m_Axes = Vector2.zero;

	public bool HasTouch
	{
		get { return m_HasTouch; }
	}

	public Vector2 Axes
	{
		get { return m_Axes; }
	}

	public int X
	{
		get { return (m_Axes.x > 0f) ? 1 : ((m_Axes.x < 0f) ? -1 : 0); }
	}

	void Update()
	{
		bool pressed;
		bool began;
		Vector2 pos;

		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			pos = touch.position;
			began = (touch.phase == TouchPhase.Began);
			pressed = (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled);
		}
		else
		{
			pos = Input.mousePosition;
			began = Input.GetMouseButtonDown(0);
			pressed = Input.GetMouseButton(0);
		}

		if (!pressed)
		{
			m_HasTouch = false;
			m_Axes = Vector2.zero;
			return;
		}

		if (began || !m_HasTouch)
		{
			m_HasTouch = true;
			m_Center = pos;
		}

		Vector2 drag = (pos - m_Center) / radius;
		if (drag.sqrMagnitude > 1f)
			drag = drag.normalized;
		m_Axes = drag;
	}
}
