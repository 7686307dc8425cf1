/*
 * Looks up installed software by scanning HKEY_LOCAL_MACHINE uninstall and Windows Installer
 * product lists for an entry whose DisplayName contains a given substring. Each lookup walks its
 * two key paths in order, the native path first and then WOW6432Node. It opens every product
 * subkey and stops at the first match, returning true, the subkey name or the DisplayVersion. The
 * lookups share no state with one another. The only shared value they touch is
 * Class_References.count_SW3_Installs, which the existence check resets. No match in any list
 * yields false or null.
 */
using Microsoft.Win32;
using System;
using System.Windows.Controls;
using System.Linq;

namespace DraleVia {
    public class Class_GetProductID {
        public static bool IsProgramInstalled(string programName) {
            // Check for the installed program in the Registry
            if (CheckRegistryKey(Registry.LocalMachine, programName)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matching is an ordinal, case-sensitive Contains, so "Norlevel" matches "Norlevel 6.3"
        /// but not "NORLEVEL 6.3". When several entries match, the one enumerated first wins.
        /// </summary>
        private static bool CheckRegistryKey(RegistryKey baseKey, string programName) {
            // The counter is set to zero on each call and is not incremented anywhere in this
            // method.
            Class_References.count_SW3_Installs = 0;
            string[] uninstallKeys = {
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
            @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
            };

            foreach (string uninstallKey in uninstallKeys) {
                using (RegistryKey key = baseKey.OpenSubKey(uninstallKey)) {
                    // A path that does not exist yields null and is skipped rather than throwing.
                    if (key != null) {
                        foreach (string subKeyName in key.GetSubKeyNames()) {
                            using (RegistryKey subKey = key.OpenSubKey(subKeyName)) {
                                if (subKey != null) {
                                    // The as-cast turns a missing or non-string value into null,
                                    // which the next test treats as no match.
                                    string displayName = subKey.GetValue("DisplayName") as string;
                                    // An empty programName matches every entry with a non-empty
                                    // DisplayName, since every string contains the empty string.
                                    if (!string.IsNullOrEmpty(displayName) && displayName.Contains(programName)) {
                                        Console.WriteLine("Name-" + displayName);
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        //get Guid of program version for installing/uninstalling
        public static string GetProgramGuidUninstall(string programName) {
            // Uses the same walk as CheckRegistryKey, but the result is the uninstall subkey name
            // itself rather than a flag.
            string[] uninstallKeys = {
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
            @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
            };

            foreach (string uninstallKey in uninstallKeys) {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(uninstallKey)) {
                    if (key != null) {
                        foreach (string subKeyName in key.GetSubKeyNames()) {
                            using (RegistryKey subKey = key.OpenSubKey(subKeyName)) {
                                if (subKey != null) {
                                    string displayName = subKey.GetValue("DisplayName") as string;
                                    // The version is read only for the console trace and may be
                                    // null.
                                    string version = subKey.GetValue("DisplayVersion") as string;
                                    if (!string.IsNullOrEmpty(displayName) && displayName.Contains(programName)) {
                                        Console.WriteLine("GUID-" + subKeyName);
                                        Console.WriteLine("Version-" + version);
                                        return subKeyName;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Null means neither list matched, so callers must check before using the result.
            return null;
        }
        //get Guid of program version for installing/uninstalling
        public static string GetProgramGuidInstaller(string programName) {
            // Searches the per-machine (S-1-5-18) Installer product list. Subkey names here are
            // the Installer's packed form of the product code, not the braced GUID, and each
            // product keeps its DisplayName and DisplayVersion in its InstallProperties subkey.
            string[] productLists = {
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products",
            @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products"
            };

            foreach (string productList in productLists) {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(productList)) {
                    // This trace is written once per list, before the null check, so it appears
                    // even when the list key is absent.
                    Console.WriteLine("nou by reg");
                    if (key != null) {
                        foreach (string subKeyName in key.GetSubKeyNames()) {
                            // A product subkey that has no InstallProperties child opens as null
                            // and is passed over.
                            using (RegistryKey subKey = key.OpenSubKey(subKeyName + @"\InstallProperties")) {
                                if (subKey != null) {
                                    string displayName = subKey.GetValue("DisplayName") as string;
                                    string version = subKey.GetValue("DisplayVersion") as string;
                                    if (!string.IsNullOrEmpty(displayName) && displayName.Contains(programName)) {
                                        Console.WriteLine("GUID-" + subKeyName);
                                        Console.WriteLine("Version-" + version);
                                        return subKeyName;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        //get version of installed program
        public static string GetProgramVersion(string programName) {
            string[] uninstallKeys = {
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
            @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
            };

            foreach (string uninstallKey in uninstallKeys) {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(uninstallKey)) {
                    if (key != null) {
                        foreach (string subKeyName in key.GetSubKeyNames()) {
                            using (RegistryKey subKey = key.OpenSubKey(subKeyName)) {
                                if (subKey != null) {
                                    string displayName = subKey.GetValue("DisplayName") as string;
                                    if (!string.IsNullOrEmpty(displayName) && displayName.Contains(programName)) {
                                        // The search stops at the first matching entry even when
                                        // that entry has no string DisplayVersion, and it then
                                        // returns null.
                                        return subKey.GetValue("DisplayVersion") as string;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }
    }//end class
}//end of namespace
