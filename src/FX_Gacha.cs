/*
 * Activates the first lv entries of LevelSGroup and deactivates the rest; for example, lv 3 with
 * five entries shows indices 0 to 2.
 */
using UnityEngine;

public class FX_Gacha : MonoBehaviour {
	public GameObject[] LevelSGroup;
	
	public void SetLevel(int lv)
	{
		for (byte i = 0;  i < LevelSGroup.Length; i++)
		{
			LevelSGroup[i].gameObject.SetActive(false);	
			
			if (i <= lv - 1)
			{
				LevelSGroup[i].gameObject.SetActive(true);					
			}
		}
	}
}
