using System;
using System.IO;
using System.Reflection;

namespace Velteto.BodeAnalyzer.BodeCommon
{
    /// <summary>
    /// Version texts of the program and the folders where it keeps its configuration.
    /// </summary>
    public static class BodeVersion
    {
        private static Assembly ExeAssembly
        {
            get { return Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly(); }
        }

        /// <summary>
        /// "Major.Minor" with the minor padded to two digits (3.5 gives "3.05"); a 1 minor with a
        /// build above 99 gets an "a" suffix (2.1.120 gives "2.01a").
        /// </summary>
        public static string AssemblyVersionEXESimple()
        {
            Version vrs = ExeAssembly.GetName().Version;
            string version = String.Format("{0:D}.{1:D2}", vrs.Major, vrs.Minor);
            if (vrs.Minor == 1 && vrs.Build > 99)
            {
                version += "a";
            }
            return version;
        }

        public static string AssemblyCopyrightEXE()
        {
            return Copyright(ExeAssembly);
        }

        public static string AssemblyCopyrightDLL()
        {
            return Copyright(Assembly.GetExecutingAssembly());
        }

        private static string Copyright(Assembly assembly)
        {
            var attributes = (AssemblyCopyrightAttribute[])assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            return attributes.Length > 0 ? attributes[0].Copyright : string.Empty;
        }

        /// <summary>
        /// The release kind is part of the informational version, e.g. "4.0.0-beta", "4.0.0-rc1", "4.0.0-sr1".
        /// </summary>
        public static bool IsBetaVersion()
        {
            return InformationalVersion.Contains("beta");
        }

        public static bool IsReleaseCandidate()
        {
            return InformationalVersion.Contains("-rc");
        }

        public static bool IsServiceRelease()
        {
            return InformationalVersion.Contains("-sr");
        }

        private static string InformationalVersion
        {
            get
            {
                var attributes = (AssemblyInformationalVersionAttribute[])ExeAssembly.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false);
                return attributes.Length > 0 ? attributes[0].InformationalVersion.ToLowerInvariant() : string.Empty;
            }
        }

        /// <summary>
        /// The user's configuration folder of this program version, with a trailing separator.
        /// </summary>
        public static string ConfigPath()
        {
            return Folder(Environment.SpecialFolder.ApplicationData);
        }

        /// <summary>
        /// The configuration folder that all users share, with a trailing separator.
        /// </summary>
        public static string ConfigPathCommon()
        {
            return Folder(Environment.SpecialFolder.CommonApplicationData);
        }

        /// <summary>
        /// The internal calibration file of the device with the given serial number; "*" gives a search pattern.
        /// </summary>
        public static string InternalCalibrationFileLocation(string serialNumber)
        {
            return ConfigPathCommon() + "InternalCalibration_" + serialNumber + ".ical";
        }

        private static string Folder(Environment.SpecialFolder root)
        {
            string path = Path.Combine(Environment.GetFolderPath(root), "VELTETO", "BodeAnalyzer", AssemblyVersionEXESimple());
            Directory.CreateDirectory(path);
            return path + Path.DirectorySeparatorChar;
        }
    }
}
