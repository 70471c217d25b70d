/*
 * Empty component with no fields or methods.
 */
using UnityEngine;
using ZenriMex;

public class NHWindow_Character_StateInfo : MonoBehaviour {
}
