/*
 * Runs the watch effect. SetAnimFunc shows the effect with two particle copies and the fade
 * overlay and remembers the summon or item passed in; CallByReultView clears what was remembered,
 * and EffectActive hides the object 0.1 seconds later through a coroutine.
 */
using UnityEngine;
using System.Collections;
using ZenriMex;

public class InStoreWatchEffect : MonoBehaviour
{
	public GameObject WatchModel;
	public GameObject Particle_1;
	public GameObject Particle_2;

	[HideInInspector]
	public Container_Store store;
	private Item saveItem;
	private Summons saveSummon;

	public void SetAnimFunc(Summons s = null, Item i = null)
	{
		gameObject.SetActive(true);
		WatchModel.gameObject.SetActive(true);
		// The copies have no parent and use the prefab's local position and rotation as world
		// values.
		Instantiate(Particle_1, Particle_1.transform.localPosition, Particle_1.transform.localRotation);
		Instantiate(Particle_2, Particle_2.transform.localPosition, Particle_2.transform.localRotation);

		if (UIStateMachine.StaticUIMachine != null)
		{
			UIStateMachine.StaticUIMachine.FadeEvent.gameObject.SetActive(true);
		}

		saveSummon = null;
		saveItem = null;

		// When both are passed, only the summon is kept.
		if (s != null)
		{
			saveSummon = s;
		}
		else if (i != null)
		{
			saveItem = i;
		}
	}

	public void CallByReultView()
	{
		saveSummon = null;
		saveItem = null;
	}

	public void EffectActive()
	{
		StartCoroutine("ActiveFalse");
	}

	IEnumerator ActiveFalse()
	{
		yield return new WaitForSeconds(0.1f);

		gameObject.SetActive(false);
	}
}
