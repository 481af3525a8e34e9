// Stands in for Android.Content and Android.Content.PM: contexts, intents, dialog clicks, and the
// package manager, which reads the app's version from the AndroidManifest.xml next to the program.
using System;
using System.IO;
using System.Xml.Linq;

namespace Android.Content
{
    public class Context
    {
        public PM.PackageManager PackageManager
        {
            get { return new PM.PackageManager(); }
        }

        public string PackageName
        {
            get { return PM.PackageManager.ReadManifest().Root.Attribute("package").Value; }
        }
    }

    public class Intent
    {
        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        /// <summary>
        /// The activity class to start.
        /// </summary>
        public Type Component { get; }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public class PackageInfo
    {
        public string VersionName { get; set; }
    }

    public class PackageManager
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        /// <summary>
        /// The Droid project copies Properties/AndroidManifest.xml to the output folder.
        /// </summary>
        internal static XDocument ReadManifest()
        {
            return XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml"));
        }

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            var manifest = ReadManifest().Root;
            if (manifest.Attribute("package")?.Value != packageName)
                throw new ArgumentException("Package not installed: " + packageName);
            return new PackageInfo { VersionName = manifest.Attribute(AndroidNs + "versionName")?.Value };
        }
    }
}
