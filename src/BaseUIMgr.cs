/*
 * Base for UI windows; closing destroys the whole window object.
 */
using UnityEngine;

public class BaseUIMgr : MonoBehaviour {

    public virtual void CloseWindow()
    {
        Destroy(gameObject);
    }
}
