/*
 * Reads the installed Android app's package name and version name through Unity's Java bridge, and
 * caches each in a static field on the first read of its property. Each query gets
 * UnityPlayer.currentActivity. The version query then also goes through the activity's package
 * manager. ProjectName and BundleName build a name from the Unity data path instead and make no
 * Android call.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;
using System.Globalization;


/// <summary>
/// this class allows you to retrieve version and identifier info of the installed app
/// </summary>
public class BundleInfoBindings
{
	private static string _getPackageName( AndroidJavaObject activity )
	{
		return activity.Call<string>( "getPackageName" );
	}

	private static string _GetAndroidPackageName()
	{
		string packageName = string.Empty;
	
		// Each using block releases its Java-side reference when it exits, so nothing here keeps
		// the activity after the call returns.
		using( AndroidJavaClass unityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
		{
			using( AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>( "currentActivity" ) )
			{
				packageName = _getPackageName( activity );
			}
		}
	
		return packageName;
	}


	private static string _GetAndroidBundleVersion()
	{
		string bundleVersion = string.Empty;

	    using( AndroidJavaClass unityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
		{
	        using( AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>( "currentActivity" ) )
	        {
	            string packageName = _getPackageName( activity );
				
		        using( AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>( "getPackageManager" ) )
		        {
			        // The version name is read from the PackageInfo that the package manager
			        // returns for this app's own package name.
			        using( AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>( "getPackageInfo", packageName, 0 ) )
			        {
			            bundleVersion = packageInfo.Get<string>( "versionName" );
				    }
		        }
	        }
		}

		return bundleVersion;
	}

	protected static string m_bundleVersion;
	protected static string m_bundleIdentifier;


	/// <summary>
	/// returns the version name of the installed package
	/// </summary>
	public static string BundleVersion
	{
		get
		{
			// Null means not yet fetched, so only the first read makes the Java call; a null
			// result from the query is fetched again on the next read.
			if( m_bundleVersion == null )
			{
				m_bundleVersion = _GetAndroidBundleVersion();
			}
			
			return m_bundleVersion;
		}
	}


	/// <summary>
	/// returns the package name of the installed app
	/// </summary>
	public static string BundleIdentifier
	{
		get
		{
			if( m_bundleIdentifier == null )
			{
				m_bundleIdentifier = BundleName();
				m_bundleIdentifier = _GetAndroidPackageName();
				GetIdentifierInfo();
			}

			return m_bundleIdentifier;
		}
	}


	protected static void GetVersionInfo()
	{
	}

	
	protected static void GetIdentifierInfo()
	{
	}


	public static string ProjectName()
	{
		string[] pathParts = Application.dataPath.Split( new char[] {'/'} );
		// This takes the folder above the data folder: "/home/dev/my_game/Assets" gives "my_game".
		// A path with no slash has one part, so the index is -1 and this throws.
		return pathParts[ pathParts.Length -2];
	}


	public static string BundleName()
	{
		// Underscores become spaces, the current culture's title case is applied, then the spaces
		// are removed: "my_game" becomes "my game", then "My Game", then "MyGame".
		return CultureInfo.CurrentCulture.TextInfo.ToTitleCase( ProjectName().Replace( "_", " " ) ).Replace( " ", string.Empty );
	}
}
