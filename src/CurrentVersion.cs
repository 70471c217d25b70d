/// <summary>
/// Version of this application build; CDS checks it against the versions the CDN allows, and the
/// option and login screens show it.
/// </summary>
public static class CurrentVersion
{
	public static string version = "1.0.0";
}
