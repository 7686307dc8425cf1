using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DraleVia {
    /// <summary>
    /// Interaction logic for DialogInstall.xaml
    /// </summary>
    public partial class DialogInstall : Window {
        //this code is capable of displaying seperate text on each line
        //append \n to the end of a line for a line break/carriage return
        //there is a limit to the capacity of dialog so emsure the text provided is concise
        public DialogInstall(string message = "Message") {
            // The message is shown as given. Button caption and tooltips come from
            // Class_References, so set Install_btn_text and reinstallSW3 first.
            InitializeComponent();
            txt_dialogMessage.Content = message;
            btn_Reinstall.Content = Class_References.Install_btn_text;
            if (Class_References.reinstallSW3) {
                btn_Uninstall.ToolTip = "Remove Norlevel from your system";
                btn_Reinstall.ToolTip ="Installed version will be removed and selected version\nwill be installed.\nIf Norlevel data is available, backup will be made\nand stored in PreviousInstall_Backup under c:\\Norlevel";
                btn_Cancel.ToolTip="Cancel instalation of selected Norlevel";
            } else {
                btn_Uninstall.ToolTip = "Remove Program from your system";
                btn_Reinstall.ToolTip = "Installed program will be removed and\nselected program will be installed";
                btn_Cancel.ToolTip = "Cancel instalation of selected program";
            }

        }//end of constructor

        /// <summary>
        /// Each button records its choice in shared state and closes. Callers read
        /// installDialogResult after ShowDialog returns. A title-bar close writes nothing, so reset
        /// it before showing.
        /// </summary>
        private void btn_Uninstall_Click(object sender, RoutedEventArgs e) {
            Class_References.installDialogResult = "Uninstall";
            this.Close();
        }

        private void btn_Reinstall_Click(object sender, RoutedEventArgs e) {
            Class_References.installDialogResult = "Reinstall";
            this.Close();
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e) {
            Class_References.installDialogResult = "Cancel";
            this.Close();
        }
    }
}
