/*
 * Final wizard page that lists the finished items and lets the user end the wizard. On load it
 * fills its own list from the shared Class_References.list_Done. The cancel button hides that
 * list, shows the removing-files label, switches to the wait cursor and raises the static
 * Evn_Cancel event so the host decides what ending the wizard means.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Timers;
using System.IO;

namespace DraleVia
{
    /// <summary>
    /// Interaction logic for Page_Complete.xaml
    /// </summary>
    public partial class Page_Complete : Page
    {

        /// <summary>
        /// Static events are raised with the page as sender, so one subscription covers every
        /// instance of the page.
        /// </summary>
        public static event EventHandler Evn_Cancel;
        public static event EventHandler Evn_Close;
        System.Timers.Timer Timer_StartEnd = new System.Timers.Timer();
        int counter = 0;
        public Page_Complete()
        {
            InitializeComponent();
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Invoke returns only after the lambda has run, so the visibility change is already
            // set when StartEnd raises the event; Background priority lets higher-priority queued
            // work run first.
            Dispatcher.Invoke(() =>
            {
                List_Done.Visibility = Visibility.Hidden;
                lbl_RemovingFiles.Visibility = Visibility.Visible;
            }, DispatcherPriority.Background);

            StartEnd();
        }

        private void List_Done_Loaded(object sender, RoutedEventArgs e)
        {
            // New items are built because a WPF element already inside one ItemsControl can't be
            // added to another; only Content is carried over, so other item properties are not
            // copied.
            foreach (ListViewItem item in Class_References.list_Done.Items)
            {
                ListViewItem doneItem = new ListViewItem();
                doneItem.Content = item.Content;
                List_Done.Items.Add(doneItem);
            }
        }

        void StartEnd()
        {
            // The wait cursor is set before the event is raised so it is showing while the handler
            // runs.
            this.Cursor = Cursors.Wait;
            Evn_Cancel(this, EventArgs.Empty);
        }

        void DeleteZipfiles()
        {
            bool error = false;
            int attempts = 0;

            System.Threading.Tasks.Task deleteTask = System.Threading.Tasks.Task.Run(() =>
            {
                // Repeats the whole pass every half second until one finishes with no exception,
                // at most ten times, so a file that stays locked is left in place. Only top-level
                // .zip files in the application folder are removed.
                do
                {
                    try
                    {
                        string searchPattern = "*.zip";
                        string startDirectory = AppDomain.CurrentDomain.BaseDirectory;
                        Directory.GetFiles(startDirectory, searchPattern, SearchOption.TopDirectoryOnly).ToList().ForEach(File.Delete);

                        error = false;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                        error = true;
                        System.Threading.Thread.Sleep(500);
                    }

                } while (error == true && ++attempts < 10);

            });

            deleteTask.Wait();

            this.Cursor = Cursors.Arrow;
            Evn_Cancel(this, EventArgs.Empty);
        }
    }
}
