/*
 * Static version numbers shared across scenes. Version formats them as major.minor.build, for
 * example 1.0.0.
 */
using UnityEngine;

public static class VersionInfo
{
    public static int vMajor;
    public static int vMinor;
    public static int vBuild;
    public static int devBuildNumber;

    public static string Version
    {
        get
        {
            return string.Format("{0}.{1}.{2}", vMajor, vMinor, vBuild);
        }
    }
}
