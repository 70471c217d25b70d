/*
 * Adds nothing to the base, so closing destroys the window object.
 */
using UnityEngine;

public class FriendUIMgr : BaseUIMgr {

}
