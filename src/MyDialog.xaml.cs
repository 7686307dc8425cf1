/*
 * Shows an update prompt whose checkbox starts from the shared Class_References.UpdateChk flag and
 * writes the user's choice back as the string "true" or "false" under the UpdateCheck value of a
 * current-user registry key. Choosing Yes raises the static Evn_TriggerUpdate event so a
 * subscriber can start the update, and then closes the window; No only closes it. The registry
 * keys are opened when the window is created and closed in OnClosed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Management;
using System.Windows.Threading;
using System.Timers;
using Microsoft.Win32;

namespace DraleVia
{
    /// <summary>
    /// Interaction logic for MyDialog.xaml
    /// </summary>
    public partial class MyDialog : Window
    {
        /// <summary>
        /// Static, so a handler can attach before any dialog exists and serves every instance; the
        /// dialog passes itself as sender.
        /// </summary>
        public static event EventHandler Evn_TriggerUpdate;

        /// <summary>
        /// CreateSubKey opens the key writable, creating it if absent, which the SetValue calls in
        /// chk_AutoUpdate_Click need.
        /// </summary>
        Microsoft.Win32.RegistryKey Reg_Save = Registry.CurrentUser.CreateSubKey("Software\\SC_Modules\\CALLAREL_SW3_AppInstall");
        Microsoft.Win32.RegistryKey Reg_Get = Registry.CurrentUser.OpenSubKey("Software\\SC_Modules\\CALLAREL_SW3_AppInstall");
        public MyDialog()
        {
            InitializeComponent();
            txt_dialogMessage.Text = "An update for BelmeNia is available. Select Yes to upgade to the latest version";

            // Only the checked state depends on the flag; the label text is the same in both
            // branches.
            if (Class_References.UpdateChk == true)
            {
                chk_UpdateCheck.IsChecked = true;
                chk_UpdateCheck.Content = "Automatically check for updates";
            }
            else
            {
                chk_UpdateCheck.IsChecked = false;
                chk_UpdateCheck.Content = "Automatically check for updates";
            }
        }

        private void btn_Yes_Message_Click(object sender, RoutedEventArgs e)
        {
            Evn_TriggerUpdate(this, EventArgs.Empty);
            this.Close();
        }

        private void chk_AutoUpdate_Click(object sender, RoutedEventArgs e)
        {
            // WPF has already toggled the box when Click fires, so Value holds the new state; it
            // is stored as a string.
            if(chk_UpdateCheck.IsChecked.Value)
            {
                Reg_Save.SetValue("UpdateCheck", "true");
                chk_UpdateCheck.Content = "Automatically check for updates";
            }
            else
            {
                Reg_Save.SetValue("UpdateCheck", "false");
                chk_UpdateCheck.Content = "Automatically check for updates";
            }
        }

        private void btn_No_Message_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            Reg_Save.Close();
            Reg_Get.Close();
            base.OnClosed(e);
        }
    }
}
