/*
 * Fades the background's renderer colors toward a tint and back, spawns an optional camera effect
 * under the control camera, and holds lighting values and cached shader property IDs that
 * character objects read. Awake gathers the object renderers, and Init adds the obstacle renderers
 * and the camera effect. ChangeBackgroundColor and RestoreBackgroundColor each restart one shared
 * coroutine that writes an interpolated color to the collected renderers and props every frame.
 * The tint is stored so the restore can fade back from it to white.
 */
#region Using Directives

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

#endregion

#region Public Classes

public class NHBackground : MonoBehaviour {
    #region Public Fields

    public GameObject objectRoot = null;
    public GameObject propRoot = null;
    /// <summary>
    /// Brightness and rim values read by NHBackgroundActor and pushed into its shader properties;
    /// nothing in this class uses them.
    /// </summary>
    public float characterBrightness = 1.0f;
    public Color characterRimColor = Color.white;
    public float characterRimRange = 0;
    public float characterRimPower = 0;
    public GameObject cameraEffectPrefab = null;
    public Vector3 cameraEffectPosition = Vector3.zero;
    public Vector3 cameraEffectRotation = Vector3.zero;

    #endregion

    #region Public Properties

    public static int BrightnessNameID {
        get {
            // 0 means not yet looked up; the ID is fetched once and then shared by all instances.
            if (brightnessNameID == 0) {
                brightnessNameID = Shader.PropertyToID("_Brightness");
            }

            return brightnessNameID;
        }
    }

    public static int RimColorNameID {
        get {
            if (rimColorNameID == 0) {
                rimColorNameID = Shader.PropertyToID("_RimColor");
            }

            return rimColorNameID;
        }
    }

    public static int RimRangeNameID {
        get {
            if (rimRangeNameID == 0) {
                rimRangeNameID = Shader.PropertyToID("_RimRange");
            }

            return rimRangeNameID;
        }
    }

    public static int RimPowerNameID {
        get {
            if (rimPowerNameID == 0) {
                rimPowerNameID = Shader.PropertyToID("_RimPower");
            }

            return rimPowerNameID;
        }
    }

    #endregion

    #region Protected Fields

    protected static int brightnessNameID = 0;
    protected static int rimColorNameID = 0;
    protected static int rimRangeNameID = 0;
    protected static int rimPowerNameID = 0;

    /// <summary>
    /// Gathered once in Awake, so renderers added under objectRoot later are not faded.
    /// </summary>
    protected Renderer[] objectRenderers = null;
    protected Coroutine changingBackgroundColorCoroutine = null;
    protected Color objectColor;

    protected Renderer[] obstacleRenderers = null;
    protected GameObject cameraEffect = null;

    #endregion

    #region Unity Methods

    void Awake() {
        if (objectRoot != null) {
            objectRenderers = objectRoot.GetComponentsInChildren<Renderer>();
        }
    }

    #endregion

    //------------------------------------------------------------

    #region Public Methods

    public void Init(GameObject obstacleRoot) {
        if (cameraEffectPrefab != null) {
            // The effect is parented to the control camera rather than to this object, so
            // OnDestroy removes it explicitly; without a camera it stays at the scene root and the
            // offsets act in world space.
            cameraEffect = GameObject.Instantiate(cameraEffectPrefab) as GameObject;
            if (cameraEffect != null) {
                if (SingletonUtil<CameraMgr>.Instance.ControlCam != null) {
                    cameraEffect.transform.parent = SingletonUtil<CameraMgr>.Instance.ControlCam.transform;
                }
                cameraEffect.transform.localPosition = cameraEffectPosition;
                cameraEffect.transform.localRotation = Quaternion.Euler(cameraEffectRotation);
            }
        }

        if (obstacleRoot != null) {
            obstacleRenderers = obstacleRoot.GetComponentsInChildren<Renderer>();
        }
    }

    #endregion

    //------------------------------------------------------------

    #region Protected Methods

    void OnDestroy() {
        if (cameraEffect != null) {
            Destroy(cameraEffect);
            cameraEffect = null;
        }
    }

    #endregion

    //------------------------------------------------------------

    #region Public Methods

    public void ChangeBackgroundColor(Color color) {
        objectColor = color;

        // Stopping the running fade keeps two coroutines from writing colors in the same frame.
        if (changingBackgroundColorCoroutine != null) {
            StopCoroutine(changingBackgroundColorCoroutine);
        }

        // This fade always starts from white, not from the color currently shown, and lasts 0.75
        // seconds.
        changingBackgroundColorCoroutine = StartCoroutine(ChangingBackgroundColor(Color.white, color, 0.75f));
    }

    public void RestoreBackgroundColor() {
        if (changingBackgroundColorCoroutine != null) {
            StopCoroutine(changingBackgroundColorCoroutine);
        }

        // Fades from the last requested tint back to white over 0.25 seconds.
        changingBackgroundColorCoroutine = StartCoroutine(ChangingBackgroundColor(objectColor, Color.white, 0.25f));
    }
    
    #endregion

    //------------------------------------------------------------

    #region Protected Methods

    private IEnumerator ChangingBackgroundColor(Color fromColor, Color toColor, float duration) {
        NHGameProp[] gameProps = null;
        if (propRoot != null) {
            // Props are collected when the fade starts, so props added under propRoot during it
            // are skipped.
            gameProps = propRoot.GetComponentsInChildren<NHGameProp>();
        }

        float time = 0.0f;
        float timeConst = duration;

        Color tempColor;
        while (true) {
            time += Time.deltaTime;

            // Once time passes the duration, the exact target color is applied and time becomes
            // -1, so the loop ends after this frame's writes without yielding again; e.g. duration
            // 0.75 at time 0.3 gives a blend factor of 0.4.
            if (time > timeConst) {
                tempColor = toColor;
                time = -1.0f;
            }
            else {
                tempColor = Color.Lerp(fromColor, toColor, time / timeConst);
            }

            if (objectRenderers != null) {
                for (int count = objectRenderers.Length, i = 0; i < count; ++i) {
                    // Renderer.material gives each renderer its own material instance, so the tint
                    // does not change the shared asset.
                    objectRenderers[i].material.color = tempColor;
                }
            }

            if (obstacleRenderers != null) {
                for (int count = obstacleRenderers.Length, i = 0; i < count; ++i) {
                    obstacleRenderers[i].material.color = tempColor;
                }
            }

            if (gameProps != null) {
                for (int count = gameProps.Length, i = 0; i < count; ++i) {
                    gameProps[i].ChangeMaterialColor(tempColor);
                }
            }

            if (time == -1.0f) {
                break;
            }

            yield return null;
        }
    }
    #endregion
}

#endregion
