using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace DraleVia {
    public partial class DialogRestore : Window {
        private string restorePath = @"C:\Norlevel\bmp\restoreTemp";
        private string tempPath = @"C:\Norlevel\restoreTemp";
        private string restoreFile = null;
        /// <summary>
        /// Holds zip archives from the earlier install. Each known archive name maps to one target
        /// folder.
        /// </summary>
        private string backupFolder = @"C:\Norlevel\PreviousInstall_Backup";
        private string zipfilename;
        public DialogRestore() {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on the UI thread. The config sync program starts only after all archives are
        /// extracted.
        /// </summary>
        private void btn_Restore_Click(object sender, RoutedEventArgs e) {
            this.Cursor = Cursors.Wait;
            Start_Restore();
            CALLAREL_ConfigSynch();
            this.Cursor = Cursors.Arrow;
            this.Close();
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        public void Start_Restore() {
            // With no backup folder, as after a Reinstall with no database folder, there is
            // nothing to restore.
            if (!Directory.Exists(backupFolder)) {
                return;
            }
            string[] filePaths = Directory.GetFiles(backupFolder);
            foreach (string filePath in filePaths) {
                zipfilename = System.IO.Path.GetFileName(filePath);
                // Names match exactly and case-sensitively. ReportFiles.zip and DataBackup.zip
                // both go to the database folder.
                switch (zipfilename) {
                    case "BMPFiles.zip":
                        ExtractAllFromZip(filePath, @"c:\Norlevel\bmp");
                        break;
                    case "ConfigFiles.zip":
                        ExtractAllFromZip(filePath, @"c:\Norlevel\config");
                        break;
                    case "DataBackup.zip":
                        ExtractAllFromZip(filePath, @"c:\Norlevel\database");
                        break;
                    case "LogFiles.zip":
                        ExtractAllFromZip(filePath, @"c:\Norlevel\log");
                        break;
                    case "PhotoFiles.zip":
                        ExtractAllFromZip(filePath, @"c:\Norlevel\photo");
                        break;
                    case "ReportFiles.zip":
                        ExtractAllFromZip(filePath, @"c:\Norlevel\database");
                        break;
                    case "TempletFiles.zip":
                        ExtractAllFromZip(filePath, @"c:\Norlevel\templet");
                        break;
                    // An archive with no folder here, such as AuditFiles.zip or AccumeFiles.zip,
                    // is passed over and the others are still restored.
                    default:
                        Console.WriteLine("Unknown status");
                        continue;
                }
                Console.WriteLine(filePath);
                
            }
        }

        /// <summary>
        /// Extracts into a scratch folder, then copies only its top-level files over the target.
        /// Archive subfolders are ignored, and the target folder must already exist.
        /// </summary>
        public void ExtractAllFromZip(string zipFilePath, string outputPath) {
            // Check if the temp directory already exists
            if (Directory.Exists(tempPath)) {
                // Delete the existing directory
                Directory.Delete(tempPath, true);
            }

            // Create a new temp directory
            Directory.CreateDirectory(tempPath);
            // ExtractToDirectory throws if an entry's file already exists, which is why the
            // scratch folder is recreated empty before this call.
            ZipFile.ExtractToDirectory(zipFilePath, tempPath);
            // Get information about all files inside the ZIP archive
            foreach (var filePath in Directory.GetFiles(tempPath)) {
                Console.WriteLine("Temp: " + filePath);
                // Extract the file name within the archive
                string fileName = System.IO.Path.GetFileName(filePath);

                // Replace the file in the output directory if it already exists
                if (File.Exists(outputPath + "\\" + fileName)) {
                    File.Delete(outputPath + "\\" + fileName);
                }
                File.Copy(filePath, outputPath + "\\" + fileName);
            }
        }


        private void CALLAREL_ConfigSynch() {
            ExecuteCommand(@"C:\Norlevel\exe\CALLAREL_ConfigSynch.exe");
        }

        public static void ExecuteCommand(string command) {
            ProcessStartInfo processInfo = new ProcessStartInfo(command);
            processInfo.Verb = "runas";

            // Starts without waiting. Close only releases the handle; the program keeps running.
            Process newProcess = Process.Start(processInfo);
            newProcess.Close();
        }


    }//end of class
}//end of namespace
