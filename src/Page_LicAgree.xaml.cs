/*
 * Shows the text of License.txt from the application's base folder and lets the user go on only
 * after ticking the accept box. Its three buttons do nothing but raise static events, so where the
 * wizard goes next is decided by whoever subscribes to them.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace DraleVia
{
    /// <summary>
    /// Interaction logic for Page_LicAgree.xaml
    /// </summary>
    public partial class Page_LicAgree : Page
    {
        /// <summary>
        /// The events are static, so a subscriber attaches once to the class rather than to each
        /// page instance.
        /// </summary>
        public static event EventHandler Evn_Next;
        public static event EventHandler Evn_Back;
        public static event EventHandler Evn_Cancel;

        public Page_LicAgree()
        {
            InitializeComponent();

            // License.txt ships beside the exe.
            txt_License.Text = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "License.txt");
        }

        /// <summary>
        /// IsChecked is a nullable bool, and comparing it with true treats an unset (null) state as
        /// not accepted.
        /// </summary>
        private void chk_Accept_Click(object sender, RoutedEventArgs e)
        {
            // Next is enabled only while the agreement is accepted.
            btn_Next.IsEnabled = chk_Accept.IsChecked == true;
        }

        private void btn_Next_Click(object sender, RoutedEventArgs e)
        {
            Evn_Next(this, EventArgs.Empty);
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
