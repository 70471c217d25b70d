/*
 * On Awake, copies character brightness and rim lighting settings from the scene's background onto
 * this object's shader properties through Actor.UpdateShaderProperty, using the property IDs
 * cached by NHBackground. An object tagged ScenarioBackground takes precedence over one tagged
 * Background; if neither exists, or the found object has no NHBackground, nothing is changed. The
 * public trigger methods take no action.
 */
#region Using Directives


using UnityEngine;

#endregion

#region Public Classes

public class NHBackgroundActor : MonoBehaviour {
    //------------------------------------------------------------

    #region Unity Methods

    void Awake() {
        GameObject backgroundObjectRef = GameObject.FindGameObjectWithTag("ScenarioBackground");
        if (backgroundObjectRef == null) {
            backgroundObjectRef = GameObject.FindGameObjectWithTag("Background");
        }

        if (backgroundObjectRef != null) {
            NHBackground background = backgroundObjectRef.GetComponent<NHBackground>();
            if (background != null) {
                Actor.UpdateShaderProperty(
                    gameObject, 
                    NHBackground.BrightnessNameID, background.characterBrightness,
                    NHBackground.RimColorNameID, background.characterRimColor,
                    NHBackground.RimRangeNameID, background.characterRimRange,
                    NHBackground.RimPowerNameID, background.characterRimPower
                );
            }
        }
    }

    #endregion

    //------------------------------------------------------------
    // for animation trigger

    #region Public Methods

    public void AnimationTriger(string TrigerName) {
    }

    public void AnimationSoundTriger(string TrigerName) {
    }

    public void AnimationAttackTriger() {

    }

    #endregion
}

#endregion
