/*
 * A Unity component carrying an enabled flag and an overridable validity check, hidden from the
 * Inspector once it wakes.
 */
using UnityEngine;

public class NHUIHelperUserData : MonoBehaviour {
    public bool isEnabled = true;

    /// <summary>
    /// The base class always reports valid; subclasses can override this to apply their own check.
    /// </summary>
    public virtual bool isValid { 
        get { 
            return true; 
        } 
    }

    // Use this for initialization
    protected void Awake() {
        this.hideFlags = HideFlags.HideInInspector;
    }
}
