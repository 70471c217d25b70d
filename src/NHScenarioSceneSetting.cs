/*
 * Swaps the global render settings and light probes for this component's own while it is enabled,
 * and puts the earlier ones back when it is disabled. NHCustomRenderSetting copies nine
 * RenderSettings values in either direction. One instance holds the inspector-set values and a
 * private one holds what was saved.
 */
using UnityEngine;

public class NHScenarioSceneSetting : MonoBehaviour {
    [System.Serializable]
    public class NHCustomRenderSetting {
        public Color ambientLight;
        public float flareFadeSpeed;
        public float flareStrength;
        public bool fog;
        public Color fogColor;
        public float fogEndDistance;
        public FogMode fogMode;
        public float fogStartDistance;
        public Material skybox;

        public void BackupFromSystem() {
            ambientLight = RenderSettings.ambientLight;
            flareFadeSpeed = RenderSettings.flareFadeSpeed;
            flareStrength = RenderSettings.flareStrength;
            fog = RenderSettings.fog;
            fogColor = RenderSettings.fogColor;
            fogEndDistance = RenderSettings.fogEndDistance;
            fogMode = RenderSettings.fogMode;
            fogStartDistance = RenderSettings.fogStartDistance;
            skybox = RenderSettings.skybox;
        }

        public void ApplyToSystem() {
            RenderSettings.ambientLight = ambientLight;
            RenderSettings.flareFadeSpeed = flareFadeSpeed;
            RenderSettings.flareStrength = flareStrength;
            RenderSettings.fog = fog;
            RenderSettings.fogColor = fogColor;
            RenderSettings.fogEndDistance = fogEndDistance;
            RenderSettings.fogMode = fogMode;
            RenderSettings.fogStartDistance = fogStartDistance;
            RenderSettings.skybox = skybox;
        }
    }

    public NHCustomRenderSetting customRenderSetting;
    private NHCustomRenderSetting backupRenderSetting = new NHCustomRenderSetting();
    public LightProbes customLightProbes;
    private LightProbes backupLightProbes;

    void OnEnable() {
        // The backup must run before the apply, or the saved copy would hold the custom values and
        // disabling could not restore the scene's own.
        backupRenderSetting.BackupFromSystem();
        customRenderSetting.ApplyToSystem();

        backupLightProbes = LightmapSettings.lightProbes;
        LightmapSettings.lightProbes = customLightProbes;
    }

    void OnDisable() {
        // Several instances restore correctly only when they are disabled in the reverse of the
        // order they were enabled, because each one restores exactly what it saw on enable.
        backupRenderSetting.ApplyToSystem();

        LightmapSettings.lightProbes = backupLightProbes;
    }
}
