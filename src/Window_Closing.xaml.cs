using System.Windows;
using System.Windows.Controls;
using System.Management;
using System.IO;

namespace DraleVia
{
    /// <summary>
    /// Interaction logic for Window_Closing.xaml
    /// </summary>
    public partial class Window_Closing : Window
    {
        public Window_Closing()
        {
            InitializeComponent();

            string Output_Directory = "C:\\SW3Temp";

            if (Directory.Exists(Output_Directory))
            {
                // This runs in the constructor, so the window appears only after the delete
                // ends. A locked file leaves the folder for the next close.
                try
                {
                    Directory.Delete(Output_Directory, true);
                }
                catch (IOException ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
            }

            lbl_ClosingMessage.Content = "Please wait!\nSystem is removing old zip files.";
        }
    }
}
