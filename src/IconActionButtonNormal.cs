/*
 * Another IconAction subclass with an empty body and no added behavior.
 */
using UnityEngine;

public class IconActionButtonNormal : IconAction 
{

}
