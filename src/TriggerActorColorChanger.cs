/*
 * Tints a CharacterControl3D with this color while it overlaps triggers using this script, keeping
 * an entry count on the character that all such triggers share.
 */
using UnityEngine;


public class TriggerActorColorChanger : MonoBehaviour
{
	public Color color = Color.gray;

	void OnTriggerEnter(Collider col)
	{
		CharacterControl3D cc = col.gameObject.GetComponent<CharacterControl3D>();
		if(null != cc)
		{
			cc.m_TriggerEnterCount += 1;
			// Only the first overlapping trigger tints the character, and white returns only when
			// the count reaches zero.
			if(1 >= cc.m_TriggerEnterCount)
				cc.ChangeMatColor(color);
		}
	}

	void OnTriggerExit(Collider col)
	{
		CharacterControl3D cc = col.gameObject.GetComponent<CharacterControl3D>();
        if (null != cc)
        {
			cc.m_TriggerEnterCount -= 1;
			if(0 == cc.m_TriggerEnterCount)
				cc.ChangeMatColor(Color.white);
        }
	}
}
