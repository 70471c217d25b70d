/*
 * Fills two text templates, a download-page index.html and an iOS manifest XML, by swapping
 * placeholder tags for values held in static fields, and writes the results to the page root
 * folder. The per-platform fields can be saved to and restored from player prefs with
 * ExportPageParams and ImportPageParams, so a later call can rebuild the page from stored values.
 * UpdateMainPage and UpdateManifestXML both read their template line by line. For each tag found
 * on a line, they map the tag to an enum value by its position in a TAGs array and replace every
 * occurrence of it. An optional root prefix turns the app and manifest links into absolute paths.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class NHDownloadPageBuilder
{
	/// <summary>
	/// Folder layout under the project. Templates are read from the template subfolder and filled
	/// files are written to the root, while the bin and res folder names also appear inside links
	/// on the page.
	/// </summary>
	public static class Common
	{
		public const string EDITOR_HOME = @"Build/Common/DownloadPage";
		public const string BINARY = @"bin";
		public const string RESOURCE = @"res";
		public const string TEMPLATE = @"template";

		public static string RootPath { get { return NHCommonUtils.CombineProjectPath(EDITOR_HOME); } }
		public static string BinRootPath { get { return NHCommonUtils.CombinePath(RootPath, BINARY); } }
		public static string ResRootPath { get { return NHCommonUtils.CombinePath(RootPath, RESOURCE); } }
		public static string TmplRootPath { get { return NHCommonUtils.CombinePath(RootPath, TEMPLATE); } }
		public static string CurrentPath { get { return RootPath; } }

		/// <summary>
		/// Paths relative to the page root, used as link prefixes for the app files rather than as
		/// disk paths.
		/// </summary>
		public const string BINARY_Android = @"bin/Android";
		public const string BINARY_IOS = @"bin/IOS";

		public const string INDEX_HTML_FILENAME = @"index.html";
		public const string MANIFEST_IOS_XML_FILENAME = @"manifest_iOS.xml";
	}

	/// <summary>
	/// Page-wide values shared by both templates; ImportPageParams overwrites them and both Update
	/// methods read them.
	/// </summary>
	public static string DownloadPageTitle = "NineHearts Download Page";
	public static string AppName = "NineHearts";

	public static class Index_HTML
	{
		public static string TmplPath { get { return NHCommonUtils.CombineProjectPath( NHCommonUtils.CombinePath( Common.TmplRootPath, Common.INDEX_HTML_FILENAME ) ); } }
		public static string ExportPath { get { return NHCommonUtils.CombineProjectPath( NHCommonUtils.CombinePath( Common.RootPath, Common.INDEX_HTML_FILENAME ) ); } }

		/// <summary>
		/// The position of each tag must equal its TemplateIndexTag value, because UpdateMainPage
		/// casts the FindIndex result to that enum. For example, "{app_name}" at index 1 maps to
		/// AppName. Adding a tag needs the same position in both lists plus a switch case, or it is
		/// replaced with "__UNKNOWN__".
		/// </summary>
		public static readonly string[] TAGs	= new string[]
		{
			"{page_title}",
			"{app_name}",

			"{android_platform_icon_path}",
			"{android_platform_icon_filename}",
			"{android_app_icon_path}",
			"{android_app_icon_filename}",
			"{android_app_build_datetime}",
			"{android_app_build_version}",
			"{android_app_path}",

			"{ios_platform_icon_path}",
			"{ios_platform_icon_filename}",
			"{ios_app_icon_path}",
			"{ios_app_icon_filename}",
			"{ios_app_build_datetime}",
			"{ios_app_build_version}",
			"{ios_manifest_path}",
		};
	}

	/// <summary>
	/// Values 0 to 15 mirror the order of Index_HTML.TAGs, and Invalid is -1 to match
	/// Array.FindIndex's not-found result.
	/// </summary>
	public enum TemplateIndexTag
	{
		Invalid		= -1,
		PageTitle	= 0,
		AppName,

		Android_PlatformIconPath,
		Android_PlatformIconFileName,
		Android_AppIconPath,
		Android_AppIconFileName,
		Android_AppBuildDateTime,
		Android_AppBuildVersion,
		Android_AppPath,

		IOS_PlatformIconPath,
		IOS_PlatformIconFileName,
		IOS_AppIconPath,
		IOS_AppIconFileName,
		IOS_AppBuildDateTime,
		IOS_AppBuildVersion,
		IOS_ManifestPath,
	}

	public static class Manifest_iOS_XML
	{
		public static string TmplPath { get { return NHCommonUtils.CombineProjectPath( NHCommonUtils.CombinePath( Common.TmplRootPath, Common.MANIFEST_IOS_XML_FILENAME ) ); } }
		public static string ExportPath { get { return NHCommonUtils.CombineProjectPath( NHCommonUtils.CombinePath( Common.RootPath, Common.MANIFEST_IOS_XML_FILENAME ) ); } }

		/// <summary>
		/// Same position rule as the index tags, here matched against TemplateManifestIOSTag.
		/// </summary>
		public static readonly string[] TAGs	= new string[]
		{
			"{manifest_ios_app_path}",
			"{manifest_ios_bundle_identifier}",
			"{manifest_ios_bundle_version}",
			"{manifest_ios_app_name}",
		};
	}

	public enum TemplateManifestIOSTag
	{
		Invalid		= -1,
		AppPath		= 0,
		BundleIdentifier,
		BundleVersion,
		AppName,
	}

	/// <summary>
	/// Values for the android_ tags. The path properties are recomputed on every read from the
	/// current file names, so changing a file name also changes the link built from it.
	/// </summary>
	public static class Android
	{
		public static string platformIconFileName	= "google_android.png";
		public static string platformIconPath		{ get { return NHCommonUtils.CombinePath( Common.RESOURCE, platformIconFileName ); } }

		public static string appIconFileName	= "ad.png";
		public static string appIconPath		{ get { return NHCommonUtils.CombinePath( Common.RESOURCE, appIconFileName ); } }
		/// <summary>
		/// Stay empty until ImportPageParams runs or a caller assigns them; an empty value is
		/// substituted as-is.
		/// </summary>
		public static string appBuildDateTime	= string.Empty;
		public static string appBuildVersion	= string.Empty;

		public static string appFileName		= string.Empty;
		public static string appPath			{ get { return NHCommonUtils.CombinePath( NHDownloadPageBuilder.Common.BINARY_Android, appFileName ); } }
	}

	public static class IOS
	{
		/// <summary>
		/// Substituted for the bundle identifier tag in the manifest; it is a constant and is not
		/// stored by ExportPageParams.
		/// </summary>
		public const string BUNDLE_IDENTIFIER	= @"com.ralratia.nh.ios.apple.global.normal";

		public static string platformIconFileName	= "apple.png";
		public static string platformIconPath		{ get { return NHCommonUtils.CombinePath( Common.RESOURCE, platformIconFileName ); } }

		public static string appIconFileName	= "ios.png";
		public static string appIconPath		{ get { return NHCommonUtils.CombinePath( Common.RESOURCE, appIconFileName ); } }
		public static string appBuildDateTime	= string.Empty;
		public static string appBuildVersion	= string.Empty;

		public static string appFileName		= string.Empty;
		public static string appPath			{ get { return NHCommonUtils.CombinePath( NHDownloadPageBuilder.Common.BINARY_IOS, appFileName ); } }

		/// <summary>
		/// Written into the manifest as text via ToString, and stored with SetInt/GetInt rather
		/// than as a string.
		/// </summary>
		public static int bundleVersion			= 1;

		/// <summary>
		/// Combined with an empty folder instead of a subfolder, since the manifest is written to
		/// the page root next to index.html.
		/// </summary>
		public static string manifestPath		{ get { return NHCommonUtils.CombinePath( string.Empty, NHDownloadPageBuilder.Common.MANIFEST_IOS_XML_FILENAME ); } }
	}

	/// <summary>
	/// Stores every plain field under its own NHDLPAGE_ key; the derived paths and the bundle
	/// identifier are not stored because they are rebuilt or fixed. The keys must stay identical to
	/// those in ImportPageParams.
	/// </summary>
	public static void ExportPageParams()
	{
		NHPlayerPrefsHelper.SetString( "NHDLPAGE_COMMON_DownloadPageTitle",		DownloadPageTitle );
		NHPlayerPrefsHelper.SetString( "NHDLPAGE_COMMON_AppName",					AppName );

		NHPlayerPrefsHelper.SetString( "NHDLPAGE_ANDROID_platformIconFileName",		NHDownloadPageBuilder.Android.platformIconFileName );
		NHPlayerPrefsHelper.SetString( "NHDLPAGE_ANDROID_appIconFileName",			NHDownloadPageBuilder.Android.appIconFileName );
		NHPlayerPrefsHelper.SetString( "NHDLPAGE_ANDROID_appBuildDateTime",			NHDownloadPageBuilder.Android.appBuildDateTime );
		NHPlayerPrefsHelper.SetString( "NHDLPAGE_ANDROID_appBuildVersion",			NHDownloadPageBuilder.Android.appBuildVersion );
		NHPlayerPrefsHelper.SetString( "NHDLPAGE_ANDROID_appFileName",				NHDownloadPageBuilder.Android.appFileName );

		NHPlayerPrefsHelper.SetString( "NHDLPAGE_IOS_platformIconFileName",			NHDownloadPageBuilder.IOS.platformIconFileName );
		NHPlayerPrefsHelper.SetString( "NHDLPAGE_IOS_appIconFileName",				NHDownloadPageBuilder.IOS.appIconFileName );
		NHPlayerPrefsHelper.SetString( "NHDLPAGE_IOS_appBuildDateTime",				NHDownloadPageBuilder.IOS.appBuildDateTime );
		NHPlayerPrefsHelper.SetString( "NHDLPAGE_IOS_appBuildVersion",				NHDownloadPageBuilder.IOS.appBuildVersion );
		NHPlayerPrefsHelper.SetString( "NHDLPAGE_IOS_appFileName",					NHDownloadPageBuilder.IOS.appFileName );
		NHPlayerPrefsHelper.SetInt( "NHDLPAGE_IOS_bundleVersion",					NHDownloadPageBuilder.IOS.bundleVersion );
	}

	/// <summary>
	/// Produces "yyyy-MM-dd (ddd) HH:mm:ss": a 24-hour clock, with the weekday abbreviated by the
	/// current culture.
	/// </summary>
	public static string DateTimeToSpecificFormatString( DateTime dt )
	{
		string dtDate = dt.ToString( "yyyy-MM-dd" );
		string dtTime = dt.ToString( "HH:mm:ss" );
		string dtDay = dt.ToString( "ddd" );

		return string.Format( "{0} ({1}) {2}", dtDate, dtDay, dtTime );
	}

	/// <summary>
	/// Each read falls back to a default when its key is absent. Most defaults match the field
	/// initializers, but file names and versions get non-empty defaults. The build time defaults to
	/// the current time formatted at import, so a missing key reports when the import ran, not when
	/// the build ran.
	/// </summary>
	public static void ImportPageParams()
	{
		DownloadPageTitle												= NHPlayerPrefsHelper.GetString( "NHDLPAGE_COMMON_DownloadPageTitle",		"NineHearts Download Page" );
		AppName															= NHPlayerPrefsHelper.GetString( "NHDLPAGE_COMMON_AppName",					"NineHearts" );

		NHDownloadPageBuilder.Android.platformIconFileName				= NHPlayerPrefsHelper.GetString( "NHDLPAGE_ANDROID_platformIconFileName",	"google_android.png" );
		NHDownloadPageBuilder.Android.appIconFileName					= NHPlayerPrefsHelper.GetString( "NHDLPAGE_ANDROID_appIconFileName",		"ad.png" );
		NHDownloadPageBuilder.Android.appBuildDateTime					= NHPlayerPrefsHelper.GetString( "NHDLPAGE_ANDROID_appBuildDateTime",		DateTimeToSpecificFormatString( DateTime.Now ) );
		NHDownloadPageBuilder.Android.appBuildVersion					= NHPlayerPrefsHelper.GetString( "NHDLPAGE_ANDROID_appBuildVersion",		"0.0.0" );
		NHDownloadPageBuilder.Android.appFileName						= NHPlayerPrefsHelper.GetString( "NHDLPAGE_ANDROID_appFileName",			"NineHearts.APK" );

		NHDownloadPageBuilder.IOS.platformIconFileName					= NHPlayerPrefsHelper.GetString( "NHDLPAGE_IOS_platformIconFileName",		"apple.png" );
		NHDownloadPageBuilder.IOS.appIconFileName						= NHPlayerPrefsHelper.GetString( "NHDLPAGE_IOS_appIconFileName",			"ios.png" );
		NHDownloadPageBuilder.IOS.appBuildDateTime						= NHPlayerPrefsHelper.GetString( "NHDLPAGE_IOS_appBuildDateTime",			DateTimeToSpecificFormatString( DateTime.Now ) );
		NHDownloadPageBuilder.IOS.appBuildVersion						= NHPlayerPrefsHelper.GetString( "NHDLPAGE_IOS_appBuildVersion",			"0.0.0" );
		NHDownloadPageBuilder.IOS.appFileName							= NHPlayerPrefsHelper.GetString( "NHDLPAGE_IOS_appFileName",				"NineHearts.IPA" );
		NHDownloadPageBuilder.IOS.bundleVersion							= NHPlayerPrefsHelper.GetInt( "NHDLPAGE_IOS_bundleVersion",					1 );
	}

	/// <summary>
	/// Reads the index template, replaces tags line by line and overwrites ExportPath with the
	/// result. A non-empty strS3RootPath is prefixed only to the Android app link and the manifest
	/// link; icon paths stay relative.
	/// </summary>
	public static void UpdateMainPage( string strS3RootPath = null )
	{
		// A null or empty root leaves the path unchanged, otherwise the root is combined in front
		// of it.
		Func<string, string> funcToAbsolutePath	= (str) => { return ( string.IsNullOrEmpty( strS3RootPath ) ) ? str : NHCommonUtils.CombinePath( strS3RootPath, str ); };

		// Call-stack output is off during the file reads and writes and is switched back on before
		// the method returns.
		NHDebug.ShowCallstack = false;

		string content				= File.ReadAllText( Index_HTML.TmplPath );

		// Splitting on '\n' alone keeps any '\r' at the end of each element.
		string[] lines				= content.Split( '\n' );
		string line;

		string contentProc;
		StringBuilder stemp			= new StringBuilder();
		StringBuilder mailContent	= new StringBuilder();

		for ( int index = 0, indexEnd = lines.Length ; index < indexEnd ; index++ )
		{
			// The trimmed copy is used only for tag matching; the untrimmed line is what gets
			// edited and written, so a '\r' stays ahead of AppendLine's newline.
			line		= lines[index].TrimEnd( '\r' );

			// Collects every tag present on this line; lines with none are copied through
			// unchanged.
			string[] tagNames	= Array.FindAll<string>( Index_HTML.TAGs, ( tag ) => { return ( line.IndexOf( tag ) >= 0 ); } );
			if ( tagNames == null || tagNames.Length == 0 )
			{
				mailContent.AppendLine( lines[index] );
				continue;
			}

			TemplateIndexTag tagIndex	= TemplateIndexTag.Invalid;
			for ( int i = 0, iEnd = tagNames.Length ; i < iEnd ; ++i )
			{
				// Maps the tag back to its array position. Because tagNames came from TAGs, the
				// index is found, and the Invalid check only guards against it not being found.
				tagIndex		= (TemplateIndexTag)Array.FindIndex<string>( Index_HTML.TAGs, ( tag ) => { return string.Equals( tag, tagNames[i] ); } );
				if ( tagIndex == TemplateIndexTag.Invalid )
					continue;

				// Kept for any tag that has no case below.
				string strReplace	= "__UNKNOWN__";
				switch ( tagIndex )
				{
				case TemplateIndexTag.PageTitle:							strReplace = DownloadPageTitle;										break;
				case TemplateIndexTag.AppName:								strReplace = AppName;												break;

				case TemplateIndexTag.Android_AppBuildDateTime:			strReplace = NHDownloadPageBuilder.Android.appBuildDateTime;		break;
				case TemplateIndexTag.Android_AppBuildVersion:			strReplace = NHDownloadPageBuilder.Android.appBuildVersion;			break;
				case TemplateIndexTag.Android_AppIconFileName:			strReplace = NHDownloadPageBuilder.Android.appIconFileName;			break;
				case TemplateIndexTag.Android_AppIconPath:				strReplace = NHDownloadPageBuilder.Android.appIconPath;				break;
				case TemplateIndexTag.Android_AppPath:					strReplace = funcToAbsolutePath( NHDownloadPageBuilder.Android.appPath );				break;
				case TemplateIndexTag.Android_PlatformIconFileName:		strReplace = NHDownloadPageBuilder.Android.platformIconFileName;	break;
				case TemplateIndexTag.Android_PlatformIconPath:			strReplace = NHDownloadPageBuilder.Android.platformIconPath;		break;

				case TemplateIndexTag.IOS_AppBuildDateTime:				strReplace = NHDownloadPageBuilder.IOS.appBuildDateTime;			break;
				case TemplateIndexTag.IOS_AppBuildVersion:				strReplace = NHDownloadPageBuilder.IOS.appBuildVersion;				break;
				case TemplateIndexTag.IOS_AppIconFileName:				strReplace = NHDownloadPageBuilder.IOS.appIconFileName;				break;
				case TemplateIndexTag.IOS_AppIconPath:					strReplace = NHDownloadPageBuilder.IOS.appIconPath;					break;
				case TemplateIndexTag.IOS_ManifestPath:					strReplace = funcToAbsolutePath( NHDownloadPageBuilder.IOS.manifestPath );				break;
				case TemplateIndexTag.IOS_PlatformIconFileName:			strReplace = NHDownloadPageBuilder.IOS.platformIconFileName;		break;
				case TemplateIndexTag.IOS_PlatformIconPath:				strReplace = NHDownloadPageBuilder.IOS.platformIconPath;			break;
				}

				// Works on lines[index] and stores the result back into it, so with several tags
				// on one line each one is replaced in the output of the previous one.
				contentProc				= lines[index];
				stemp.Remove( 0, stemp.Length );
				// Splitting on the tag and joining the pieces with strReplace replaces every
				// occurrence. For example, "a{app_name}b{app_name}" splits to ["a","b",""] and
				// rebuilds as "a"+R+"b"+R.
				string[] splitTemp	= contentProc.Split( new string[] { tagNames[i] }, StringSplitOptions.None );
				for ( int splitIndex = 0, splitIndexEnd = splitTemp.Length ; splitIndex < splitIndexEnd ; splitIndex += 1 )
				{
					stemp.Append( splitTemp[splitIndex] );

					if ( splitIndex < splitTemp.Length - 1 )
						stemp.Append( strReplace );
				}

				contentProc			= stemp.ToString();

				lines[index]			= contentProc;
			}

			mailContent.AppendLine( lines[index] );
		}

		NHDebug.ShowCallstack	= true;

		NHDebug.ShowCallstack	= false;

		string contentResult	= mailContent.ToString();
		// Replaces any earlier export; because every line went through AppendLine, the output ends
		// with a newline even if the template did not.
		File.WriteAllText( Index_HTML.ExportPath, contentResult );

		NHDebug.ShowCallstack	= true;
	}

	/// <summary>
	/// Same line-by-line tag replacement as UpdateMainPage, using the manifest tags and enum. The
	/// result is written to the page root, the same folder as index.html, and the root prefix
	/// applies only to the iOS app link.
	/// </summary>
	public static void UpdateManifestXML( string strS3RootPath = null )
	{
		Func<string, string> funcToAbsolutePath	= (str) => { return ( string.IsNullOrEmpty( strS3RootPath ) ) ? str : NHCommonUtils.CombinePath( strS3RootPath, str ); };

		NHDebug.ShowCallstack = false;

		string content				= File.ReadAllText( Manifest_iOS_XML.TmplPath );

		string[] lines				= content.Split( '\n' );
		string line;

		string contentProc;
		StringBuilder stemp			= new StringBuilder();
		StringBuilder mailContent	= new StringBuilder();


		for ( int index = 0, indexEnd = lines.Length ; index < indexEnd ; index++ )
		{
			line		= lines[index].TrimEnd( '\r' );

			string[] tagNames	= Array.FindAll<string>( Manifest_iOS_XML.TAGs, ( tag ) => { return ( line.IndexOf( tag ) >= 0 ); } );
			if ( tagNames == null || tagNames.Length == 0 )
			{
				mailContent.AppendLine( lines[index] );
				continue;
			}

			TemplateManifestIOSTag tagIndex	= TemplateManifestIOSTag.Invalid;
			for ( int i = 0, iEnd = tagNames.Length ; i < iEnd ; ++i )
			{
				// Array position cast to TemplateManifestIOSTag, so the order of
				// Manifest_iOS_XML.TAGs must match the enum.
				tagIndex			= (TemplateManifestIOSTag)Array.FindIndex<string>( Manifest_iOS_XML.TAGs, ( tag ) => { return string.Equals( tag, tagNames[i] ); } );
				if ( tagIndex == TemplateManifestIOSTag.Invalid )
					continue;

				string strReplace		= "__UNKNOWN__";
				switch ( tagIndex )
				{
				case TemplateManifestIOSTag.AppPath:					strReplace = funcToAbsolutePath(NHDownloadPageBuilder.IOS.appPath);				break;
				case TemplateManifestIOSTag.BundleIdentifier:			strReplace = NHDownloadPageBuilder.IOS.BUNDLE_IDENTIFIER;			break;
				// For example, a bundleVersion of 3 is written as "3".
				case TemplateManifestIOSTag.BundleVersion:				strReplace = NHDownloadPageBuilder.IOS.bundleVersion.ToString();	break;
				case TemplateManifestIOSTag.AppName:					strReplace = AppName;												break;
				}

				contentProc				= lines[index];
				stemp.Remove( 0, stemp.Length );
				string[] splitTemp	= contentProc.Split( new string[] { tagNames[i] }, StringSplitOptions.None );
				for ( int splitIndex = 0, splitIndexEnd = splitTemp.Length ; splitIndex < splitIndexEnd ; splitIndex += 1 )
				{
					stemp.Append( splitTemp[splitIndex] );

					if ( splitIndex < splitTemp.Length - 1 )
						stemp.Append( strReplace );
				}

				contentProc			= stemp.ToString();

				lines[index]			= contentProc;
			}

			mailContent.AppendLine( lines[index] );
		}

		NHDebug.ShowCallstack	= true;

		NHDebug.ShowCallstack	= false;

		string contentResult	= mailContent.ToString();
		File.WriteAllText( Manifest_iOS_XML.ExportPath, contentResult );

		NHDebug.ShowCallstack	= true;
	}
}
