/*
 * Holds build settings in the editor. Its serialized fields choose platform, target and build type
 * and hold the version numbers, which Init and StartBuild copy into the static VersionInfo.
 * GenerateBinaryName turns these settings into an output file name. StartBuildEx is a static path
 * that resets VersionInfo to 1.0.0, optionally bumps the counters, and then names the binary.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class BuildCommander : SingletonUtil<BuildCommander>
{
    public enum BuildType
    {
        Default = -1,

        Dev,
        QA,
        Official,
    }

    public enum BuildPlatform
    {
        Android,
        iOS,
    }

    public enum BuildTarget
    {
        Google_DONTCARE,
        Google_Release,

        IOS_DONTCARE,
        IOS_Adhoc, // Test
        IOS_AppStore, // Release
    }

    public bool isDevBuild = false; // Deprecated, 하위호환성을 위해 임시로 남겨둠

    public bool isBuildTest = false; // 테스트빌드인지 (true: 최종 배포 버전이 아니라는 의미)
    public BuildType buildType = BuildType.QA;
    public BuildTarget buildTarget = BuildTarget.IOS_DONTCARE;
    public BuildPlatform buildPlatform = BuildPlatform.iOS;
    public bool useAPKExpansion = false;

    public bool connectWithProfiler = false;

    public bool androidProjectOnly = false; // true: 안드로이드 프로젝트를 생성함, false: APK를 auto build함

    public int vMajor = 0;
    public int vMinor = 0;
    public int vBuild = 0;
    public int devBuildNumber = 0;

    public string apkName = string.Empty;

    public string bundleVersion
    {
        get { return string.Format("{0}.{1}.{2}", vMajor, vMinor, vBuild); }
    }
    public int bundleVersionCode
    {
        get
        {
            // Example: version 1.2.3 gives 10000 + 200 + 3 = 10203. Codes stay distinct only while
            // vMinor and vBuild remain within 0–99.
            return vMajor * 10000 + vMinor * 100 + vBuild;
        }
    }

    public bool isReleaseBuild
    {
        get
        {
            // Only Google_Release and IOS_AppStore count as release builds. The DONTCARE and Adhoc
            // targets do not.
            switch (buildTarget)
            {
                case BuildTarget.Google_Release:
                case BuildTarget.IOS_AppStore:
                    return true;
            }

            return false;
        }
    }

    public override void Init()
    {
        // The object is kept across scene loads until OnLevelWasLoaded sees the Loading scene and
        // destroys it.
        DontDestroyOnLoad(gameObject);

        VersionInfo.vMajor = vMajor;
        VersionInfo.vMinor = vMinor;
        VersionInfo.vBuild = vBuild;
        VersionInfo.devBuildNumber = devBuildNumber;
    }

    void OnLevelWasLoaded(int level)
    {
        if (Application.loadedLevelName == "Loading")
        {
            Destroy(gameObject);
        }
    }

    // BuildTarget To String Converter
    public static string BuildTargetToString(BuildTarget buildTarget)
    {
        switch (buildTarget)
        {
            //--- Android
            case BuildTarget.Google_Release: return "release";

            //--- iOS
            case BuildTarget.IOS_Adhoc: return "Adhoc";
            case BuildTarget.IOS_AppStore: return "AppStore";

            // DONTCARE targets, and any target not listed, map to an empty string.
            default: return string.Empty;
        }
    }

    public string StartBuild(BuildType buildType = BuildType.Default)
    {
        // Default keeps the inspector value. Any other argument overwrites the field before
        // naming.
        if (buildType != BuildType.Default)
            this.buildType = buildType;

        VersionInfo.vMajor = vMajor;
        VersionInfo.vMinor = vMinor;
        VersionInfo.vBuild = vBuild;
        VersionInfo.devBuildNumber = devBuildNumber;

        // The result is also stored in apkName.
        return GenerateAPKName();
    }

    public static string GenerateBinaryName(BuildPlatform buildPlatform, BuildTarget buildTarget, BuildType buildType, int devBuildNumber)
    {
        string compReleaseStr = "Google";
        string compTargetStr = string.Empty;
        string fileExtension = "apk";

        if (buildPlatform == BuildPlatform.iOS)
        {
            compReleaseStr = "Apple";
            fileExtension = "ipa";
            // A DONTCARE target drops the suffix entirely. Any other target yields a suffix that
            // starts with an underscore placed right after the v.
            compTargetStr = buildTarget == BuildTarget.IOS_DONTCARE ? string.Empty : "_" + BuildTargetToString(buildTarget);
        }
        else
        {
            compReleaseStr = "Google";
            fileExtension = "apk";
            compTargetStr = buildTarget == BuildTarget.Google_DONTCARE ? string.Empty : "_" + BuildTargetToString(buildTarget);
        }

        // Example: iOS, IOS_Adhoc, QA and dev build 7 give NH_Apple_QA_v_Adhoc_<yyMM>_7.ipa. With
        // IOS_DONTCARE the result is NH_Apple_QA_v_<yyMM>_7.ipa. The year-month part comes from
        // the local clock, so the same inputs give different names in different months.
        string assetName = string.Format("NH_{0}_{1}_v{2}_{3}_{4}.{5}",
                                    compReleaseStr,
                                    buildType.ToString(),
                                    compTargetStr,
					DateTime.Now.ToString("yyMM"),
                                    devBuildNumber,
                                    fileExtension);

        return assetName;
    }

    public string GenerateAPKName()
    {
        apkName = GenerateBinaryName(buildPlatform, buildTarget, buildType, devBuildNumber);

        return apkName;
    }

    public static string StartBuildEx(bool isBuildTest, bool increaseBuildNumber, bool increaseDevBuildNumber, BuildPlatform buildPlatform, BuildTarget buildTarget, BuildType buildType, string bundleVersion, int devBuildNumber)
    {
        // VersionInfo is reset to 1.0.0 with dev build 0 before the optional increments. So the
        // results are at most build 1 and dev build 1, whatever was stored before.
        ImportBuildVersionInfoEx();

        if (increaseBuildNumber) VersionInfo.vBuild++;
        if (increaseDevBuildNumber) VersionInfo.devBuildNumber++;

        // Test builds skip the export step.
        if (!isBuildTest)
            ExportBuildVersionInfoEx();

        // The name uses the devBuildNumber argument, not the VersionInfo value incremented above.
        return GenerateBinaryName(buildPlatform, buildTarget, buildType, devBuildNumber);
    }

    public static void ImportBuildVersionInfoEx()
    {
        VersionInfo.vMajor = 1;
        VersionInfo.vMinor = 0;
        VersionInfo.vBuild = 0;
        VersionInfo.devBuildNumber = 0;
    }

    public static void ExportBuildVersionInfoEx()
    {
    }
}
