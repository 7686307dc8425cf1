using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DraleVia
{
    /// <summary>
    /// Interaction logic for Page_Install.xaml
    /// </summary>
    public partial class Page_Install : Page
    {
        public static event EventHandler Evn_Next;
        public static event EventHandler Evn_Back;
        public static event EventHandler Evn_Cancel;

        public Page_Install()
        {
            InitializeComponent();

            lbl_Package.Content = "Package: " + Class_References.msiFile;
            lbl_DBtype.Content = "Database: " + Class_References.DBtype;
        }

        /// <summary>
        /// Runs on the UI thread like DialogRestore; the window is unresponsive until msiexec
        /// and the dialogs are done.
        /// </summary>
        private void btn_Next_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            Install_Norlevel();
            this.Cursor = Cursors.Arrow;
            Evn_Next(this, EventArgs.Empty);
        }

        private void Install_Norlevel()
        {
            if (Class_GetProductID.IsProgramInstalled("Norlevel"))
            {
                Class_References.SW3_GUID_Uninstall = Class_GetProductID.GetProgramGuidUninstall("Norlevel");
                Class_References.reinstallSW3 = true;
                Class_References.Install_btn_text = "Reinstall";
                // A title-bar close writes nothing, so it reads as Cancel.
                Class_References.installDialogResult = "Cancel";
                DialogInstall dlg = new DialogInstall("Norlevel " + Class_GetProductID.GetProgramVersion("Norlevel") + " is installed.\nUninstall it, or reinstall it with " + Class_References.msiFile + "?");
                dlg.ShowDialog();

                if (Class_References.installDialogResult == "Uninstall")
                {
                    Class_InstallationInfo.uninstall();
                    Class_InstallationInfo.Uninstall_V3Reg();
                    Add_Done("Uninstall: " + Installed_Norlevel());
                }
                else if (Class_References.installDialogResult == "Reinstall")
                {
                    if (Directory.Exists(@"c:\norlevel\database"))
                    {
                        // The backup zips on its own thread; it must end before the data is removed.
                        Class_Backup.Access_Backup();
                        Class_Backup.t_PrepareForZip.Join();
                        // Without a whole backup the data is not removed.
                        if (Class_Backup.BackupError != null)
                        {
                            Add_Done("Backup failed, nothing was changed: " + Class_Backup.BackupError.Message);
                            return;
                        }
                        Add_Done("Backup: " + Class_References.BackupLocation);
                    }
                    Class_InstallationInfo.uninstall();
                    Class_InstallationInfo.Uninstall_V3Reg();
                    Class_InstallationInfo.DeleteV3();
                    Class_InstallationInfo.install();
                    Class_References.reinstallinfo = "Reinstallation Completed";
                    Add_Done("Reinstall: " + Installed_Norlevel());
                    // Its Closing offers DialogRestore.
                    new DialogUpdate().ShowDialog();
                }
                else
                {
                    Add_Done("Installation cancelled: nothing was changed");
                }
            }
            else
            {
                Class_InstallationInfo.install();
                Class_References.reinstallinfo = "New Installation Completed";
                Add_Done("Install: " + Installed_Norlevel());
                new DialogUpdate().ShowDialog();
            }
        }

        /// <summary>
        /// What the registry shows now, so a failed msiexec run does not read as done.
        /// </summary>
        private string Installed_Norlevel()
        {
            if (Class_GetProductID.IsProgramInstalled("Norlevel"))
            {
                return "Norlevel " + Class_GetProductID.GetProgramVersion("Norlevel") + " is installed";
            }
            return "Norlevel is not installed";
        }

        /// <summary>
        /// Page_Complete copies the Content of each ListViewItem in list_Done.
        /// </summary>
        private void Add_Done(string text)
        {
            ListViewItem item = new ListViewItem();
            item.Content = text;
            Class_References.list_Done.Items.Add(item);
        }

        private void btn_Back_Click(object sender, RoutedEventArgs e)
        {
            Evn_Back(this, EventArgs.Empty);
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Evn_Cancel(this, EventArgs.Empty);
        }
    }
}
