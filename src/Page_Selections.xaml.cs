using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace DraleVia
{
    /// <summary>
    /// Interaction logic for Page_Selections.xaml
    /// </summary>
    public partial class Page_Selections : Page
    {
        public static event EventHandler Evn_Next;
        public static event EventHandler Evn_Back;
        public static event EventHandler Evn_Cancel;

        public Page_Selections()
        {
            InitializeComponent();

            // The packages are looked for where Class_InstallationInfo.install() resolves
            // msiFile: the exe folder.
            foreach (string msi in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.msi"))
            {
                List_Msi.Items.Add(Path.GetFileName(msi));
            }
        }

        private void List_Msi_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choosing a package means Norlevel will be installed, so MainWindow shows
            // Page_Database before Page_Install.
            Class_References.msiFile = List_Msi.SelectedItem as string;
            Class_References.bool_SW3install = true;
            btn_Next.IsEnabled = List_Msi.SelectedItem != null;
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
