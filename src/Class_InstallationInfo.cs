/*
 * Installs and removes a Windows Installer package and deletes leftovers of an older installation.
 * install and uninstall build a package path from the application directory and
 * Class_References.msiFile, then pass it to InstallMsi or UnInstallMsi. Those methods copy the
 * package into C:\SW3Temp and run msiexec hidden with a verbose log, waiting until it exits.
 * Uninstall_V3Reg and DeleteV3 remove one registry uninstall entry and four folders under
 * C:\Norlevel, reporting problems on the console instead of throwing. Errors from the package
 * steps reach the user through a message box.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows;

namespace DraleVia {
    public class Class_InstallationInfo {

        public static void install() {
            string applicationDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // Create the full path for the new file
            string msiFilePath = Path.Combine(applicationDirectory, Class_References.msiFile);
            try {
                InstallMsi(msiFilePath);

            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        public static void uninstall() {
            string applicationDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string msiFilePath ;
            if (string.IsNullOrEmpty(Class_References.SW3_GUID_Uninstall)) {
                msiFilePath = Class_References.msiFile;
            } else {
                msiFilePath = Class_References.SW3_GUID_Uninstall;
            }
            Console.WriteLine("*************************************************");
            // Create the full path for the new file
            string msiFileoriginalPath = Path.Combine(applicationDirectory, Class_References.msiFile);
            try {
                // The removal always works from the package file named by msiFile in the
                // application directory, so that file must be present.
                UnInstallMsi(msiFileoriginalPath);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        public static void Uninstall_V3Reg() {
            // The 64-bit view is opened explicitly, so the WOW6432Node path below is addressed as
            // written whatever the process bitness.
            RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);//Registry bit version
                                                                                                               // Path to the registry key you want to delete
            string subkeyPath = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\DraleVia";

            // With true, a missing key makes DeleteSubKeyTree throw, and the general catch logs
            // that instead of raising it.
            try {
                // Open the registry key and delete the specified subkey
                using (RegistryKey key = localKey) {
                    // Delete the subkey
                    key.DeleteSubKeyTree(subkeyPath, true);
                    Console.WriteLine("Registry key deleted successfully.");
                }
            } catch (UnauthorizedAccessException) {
                Console.WriteLine("You need administrative privileges to delete this registry key.");
            } catch (Exception ex) {
                Console.WriteLine("An error occurred: " + ex.Message);
            }
        }
        public static void DeleteV3() {
            string[] directoryPaths = {
            @"C:\Norlevel\Config",
            @"C:\Norlevel\database",
            @"C:\Norlevel\exe",
            @"C:\Norlevel\Temp"
        };

            foreach (string directoryPath in directoryPaths) {
                try {
                    // Each folder has its own try, so a missing or locked folder is logged and the
                    // remaining folders are still deleted with all their contents.
                    Directory.Delete(directoryPath, true);
                    Console.WriteLine("Directory deleted successfully.");
                } catch (Exception ex) {
                    Console.WriteLine("The process failed: " + ex.Message);
                }
            }
        }
        public static void InstallMsi(string originalMsiPath) {
            // The check runs before anything is copied, and install and uninstall catch the
            // exception and show its message.
            if (!File.Exists(originalMsiPath)) throw new FileNotFoundException("MSI not found", originalMsiPath);

            // Use a local working folder (admin-readable)
            string workFolder = @"C:\SW3Temp";
            string workingMsi = Path.Combine(workFolder, Path.GetFileName(originalMsiPath));
            // Install and uninstall write to the same log path in the same folder.
            string logPath = Path.Combine(workFolder, "install.log");

            // Creating an existing folder does nothing, and the copy overwrites a package of the
            // same name left by an earlier run.
            Directory.CreateDirectory(workFolder);
            // copy original (so network path won't be used during install)
            File.Copy(originalMsiPath, workingMsi, true);

            // Build msiexec args
            string args = $"/i \"{workingMsi}\" /quiet /passive /norestart /L*V \"{logPath}\"";

            var psi = new System.Diagnostics.ProcessStartInfo {
                FileName = "msiexec.exe",
                Arguments = args,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            using (var p = System.Diagnostics.Process.Start(psi)) {
                p.WaitForExit();
                // Any nonzero msiexec exit code becomes an exception carrying the log path, which
                // install then shows to the user.
                if (p.ExitCode != 0)
                    throw new InvalidOperationException($"MSI install failed with exit code {p.ExitCode}. See log: {logPath}");
            }
        }
        public static void UnInstallMsi(string originalMsiPath) {
            if (!File.Exists(originalMsiPath)) throw new FileNotFoundException("MSI not found", originalMsiPath);
            // Use a local working folder (admin-readable)
            string workFolder = @"C:\SW3Temp";
            string workingMsi = Path.Combine(workFolder, Path.GetFileName(originalMsiPath));
            string logPath = Path.Combine(workFolder, "install.log");

            Directory.CreateDirectory(workFolder);
            // copy original (so network path won't be used during install)
            File.Copy(originalMsiPath, workingMsi, true);

            // Build msiexec args
            string args = $"/uninstall \"{workingMsi}\" /quiet /passive /norestart /L*V \"{logPath}\"";

            var psi = new System.Diagnostics.ProcessStartInfo {
                FileName = "msiexec.exe",
                Arguments = args,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            using (var p = System.Diagnostics.Process.Start(psi)) {
                // The exit code is not read, so a failed removal raises nothing and shows up only
                // in the log.
                p.WaitForExit();
            }
        }
    }//end of class

}//end of namespace
