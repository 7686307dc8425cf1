/*
 * Runs an installer wizard in which the window swaps pages in a frame in answer to static Next,
 * Back and Cancel events raised by the page classes, reading wizard flags shared through
 * Class_References. On construction it reads or seeds an UpdateCheck registry value, may ask a
 * server for a newer version, deletes files left by an earlier update, and tries to enable long
 * paths machine-wide. Accepting an update downloads files beside the executable, starts the
 * downloaded updater and closes the window. Closing deletes zip files in that folder except the
 * update zip, so the updater can still use it. A menu item synchronizes a TABLES table in an
 * Access database from a default copy.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Windows.Input;
using System.Threading.Tasks;
using static DraleVia.Class_References;
using System.Data.OleDb;


namespace DraleVia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Field initializers run in order before the constructor body, so CreateSubKey makes the
        /// key before Reg_Get opens it. Reg_Save is writable; Reg_Get is opened read-only.
        /// </summary>
        RegistryKey Reg_Save = Registry.CurrentUser.CreateSubKey("Software\\SC_Modules\\CALLAREL_SW3_AppInstall");
        RegistryKey Reg_Get = Registry.CurrentUser.OpenSubKey("Software\\SC_Modules\\CALLAREL_SW3_AppInstall");


        private System.Timers.Timer Timer_StartAutoRun = new System.Timers.Timer();
        private bool update_bool = false;
        public static event EventHandler Evn_StartEndTimer;


        public MainWindow()
        {
            
            InitializeComponent();

            // The constructor resets the shared closing flag and the four wizard choice flags on
            // every start, so no choice carries over from another window.
            Class_References.Close_program = false;
            //Load Events
            Page_Welcome.Evn_Next += new EventHandler(LicAgree_Page);
            Page_Welcome.Evn_Cancel += new EventHandler(Cancel_Page);

            Page_LicAgree.Evn_Next += new EventHandler(Selections_Page);
            Page_LicAgree.Evn_Back += new EventHandler(Welcome_Page);
            Page_LicAgree.Evn_Cancel += new EventHandler(Cancel_Page);

            // Next on the database page and on the selections page both go through Install_Page,
            // which decides whether the database page is still needed.
            Page_Database.Evn_Next += new EventHandler(Install_Page);
            Page_Database.Evn_Back += new EventHandler(Selections_Page);
            Page_Database.Evn_Cancel += new EventHandler(Cancel_Page);

            Page_Selections.Evn_Next += new EventHandler(Install_Page);
            Page_Selections.Evn_Back += new EventHandler(LicAgree_Page);
            Page_Selections.Evn_Cancel += new EventHandler(Cancel_Page);
            
            Page_Install.Evn_Next += new EventHandler(Complete_Page);
            Page_Install.Evn_Back += new EventHandler(Selections_Page);
            Page_Install.Evn_Cancel += new EventHandler(Cancel_Page);

            Page_Complete.Evn_Cancel += new EventHandler(Cancel_Page);

            // The update dialog raises this when the user accepts the offered version.
            MyDialog.Evn_TriggerUpdate += new EventHandler(Download_Version);

            //Load start page
            PageFrame.Content = new Page_Welcome();

            //Set GlobalVars
            MoveNext = true;

            bool_SW3install = false;
            bool_DatabaseSelected = false;
            bool_HIKinstall = false;
            bool_IDScan = false;

            // On first run the value is stored as the string "true", so update checks default to
            // on.
            if (Reg_Get.GetValue("UpdateCheck") == null)
            {
                Reg_Save.SetValue("UpdateCheck", "true");
                UpdateChk = true;
            }
            else
            {
                // Convert.ToBoolean parses the stored string, so only "true" or "false" (any case)
                // is accepted; other text throws and stops the constructor.
                UpdateChk = Convert.ToBoolean(Reg_Get.GetValue("UpdateCheck"));
            }

            if (UpdateChk)
            {
                // The check runs on the UI thread, so the window waits until the server answers or
                // the request fails.
                Check_Version();
            }

            //Remove OldUpdates
            Remove_OldUpdates();

            //Load Label Version
            Title = "CALLAREL Norlevel Application Installer     Version:" + AssemblyVersion;

            //Enable LONGPATH
            Set_LongPath();
        }

        public string AssemblyVersion
        {
            get
            {
                // Version has all four parts, so it compares against a server version in
                // Check_Version.
                Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                return version.ToString();
            }
        }


        public void Set_LongPath()
        {
            // Define the subkey and value name position
            string keyPath = @"SYSTEM\CurrentControlSet\Control\FileSystem";
            string valueName = "LongPathsEnabled";

            try
            {
                // Open the subkey
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath, true))
                {
                    if (key != null)
                    {
                        // Set the value
                        key.SetValue(valueName, 1, RegistryValueKind.DWord);
                        Console.WriteLine($"Successfully updated {valueName} to 1.");
                    }
                    else
                    {
                        Console.WriteLine("Subkey not found.");
                    }
                }
            }
            catch (UnauthorizedAccessException )
            {
                Console.WriteLine("Access denied. Try running the application as an administrator.");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"An error occurred: {ex.Message}");
            }
        }


        ////__________________________________________________ Page Functions________________________


        /// <summary>
        /// Loads License Agreement Page
        /// </summary>
        public void LicAgree_Page(object sender, EventArgs e)
        {
            // The wait cursor shows while the license page is built and is reset once it is in the
            // frame.
            this.Cursor = Cursors.Wait;
            PageFrame.Content = new Page_LicAgree();
            this.Cursor = Cursors.Arrow;
        }

        //Loads Welcome Page
        public void Welcome_Page(object sender, EventArgs e) { PageFrame.Content = new Page_Welcome(); }

        //Loads Database Page
        public void Database_Page() { PageFrame.Content = new Page_Database(); }

        //Loads Current Update Page
        public void Selections_Page(object sender, EventArgs e)
        {
            PageFrame.Content = new Page_Selections();
        }

        //Loads Install page
        public void Install_Page(object sender, EventArgs e)
        {
            Console.WriteLine(bool_SW3install.ToString() + " - " + bool_DatabaseSelected.ToString());
            // When the SW3 install is chosen and no database is selected yet, Next goes to the
            // database page first; once bool_DatabaseSelected is true, the same handler moves on
            // to the install page.
            if (bool_SW3install == true && bool_DatabaseSelected == false)
            {
                PageFrame.Content = new Page_Database();
            }
            else
            {
                PageFrame.Content = new Page_Install();

            }

        }

        //Loads Complete page
        public void Complete_Page(object sender, EventArgs e) { PageFrame.Content = new Page_Complete(); }

        //Loads cancel event
        public void Cancel_Page(object sender, EventArgs e) { Close(); }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        // Check if newer program version is available

        private void Check_Version()
        {
            try
            {

                // The server answers with one version string in plain text.
                HttpWebRequest MyWebRequest = (HttpWebRequest)WebRequest.Create("https://updates.example/Downloads/BelmeNia/version.txt");
                MyWebRequest.UserAgent = "Hej";

                String data;

                WebResponse myWebResponse = MyWebRequest.GetResponse();

                Stream myStream = myWebResponse.GetResponseStream();

                using (StreamReader sr = new StreamReader(myStream))
                {
                    data = sr.ReadToEnd();
                }

                // Compared part by part, so 1.10.0.0 is newer than 1.9.0.0.
                Version newVersionNumber = new Version(data.Trim());


                Version currentVersionNumber = new Version(AssemblyVersion);

               Console.WriteLine("new Version - " + newVersionNumber + "   current Version - " + currentVersionNumber);

                if (newVersionNumber > currentVersionNumber)
                {
                    MyDialog myDialog = new MyDialog();
                    // Show is not modal, so construction goes on while the dialog stays open.
                    myDialog.Show();
                }

            }
            catch
            {

            }


        }


        private void Remove_OldUpdates()
        {
            // BaseDirectory usually ends with a separator, so the joined paths hold a doubled
            // backslash, which Windows path handling accepts.
            String pathsystem = AppDomain.CurrentDomain.BaseDirectory;
            //Delete old Updatefile
            if (System.IO.File.Exists(pathsystem + "\\Update_Program.exe") == true)
            {
                System.IO.File.Delete(pathsystem + "\\Update_Program.exe");
            }
            if (System.IO.File.Exists(pathsystem + "\\BelmeNia.zip") == true)
            {
                System.IO.File.Delete(pathsystem + "\\BelmeNia.zip");
            }
            if (System.IO.File.Exists(pathsystem + "\\BelmeNia.001") == true)
            {
                System.IO.File.Delete(pathsystem + "\\BelmeNia.001");
            }
            if (System.IO.File.Exists(pathsystem + "\\info.txt") == true)
            {
                System.IO.File.Delete(pathsystem + "\\info.txt");
            }
        }

        private void Download_Version(object sender, EventArgs e)
        {

            string pathsystem = AppDomain.CurrentDomain.BaseDirectory;

            // A failed download leaves the wizard open; Remove_OldUpdates clears what came down.
            try
            {
                WebClient Zipdown = new WebClient();
                // The files download in order: zip, updater, then info. A WebException at any step
                // stops the rest, and the files already written stay until the next startup.
                Zipdown.DownloadFile(new Uri("https://updates.example/Downloads/BelmeNia/BelmeNia.zip"), pathsystem + "\\BelmeNia.zip");

                WebClient Updatedown = new WebClient();
                Updatedown.DownloadFile(new Uri("https://updates.example/Downloads/Update/Update_Program.exe"), pathsystem + "\\Update_Program.exe");

                WebClient Infodown = new WebClient();
                Infodown.DownloadFile(new Uri("https://updates.example/Downloads/BelmeNia/info.txt"), pathsystem + "\\info.txt");
            }
            catch (WebException ex)
            {
                MessageBox.Show("Update download failed\n" + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Only the updater is checked before starting, since it is the one file that gets run.
            if (File.Exists(pathsystem + "\\Update_Program.exe") == true)
            {
                System.Diagnostics.Process.Start(pathsystem + "\\Update_Program.exe");
            }

            // Closing runs Window_Closing, which keeps the update zip and deletes only other zips.
            Close();
        }





        ////__________________________________________________ Menu functions ___________________________                      

        private void MenuItem_Exit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void MenuItem_CheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            Check_Version();
        }



        private void MenuItem_Test_Click(object sender, RoutedEventArgs e)
        {
            // The synchronization runs from the default copy into the live database, matching rows
            // by ID.
            string sourceDbPath = @"c:\norlevel\config\default\database.mdb";
            string targetDbPath = @"c:\norlevel\config\database.mdb";

            string sourceConnStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourceDbPath + ";";
            string targetConnStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + targetDbPath + ";";

            // Copies in every source row whose ID has no match in the target.
            string insertMissingQuery = @"
            INSERT INTO TABLES (ID, Name, Type, Description, LastModified)
            SELECT S.ID, S.Name, S.Type, S.Description, S.LastModified
            FROM TABLES_Source AS S
            LEFT JOIN TABLES AS T ON S.ID = T.ID
            WHERE T.ID IS NULL;";

            // Nz gives nulls a fixed value so that null against null counts as equal: a target
            // Name of null against a source Name of "A" compares '' with 'A' and updates the row,
            // while null against null leaves it.
            string updateChangedQuery = @"
            UPDATE TABLES AS T
            INNER JOIN TABLES_Source AS S ON T.ID = S.ID
            SET
            T.Name = S.Name,
            T.Type = S.Type,
            T.Description = S.Description,
            T.LastModified = S.LastModified
            WHERE
            Nz(T.Name,'') <> Nz(S.Name,'')
            OR Nz(T.Type,'') <> Nz(S.Type,'')
            OR Nz(T.Description,'') <> Nz(S.Description,'')
            OR Nz(T.LastModified,#1900-01-01#) <> Nz(S.LastModified,#1900-01-01#);";

            // Deletes target rows whose ID no longer appears in the source, so the target ends
            // with the same set of IDs.
            string deleteMissingQuery = @"
            DELETE FROM TABLES AS T
            WHERE NOT EXISTS
            (
                 SELECT 1 FROM TABLES_Source AS S
                 WHERE S.ID = T.ID
            );";



            var targetConn = new OleDbConnection(targetConnStr);
            targetConn.Open();

            // LinkSourceTable runs outside the transaction, so the copy it makes is not undone by
            // a rollback.
            LinkSourceTable(targetConn);

            var tx = targetConn.BeginTransaction();
            try
            {
                // LinkSourceTable has already made TABLES_Source, so it is dropped before the copy
                // is made again inside the transaction.
                new OleDbCommand("DROP TABLE TABLES_Source", targetConn, tx).ExecuteNonQuery();
                var sqlCreate = @"SELECT * INTO TABLES_Source FROM [MS Access;DATABASE=" + sourceDbPath + @"].TABLES;"; ;
                new OleDbCommand(sqlCreate, targetConn, tx).ExecuteNonQuery();


                // Insert runs before update, so new rows are not compared again, and delete runs
                // last, after the source copy has served both.
                new OleDbCommand(insertMissingQuery, targetConn, tx).ExecuteNonQuery();
                new OleDbCommand(updateChangedQuery, targetConn, tx).ExecuteNonQuery();
                new OleDbCommand(deleteMissingQuery, targetConn, tx).ExecuteNonQuery();
                tx.Commit();
            }
            catch
            {
                // The rollback undoes the drop, copy and all three changes, and the exception is
                // thrown again to the caller.
                MessageBox.Show("synch error");
                tx.Rollback();
                throw;
            }
            finally
            {
                // The connection closes whether the transaction committed or rolled back.
                targetConn.Close();
            }

        }

        /// <summary>
        /// Refreshes TABLES_Source as a local copy of the default database's TABLES, made by SELECT
        /// INTO from the same file that MenuItem_Test_Click names.
        /// </summary>
        private void LinkSourceTable(OleDbConnection targetConn)
        {
            // --- DDL (only needed if you insist on schema trickery) ---
            var createTable = @"
        CREATE TABLE TABLES_Source
        (
            ID LONG,
            Name TEXT(255),
            Type TEXT(50),
            Description TEXT(255),
            LastModified DATETIME
        );";


            var sqlCreate = @"
        SELECT *
        INTO TABLES_Source
        FROM [MS Access;DATABASE=c:\norlevel\config\default\database.mdb].TABLES;";

            // On the first run there is no TABLES_Source to drop.
            try
            {
                new OleDbCommand("DROP TABLE TABLES_Source", targetConn).ExecuteNonQuery();
            }
            catch (OleDbException ex)
            {
                Console.WriteLine(ex.Message);
            }
            // A failure here is not caught and ends the click handler before its transaction
            // begins.
            new OleDbCommand(sqlCreate, targetConn).ExecuteNonQuery();
        }


        void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The closing window is shown without blocking, owned by this window, while the zip
            // cleanup below runs.
            Window_Closing closingWindow = new Window_Closing();
            closingWindow.Owner = this;
            closingWindow.Show();


            var zipPattern = "*.zip";
            var appFolder = AppDomain.CurrentDomain.BaseDirectory;
            var files = Directory.GetFiles(appFolder, zipPattern, SearchOption.TopDirectoryOnly);

            // The cleanup, which blocks the UI, runs only when at least one zip is present.
            if (files.Length != 0)
            {
                DeleteZipfiles();
            }
        }

        private void DeleteZipfiles()
        {

            bool error = false;
            int attempts = 0;

            // The loop runs in a task, but the Wait below blocks the UI thread until every pass is
            // done.
            Task deleteTask = Task.Run(() =>
            {
                string pathsystem = AppDomain.CurrentDomain.BaseDirectory;

                do
                {
                    try
                    {
                        String[] filePaths = Directory.GetFiles(pathsystem, "*.zip");

                        foreach (string file in filePaths)
                        {
                            Console.WriteLine(file);
                            // The comparison is exact and case-sensitive, so only a path that is
                            // BaseDirectory directly followed by the name is skipped; that keeps
                            // the downloaded update zip for the updater.
                            if (file == pathsystem + "BelmeNia.zip")
                            {
                                continue;
                           }



                            // An exception on any file ends the pass; the next pass lists the
                            // folder again, so files already deleted are not tried twice.
                            File.Delete(file);



                        }
                        error = false;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                        error = true;
                        // A zip another process holds is tried again for about five seconds,
                        // then left for the next close.
                        System.Threading.Thread.Sleep(500);
                    }

                } while (error && ++attempts < 10);

            });
            deleteTask.Wait();
            // The arrow cursor is set once the cleanup has finished.
            this.Cursor = Cursors.Arrow;
        }





    }




}
