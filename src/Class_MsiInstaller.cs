using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace DraleVia {
    /// <summary>
    /// Standalone installer that uses C:\Temp as its work folder and runs fully silent (/qn).
    /// </summary>
    class Class_MsiInstaller {
        public static void InstallMsi(string originalMsiPath) {
            if (!File.Exists(originalMsiPath)) throw new FileNotFoundException("MSI not found", originalMsiPath);

            // Use a local working folder (admin-readable) e.g. C:\Temp
            string workFolder = @"C:\Temp";
            string workingMsi = Path.Combine(workFolder, Path.GetFileName(originalMsiPath));
            string logPath = Path.Combine(workFolder, "install.log");

            Directory.CreateDirectory(workFolder);
            // copy original (so network path won't be used during install)
            File.Copy(originalMsiPath, workingMsi, true);

            // Build msiexec args
            string args = $"/i \"{workingMsi}\" /qn /norestart /L*V \"{logPath}\"";

            var psi = new ProcessStartInfo {
                FileName = "msiexec.exe",
                Arguments = args,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            // Blocks the calling thread until msiexec exits; on the UI thread the window stops
            // responding. Any non-zero exit, including 3010, throws with the log path.
            using (var p = Process.Start(psi)) {
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new InvalidOperationException($"MSI install failed with exit code {p.ExitCode}. See log: {logPath}");
            }
        }
    }//end of class
}//end of namespace
