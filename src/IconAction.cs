/*
 * Empty MonoBehaviour base shared by the IconActionButton component classes.
 */
using UnityEngine;

public class IconAction : MonoBehaviour 
{

}
