using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace DraleVia {
    public partial class DialogUpdate : Window {
        public DialogUpdate() {
            InitializeComponent();
            lbl_dialogMessage.Content = "Norlevel Databases will be updated";
        }

        /// <summary>
        /// BaseDirectory ends with a separator, so the "\\SW3_Updates" joins produce a doubled
        /// backslash, which Windows paths accept.
        /// </summary>
        private string ApplicationDir = AppDomain.CurrentDomain.BaseDirectory;

        public static event EventHandler Evn_Restore;

        /// <summary>
        /// Closing here still raises Window_Closing, so the restore prompt can appear even though
        /// no update ran.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            if (!Directory.Exists(ApplicationDir + "\\SW3_Updates")) {
                MessageBox.Show("SW3_Updates folder is missing!\nNew database files will not be installed.\nPlease contact Solnovan.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Runs from the Update button on the UI thread; the window is unresponsive until it
        /// finishes. Every zip in SW3_Updates is extracted to temp and routed by name,
        /// case-insensitively.
        /// </summary>
        private void Install_Databases() {
            this.Cursor = Cursors.Wait;
            this.Dispatcher.Invoke(() => {//this takes all the code from the start to the end and sends it to the UI thread for execution
                try {
                    DirectoryInfo directory = new DirectoryInfo(ApplicationDir + "\\SW3_Updates\\");
                    foreach (FileInfo file in directory.GetFiles()) {
                        // CreateDirectory does nothing when the folder exists, so repeating it for
                        // each file is harmless.
                        DirectoryInfo tempLoc = Directory.CreateDirectory(ApplicationDir + "\\SW3_Updates\\temp");
                        if (file.Extension.ToUpper() == ".ZIP") {
                            // On .NET Framework, FileInfo.ToString for GetFiles results is the
                            // bare file name; this path and the name tests below rely on that.
                            System.IO.Compression.ZipFile.ExtractToDirectory(ApplicationDir + "\\SW3_Updates\\" + file, tempLoc.FullName); //extracts the zip file to 'temp' folder under 'SW3_Updates' folder
                            // Each matching branch empties temp. An unmatched zip, or a reports zip
                            // for the other DBtype, is emptied after the branches, so the next
                            // extraction starts from an empty folder.
                            if (file.ToString().ToUpper() == "DATABASE.ZIP") {
                                foreach (FileInfo tempFile in tempLoc.GetFiles()) {
                                    // Overwrites existing files. Both the live and default folders
                                    // must already exist, because File.Copy creates no
                                    // directories.
                                    File.Copy(tempFile.FullName, @"c:\norlevel\database\" + tempFile.Name, true);
                                    File.Copy(tempFile.FullName, @"c:\norlevel\database\default\" + tempFile.Name, true);
                                }
                                Directory.Delete(tempLoc.FullName, true); //Delete the temp folder
                            }

                            if (file.ToString().ToUpper() == "CONFIG.ZIP") {
                                foreach (FileInfo tempFile in tempLoc.GetFiles()) {
                                    File.Copy(tempFile.FullName, @"c:\norlevel\config\" + tempFile.Name, true);
                                    File.Copy(tempFile.FullName, @"c:\norlevel\config\default\" + tempFile.Name, true);
                                }
                                Directory.Delete(tempLoc.FullName, true); //Delete the temp folder
                            }
                            if (file.ToString().ToUpper() == "HELP.ZIP") {
                                // Help is the only archive copied with its subfolders; the other
                                // branches copy top-level files only.
                                CopyDirectory(ApplicationDir + "\\SW3_Updates\\temp", @"c:\Norlevel\help");
                                Directory.Delete(tempLoc.FullName, true); //Delete the temp folder
                            }
                            if (file.ToString().ToUpper() == "REPORTSACCESS.ZIP" && Class_References.DBtype == "Access") {
                                foreach (FileInfo tempFile in tempLoc.GetFiles()) {
                                    File.Copy(tempFile.FullName, @"c:\norlevel\database\" + tempFile.Name, true);
                                    File.Copy(tempFile.FullName, @"c:\norlevel\database\access\" + tempFile.Name, true);
                                }
                                Directory.Delete(tempLoc.FullName, true); //Delete the temp folder
                            }
                            if (file.ToString().ToUpper() == "REPORTSSQL.ZIP" && Class_References.DBtype == "SQL") {
                                foreach (FileInfo tempFile in tempLoc.GetFiles()) {
                                    File.Copy(tempFile.FullName, @"c:\norlevel\database\" + tempFile.Name, true);
                                    // SQL reports are copied only to the 2005 subfolder.
                                    File.Copy(tempFile.FullName, @"c:\norlevel\database\sql\2005\" + tempFile.Name, true);//for now 2005
                                }
                                Directory.Delete(tempLoc.FullName, true); //Delete the temp folder
                            }
                            if (Directory.Exists(tempLoc.FullName)) {
                                Directory.Delete(tempLoc.FullName, true);
                            }
                        }
                    }
                    //delete temp folder in SW3_Updates folder
                    if (Directory.Exists(ApplicationDir + "\\SW3_Updates\\temp")) {
                        Directory.Delete(ApplicationDir + "\\SW3_Updates\\temp", true);
                    }
                } catch (Exception ex) {
                    MessageBox.Show("New database files installation failed\n" + ex.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }, DispatcherPriority.Background);
            // Runs after failures too, because the exception is caught inside the delegate.
            this.Cursor = Cursors.Arrow;
            this.Close();
        }

        /// <summary>
        /// Recursive copy that creates destination folders as needed and overwrites files with the
        /// same name.
        /// </summary>
        static void CopyDirectory(string sourceDir, string destinationDir) {
            // Create the destination directory if it doesn't exist
            Directory.CreateDirectory(destinationDir);

            // Copy each file from the source directory to the destination
            foreach (string file in Directory.GetFiles(sourceDir)) {
                string destinationFile = System.IO.Path.Combine(destinationDir, System.IO.Path.GetFileName(file));
                File.Copy(file, destinationFile, true); // Set true to overwrite existing files
            }

            // Recursively copy subdirectories
            foreach (string dir in Directory.GetDirectories(sourceDir)) {
                string destinationSubDir = System.IO.Path.Combine(destinationDir, System.IO.Path.GetFileName(dir));
                CopyDirectory(dir, destinationSubDir);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            Console.WriteLine(Class_References.reinstallinfo);
            // Closing fires on every close: Update, the title bar, or the early close for a
            // missing folder. The restore prompt appears unless reinstallinfo equals exactly this
            // text.
            if (Class_References.reinstallinfo != "New Installation Completed") { //prevents dialog from coming up if new database are not installed at that time
                DialogRestore dlg = new DialogRestore();
                dlg.ShowDialog();
            }
        }

        private void btn_Update_Click(object sender, RoutedEventArgs e) {
            Install_Databases();
        }
    }//end of class
}//end of namespace
