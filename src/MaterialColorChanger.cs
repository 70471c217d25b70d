/*
 * Tints the materials of renderers that are on screen toward a shared colour, then fades them back
 * to white. Visible instances sit in one static list, and a per-instance coroutine applies the
 * shared colour. Only the instance flagged as colour changer steps that colour each frame, so
 * every visible object stays in step.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
public class MaterialColorChanger : MonoBehaviour {

    /// <summary>
    /// Holds the instances that are currently visible; the Contains check on entry keeps each one
    /// in the list only once.
    /// </summary>
    static List<MaterialColorChanger> m_InvisiObj = new List<MaterialColorChanger>();
    static Color m_SetedColor = Color.white;
    bool m_bRestore;
	/// <summary>
	/// The current colour, shared by every instance: only the changer steps it, and the rest apply
	/// it as it is.
	/// </summary>
	static Color m_newColor = Color.white;
	bool m_bColorChanger;
    StringBuilder strBuilder = new StringBuilder();

    void OnBecameVisible()
    {
        if (m_InvisiObj.Contains(this) == false)
        {
            m_InvisiObj.Add(this);
            // An object that appears while a tint is active starts following the shared colour
            // without the changer role, so it never steps the colour itself.
            if (m_SetedColor != Color.white)
            {
                StartCoroutine("ChangeMapMaterialColor", m_SetedColor);
            }
        }
    }

    void OnBecameInvisible()
    {
        m_InvisiObj.Remove(this);
        // The changer role passes to the first active listed instance whose first material is
        // fully opaque, so the shared colour keeps moving after this one leaves the screen.
        if (m_bColorChanger && m_SetedColor != Color.white)
        {
            m_bColorChanger = false;
            for (int i = 0, max = m_InvisiObj.Count; i < max; ++i)
            {
                MaterialColorChanger other = m_InvisiObj[i];
                if (other != null && other.gameObject.activeSelf && other.renderer.materials[0].color.a == 1.0f)
                {
                    other.StopCoroutine("ChangeMapMaterialColor");
                    other.StartCoroutine("ChangeMapMaterialColor", m_SetedColor);
                    other.m_bColorChanger = true;
                    break;
                }
            }
        }
        // Ends the darkening loop of a running coroutine; it then follows the shared colour back to white.
        m_bRestore = true;
    }

    void OnDestroy()
    {
        m_InvisiObj.Remove(this);
    }

	public static void SetMaterialColor(Color ColorValue)
    {
        m_SetedColor = ColorValue;
        bool bChangerSet = false;
        for(int i =0,max =m_InvisiObj.Count;i<max;++i)
		{
			try
			{
				if(m_InvisiObj[i] != null && m_InvisiObj[i].gameObject.activeSelf)
				{
					// All roles are cleared first, so only the first opaque instance in the list
					// ends up as the changer.
					m_InvisiObj[i].m_bColorChanger = false;
					if(m_InvisiObj[i].gameObject.renderer.materials[0].color.a == 1.0f)
					{
						m_InvisiObj[i].StopCoroutine("ChangeMapMaterialColor");
						m_InvisiObj[i].StartCoroutine("ChangeMapMaterialColor",ColorValue);
					}

					if(!bChangerSet && m_InvisiObj[i].gameObject.renderer.materials[0].color.a == 1.0f)
					{
						m_InvisiObj[i].m_bColorChanger = true;
						bChangerSet = true;
					}
				}
			}
			catch(System.Exception)
			{
			}
		}
    }

	public static void RestoreMeterialColor()
	{
		m_SetedColor = Color.white;
		// restore to orignial material color
		for(int i=0, nMax = m_InvisiObj.Count; i<nMax; ++i)
		{
			m_InvisiObj[i].m_bRestore = true;
		}
	}

    void SetMaterailColor(Color ColorValue)
    {
        for (int i = 0; i < renderer.materials.Length; ++i )
        {
			renderer.materials[i].color = ColorValue;
        }
    }

	IEnumerator ChangeMapMaterialColor(Color TargetColor)
    {
        m_bRestore = false;

		// The current colour is applied straight away, so a late starter jumps to wherever the
		// fade has reached.
		SetMaterailColor(m_newColor);
        while (true)
        {
            float Value = -0.02f;
            // Each frame the changer lowers r, g and b by 0.02 and clamps them at the target.
            // Going from white to a grey of 0.5 takes 25 frames.
            if (m_bColorChanger && m_newColor != TargetColor)
            {
                m_newColor.r += Value;
                m_newColor.g += Value;
                m_newColor.b += Value;
                if (TargetColor.r > m_newColor.r) m_newColor.r = TargetColor.r;
                if (TargetColor.g > m_newColor.g) m_newColor.g = TargetColor.g;
                if (TargetColor.b > m_newColor.b) m_newColor.b = TargetColor.b;
            }
            SetMaterailColor(m_newColor);
            yield return null;
            // This check comes after the yield, so each frame's colour is applied before the
            // darkening loop is left.
            if (m_bRestore) break;
        }
        while (true)
        {
            float Value = 0.06f;
			// Brightening runs three times faster. Going from 0.5 back to 1.0 takes 9 frames, and
			// the last step is clamped to white.
			if (m_bColorChanger && m_newColor != Color.white)
            {
                m_newColor.r += Value;
                m_newColor.g += Value;
                m_newColor.b += Value;
                if (Color.white.r < m_newColor.r) m_newColor.r = Color.white.r;
                if (Color.white.g < m_newColor.g) m_newColor.g = Color.white.g;
                if (Color.white.b < m_newColor.b) m_newColor.b = Color.white.b;
            }
            SetMaterailColor(m_newColor);
            if (m_newColor == Color.white) break;
            yield return null;
        }
		// Once the role is cleared here, only SetMaterialColor or a handoff can grant it again.
		m_bColorChanger = false;
    }

}
