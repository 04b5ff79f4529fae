// Stands in for the Android device as Unity's AndroidJavaClass/AndroidJavaObject reach it, with
// only what BundleInfoBindings calls: com.unity3d.player.UnityPlayer.currentActivity answers
// getPackageName, getPackageManager and getPackageInfo(name, 0), whose versionName is read. The
// installed app's identity comes from AndroidJavaObject.PackageName and VersionName, which the host sets.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>The installed app's package name.</summary>
        public static string PackageName { get; set; } = "com.example.game";

        /// <summary>The installed app's version name.</summary>
        public static string VersionName { get; set; } = "1.0";

        private readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return (T)Answer(methodName, args);
        }

        public T Get<T>(string fieldName)
        {
            return (T)Answer(fieldName, null);
        }

        /// <summary>Holds no Java reference, so releases nothing.</summary>
        public void Dispose()
        {
        }

        protected object Answer(string member, object[] args)
        {
            switch (m_ClassName + "." + member)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return new AndroidJavaObject("android.app.Activity");
                case "android.app.Activity.getPackageName":
                    return PackageName;
                case "android.app.Activity.getPackageManager":
                    return new AndroidJavaObject("android.content.pm.PackageManager");
                case "android.content.pm.PackageManager.getPackageInfo":
                    if ((string)args[0] != PackageName)
                    {
                        throw new Exception("NameNotFoundException: " + args[0]);
                    }
                    return new AndroidJavaObject("android.content.pm.PackageInfo");
                case "android.content.pm.PackageInfo.versionName":
                    return VersionName;
            }
            throw new NotSupportedException("The Android stand-in does not answer " + m_ClassName + "." + member);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)Answer(fieldName, null);
        }
    }
}
