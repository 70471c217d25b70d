/*
 * A CommonChat subclass that adds no members of its own.
 */
using UnityEngine;

public class CommonChat_InGame : CommonChat {


}
