/*
 * Builds the location and text of the phantom registry file that HandlePhantomRegistry writes; the
 * text depends on OSPW_InstallationDirectory, which must be assigned first.
 */
using System;
using System.IO;

namespace HandleOlderOrbitSupportPackCA
{
    public static class PhantomRegistry
    {
        public static readonly string UninstallerNameExt = "uninstall.bat";
        /// <summary>
        /// Null until HandlePhantomRegistry assigns APPDIR; while null, string concatenation leaves
        /// the Dir value empty.
        /// </summary>
        public static string OSPW_InstallationDirectory = null;

        public static string RegistryDirectory
        {
            get
            {
                if (EnvironmentHelper.Is64BitOperatingSystem())
                {
                    // GetPathRoot of the system directory gives the system drive, such as "C:\"; a
                    // 64-bit Windows gets the Program Files (x86) folder.
                    return Path.GetPathRoot(Environment.SystemDirectory) + @"Program Files (x86)\InstallJammer Registry\C9E25A4D-BB29-4372-9EAC-161EA55CB637\";
                }
                return Path.GetPathRoot(Environment.SystemDirectory) + @"Program Files\InstallJammer Registry\C9E25A4D-BB29-4372-9EAC-161EA55CB637\";
            }
        }

        public static readonly string RegistryFileNameExt = "29A7B727-4880-4381-A28A-63AC05F7A4B5.info";

        public static string RegistryFilePathNameExt
        {
            get
            {
                return RegistryDirectory + RegistryFileNameExt;
            }
        }

        public static string RegistryContent
        {
            get
            {
                // Newline-separated key:value lines. The Uninstaller entry joins the directory and
                // batch name directly, so it names the file HandlePhantomRegistry creates only
                // when APPDIR ends in a separator.
                return "# options: -translation lf -encoding utf-8\n"
                    + "ApplicationID:C9E25A4D-BB29-4372-9EAC-161EA55CB637\n"
                    + "Dir:" + OSPW_InstallationDirectory + "\n"
                    + "Date:0000000000\n"
                    + "User:\n"
                    + "RealUser:\n"
                    + "Version:1.3.5.2\n"
                    + "VersionString:1.3.5.2\n"
                    + "Source:C:\n"
                    + "Executable:\n"
                    + "Uninstaller:" + OSPW_InstallationDirectory + UninstallerNameExt + "\n"
                    + "UpgradeID:\n";
            }
        }
    }
}
