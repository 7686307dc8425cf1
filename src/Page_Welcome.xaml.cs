/*
 * First page of the wizard: Next and Cancel only raise static events, so what each one does is
 * decided by their subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DraleVia
{
    /// <summary>
    /// Interaction logic for Page_Welcome.xaml
    /// </summary>
    public partial class Page_Welcome : Page
    {
        /// <summary>
        /// Unlike the other pages, it has no Back event, because it has no earlier page.
        /// </summary>
        public static event EventHandler Evn_Next;
        public static event EventHandler Evn_Cancel;

        public Page_Welcome()
        {
            InitializeComponent();
        }

        private void btn_Next_Click(object sender, RoutedEventArgs e)
        {
            Evn_Next(this, EventArgs.Empty);
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Evn_Cancel(this, EventArgs.Empty);
        }
    }
}
