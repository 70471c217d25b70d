/*
 * Holds a reference to a notice action bar.
 */
using UnityEngine;

public class NHNotice : MonoBehaviour
{
	public NHNoticeActionBar actionObj;

}
