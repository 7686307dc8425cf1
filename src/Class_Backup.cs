/*
 * Rotates numbered zip sets in Class_References.BackupLocation, then writes fresh archives of
 * database, report, config, log, audit, Accume, photo, templet and bmp files from under
 * c:\norlevel. Access_Backup fixes the settings to one Access set, stages the Database .mdb files
 * in Backup\Temp and starts a background thread that runs PrepareForZip. PrepareForZip deletes the
 * oldest set, shifts the rest up one number, renames the previous unnumbered archives to .001 and
 * then calls the Zip methods in a fixed order, using either the Access or the SQL archive names.
 * The Zip methods share fixed staging folders under c:\norlevel\Backup, and failures caught on
 * that thread are kept in the static BackupError.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Threading;
using System.IO.Compression;
using System.Globalization;

namespace DraleVia
{
    /// <summary>
    /// All members are static, so every caller shares one set of settings, one connection, one
    /// BackupError and the same staging folders under c:\norlevel\Backup.
    /// </summary>
    public class Class_Backup
    {
        public static SqlCommand cmd;
        public static SqlDataReader dr;
        public static event EventHandler Event_BackupDone;
        public static event EventHandler Event_CreateSQLDBerror;
        public static event EventHandler Event_CreateSQLConnectionErr;

        /// <summary>
        /// Shared connection, created here with no connection string; delDB runs its command on it,
        /// so it must already be open by then, and delDB closes it.
        /// </summary>
        public static SqlConnection con = new SqlConnection();
        public static List<string> TableNamesList = new List<string>();
        public static List<string> TableRequiredTimeList = new List<string>();
        public static string ConnString;
        public static string SQL_tbl_Name;
        /// <summary>
        /// Threads kept in static fields; Access_Backup assigns only t_PrepareForZip, replacing any
        /// earlier reference without waiting for that thread.
        /// </summary>
        public static Thread t_StartBackup;
        public static Thread t_PrepareForZip;
        public static Thread t_ZipRpt;
        public static Thread t_ZipConfig;
        public static Thread t_ZipData;
        /// <summary>
        /// Why the last Access_Backup run failed, or null when every archive was written.
        /// </summary>
        public static Exception BackupError;
        /// <summary>
        /// Runs a one-set Access backup into PreviousInstall_Backup: fixes the settings, empties
        /// that folder, stages the .mdb files, and returns as soon as the rotation and zipping
        /// thread has started, so the archives are not yet written when it returns.
        /// </summary>
        public static void Access_Backup()
        {
            // These values overwrite whatever Class_References held. BackupSets "1" makes
            // PrepareForZip delete any .001 set and skip its shift loop; BackupMonths "12" limits
            // log, audit and Accume files to those dated within the last twelve months.
            Class_References.BackupLocation = @"c:\norlevel\PreviousInstall_Backup";
            Class_References.BackupSets = "1";
            Class_References.BackupMonths = "12";
            Class_References.BackupDBtype = "Access";
            // Deleting the folder with its contents and recreating it means the rotation in
            // PrepareForZip starts from an empty location, so no earlier archive is kept or
            // renamed.
            if (Directory.Exists(@"c:\norlevel\PreviousInstall_Backup"))
            {
                 Directory.Delete(@"c:\norlevel\PreviousInstall_Backup", true);
            }
            Directory.CreateDirectory(@"c:\norlevel\PreviousInstall_Backup");
            // Temp is created when missing but not emptied, so files already in it are archived
            // along with the new copies.
            if (!Directory.Exists(@"c:\norlevel\Backup\Temp"))
            {
                Directory.CreateDirectory(@"c:\norlevel\Backup\Temp");
            }
            string SourcePath = @"c:\norlevel\Database";
            string DestinationPath = @"c:\norlevel\Backup\Temp";

            // Only .mdb files directly in Database are staged; subfolders are not searched.
            foreach (string filePath in Directory.GetFiles(SourcePath, "*.mdb",
            SearchOption.TopDirectoryOnly))
            {
                // The target path is made by swapping the folder prefix:
                // c:\norlevel\Database\a.mdb becomes c:\norlevel\Backup\Temp\a.mdb. Overwrite is
                // on, so a copy left in Temp is replaced.
                File.Copy(filePath, filePath.Replace(SourcePath, DestinationPath), true);
            }
            // A failure ends the thread and is kept in BackupError for the caller that joins it,
            // rather than ending the process.
            BackupError = null;
            t_PrepareForZip = new Thread(() =>
            {
                try
                {
                    PrepareForZip();
                }
                catch (Exception ex)
                {
                    BackupError = ex;
                }
            });
            // A background thread does not keep the process alive, so if the process ends first
            // the archives may be left partly written.
            t_PrepareForZip.IsBackground = true;
            t_PrepareForZip.Start();

        }

        /// <summary>
        /// Needs BackupLocation, BackupSets and BackupDBtype set first; BackupSets must parse as an
        /// integer or Convert.ToInt32 throws before any zipping. Every step works on names of the
        /// form Name.00N.zip, and the order of delete, shift, rename and zip keeps each target name
        /// free before it is written.
        /// </summary>
        public static void PrepareForZip()
        {
            Console.WriteLine(Class_References.BackupLocation);
            // Created when missing, since every later File.Move and archive write targets this
            // folder.
            if (!Directory.Exists(Class_References.BackupLocation))
            {
                Directory.CreateDirectory(Class_References.BackupLocation);
            }
            // The oldest set, numbered BackupSets, is deleted for each archive name first. With
            // BackupSets "3" this removes DataBackup.003.zip and its siblings, freeing .003 for
            // the shift.
            if (Class_References.BackupDBtype == "Access")
            {
                if (File.Exists(Class_References.BackupLocation + @"\DataBackup.00" + Class_References.BackupSets + ".zip"))
                {
                    File.Delete(Class_References.BackupLocation + @"\DataBackup.00" + Class_References.BackupSets + ".zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\AuditFiles.00" + Class_References.BackupSets + ".zip"))
                {
                    File.Delete(Class_References.BackupLocation + @"\AuditFiles.00" + Class_References.BackupSets + ".zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\AccumeFiles.00" + Class_References.BackupSets + ".zip"))
                {
                    File.Delete(Class_References.BackupLocation + @"\AccumeFiles.00" + Class_References.BackupSets + ".zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\ReportFiles.00" + Class_References.BackupSets + ".zip"))
                {
                    File.Delete(Class_References.BackupLocation + @"\ReportFiles.00" + Class_References.BackupSets + ".zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\ConfigFiles.00" + Class_References.BackupSets + ".zip"))
                {
                    File.Delete(Class_References.BackupLocation + @"\ConfigFiles.00" + Class_References.BackupSets + ".zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\PhotoFiles.00" + Class_References.BackupSets + ".zip"))
                {
                    File.Delete(Class_References.BackupLocation + @"\PhotoFiles.00" + Class_References.BackupSets + ".zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\TempletFiles.00" + Class_References.BackupSets + ".zip"))
                {
                    File.Delete(Class_References.BackupLocation + @"\TempletFiles.00" + Class_References.BackupSets + ".zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\BMPFiles.00" + Class_References.BackupSets + ".zip"))
                {
                    File.Delete(Class_References.BackupLocation + @"\BMPFiles.00" + Class_References.BackupSets + ".zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\LogFiles.00" + Class_References.BackupSets + ".zip"))
                {
                    File.Delete(Class_References.BackupLocation + @"\LogFiles.00" + Class_References.BackupSets + ".zip");
                }
            }
            else
            {
                // Any BackupDBtype other than exactly "Access" (an ordinal, case-sensitive match)
                // uses the SQL archive names here and below.
                if (File.Exists(Class_References.BackupLocation + @"\DataSQLBackup.00" + Class_References.BackupSets + ".zip"))
                {
                    File.Delete(Class_References.BackupLocation + @"\DataSQLBackup.00" + Class_References.BackupSets + ".zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\ReportSQLFiles.00" + Class_References.BackupSets + ".zip"))
                {
                    File.Delete(Class_References.BackupLocation + @"\ReportSQLFiles.00" + Class_References.BackupSets + ".zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\ConfigSQLFiles.00" + Class_References.BackupSets + ".zip"))
                {
                    File.Delete(Class_References.BackupLocation + @"\ConfigSQLFiles.00" + Class_References.BackupSets + ".zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\PhotoSQLFiles.00" + Class_References.BackupSets + ".zip"))
                {
                    File.Delete(Class_References.BackupLocation + @"\PhotoSQLFiles.00" + Class_References.BackupSets + ".zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\TempletSQLFiles.00" + Class_References.BackupSets + ".zip"))
                {
                    File.Delete(Class_References.BackupLocation + @"\TempletSQLFiles.00" + Class_References.BackupSets + ".zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\BMPSQLFiles.00" + Class_References.BackupSets + ".zip"))
                {
                    File.Delete(Class_References.BackupLocation + @"\BMPSQLFiles.00" + Class_References.BackupSets + ".zip");
                }
            }

            // The shift runs BackupSets - 1 times, from the highest remaining number down. With
            // BackupSets "3", moves is 2: setNumber 2 moves .002 to .003, then setNumber 1 moves
            // .001 to .002. With "1" or less the loop does not run.
            int moves = Convert.ToInt32(Class_References.BackupSets) - 1;
            int setNumber = moves;
            for (int i = 0; i < moves; i++)
            {

                if (Class_References.BackupDBtype == "Access")
                {
                    // Moving the highest number first keeps each target free: .002 has already
                    // gone to .003 before .001 is moved onto .002. File.Move throws when the
                    // target exists, so an ascending order would stop at the first occupied
                    // number.
                    if (File.Exists(Class_References.BackupLocation + @"\DataBackup.00" + Convert.ToString(setNumber) + ".zip"))
                    {
                        File.Move(Class_References.BackupLocation + @"\DataBackup.00" + Convert.ToString(setNumber) + ".zip", Class_References.BackupLocation + @"\DataBackup.00" + Convert.ToString(setNumber + 1) + ".zip");
                    }
                    if (File.Exists(Class_References.BackupLocation + @"\AuditFiles.00" + Convert.ToString(setNumber) + ".zip"))
                    {
                        File.Move(Class_References.BackupLocation + @"\AuditFiles.00" + Convert.ToString(setNumber) + ".zip", Class_References.BackupLocation + @"\AuditFiles.00" + Convert.ToString(setNumber + 1) + ".zip");
                    }
                    if (File.Exists(Class_References.BackupLocation + @"\AccumeFiles.00" + Convert.ToString(setNumber) + ".zip"))
                    {
                        File.Move(Class_References.BackupLocation + @"\AccumeFiles.00" + Convert.ToString(setNumber) + ".zip", Class_References.BackupLocation + @"\AccumeFiles.00" + Convert.ToString(setNumber + 1) + ".zip");
                    }
                    if (File.Exists(Class_References.BackupLocation + @"\ReportFiles.00" + Convert.ToString(setNumber) + ".zip"))
                    {
                        File.Move(Class_References.BackupLocation + @"\ReportFiles.00" + Convert.ToString(setNumber) + ".zip", Class_References.BackupLocation + @"\ReportFiles.00" + Convert.ToString(setNumber + 1) + ".zip");
                    }
                    if (File.Exists(Class_References.BackupLocation + @"\ConfigFiles.00" + Convert.ToString(setNumber) + ".zip"))
                    {
                        File.Move(Class_References.BackupLocation + @"\ConfigFiles.00" + Convert.ToString(setNumber) + ".zip", Class_References.BackupLocation + @"\ConfigFiles.00" + Convert.ToString(setNumber + 1) + ".zip");
                    }
                    if (File.Exists(Class_References.BackupLocation + @"\PhotoFiles.00" + Convert.ToString(setNumber) + ".zip"))
                    {
                        File.Move(Class_References.BackupLocation + @"\PhotoFiles.00" + Convert.ToString(setNumber) + ".zip", Class_References.BackupLocation + @"\PhotoFiles.00" + Convert.ToString(setNumber + 1) + ".zip");
                    }
                    if (File.Exists(Class_References.BackupLocation + @"\TempletFiles.00" + Convert.ToString(setNumber) + ".zip"))
                    {
                        File.Move(Class_References.BackupLocation + @"\TempletFiles.00" + Convert.ToString(setNumber) + ".zip", Class_References.BackupLocation + @"\TempletFiles.00" + Convert.ToString(setNumber + 1) + ".zip");
                    }
                    if (File.Exists(Class_References.BackupLocation + @"\BMPFiles.00" + Convert.ToString(setNumber) + ".zip"))
                    {
                        File.Move(Class_References.BackupLocation + @"\BMPFiles.00" + Convert.ToString(setNumber) + ".zip", Class_References.BackupLocation + @"\BMPFiles.00" + Convert.ToString(setNumber + 1) + ".zip");
                    }
                    if (File.Exists(Class_References.BackupLocation + @"\LogFiles.00" + Convert.ToString(setNumber) + ".zip"))
                    {
                        File.Move(Class_References.BackupLocation + @"\LogFiles.00" + Convert.ToString(setNumber) + ".zip", Class_References.BackupLocation + @"\LogFiles.00" + Convert.ToString(setNumber + 1) + ".zip");
                    }
                }
                else
                {
                    if (File.Exists(Class_References.BackupLocation + @"\DataSQLBackup.00" + Convert.ToString(setNumber) + ".zip"))
                    {
                        File.Move(Class_References.BackupLocation + @"\DataSQLBackup.00" + Convert.ToString(setNumber) + ".zip", Class_References.BackupLocation + @"\DataSQLBackup.00" + Convert.ToString(setNumber + 1) + ".zip");
                    }
                    if (File.Exists(Class_References.BackupLocation + @"\ReportSQLFiles.00" + Convert.ToString(setNumber) + ".zip"))
                    {
                        File.Move(Class_References.BackupLocation + @"\ReportSQLFiles.00" + Convert.ToString(setNumber) + ".zip", Class_References.BackupLocation + @"\ReportSQLFiles.00" + Convert.ToString(setNumber + 1) + ".zip");
                    }
                    if (File.Exists(Class_References.BackupLocation + @"\ConfigSQLFiles.00" + Convert.ToString(setNumber) + ".zip"))
                    {
                        File.Move(Class_References.BackupLocation + @"\ConfigSQLFiles.00" + Convert.ToString(setNumber) + ".zip", Class_References.BackupLocation + @"\ConfigSQLFiles.00" + Convert.ToString(setNumber + 1) + ".zip");
                    }
                    if (File.Exists(Class_References.BackupLocation + @"\PhotoSQLFiles.00" + Convert.ToString(setNumber) + ".zip"))
                    {
                        File.Move(Class_References.BackupLocation + @"\PhotoSQLFiles.00" + Convert.ToString(setNumber) + ".zip", Class_References.BackupLocation + @"\PhotoSQLFiles.00" + Convert.ToString(setNumber + 1) + ".zip");
                    }
                    if (File.Exists(Class_References.BackupLocation + @"\TempletSQLFiles.00" + Convert.ToString(setNumber) + ".zip"))
                    {
                        File.Move(Class_References.BackupLocation + @"\TempletSQLFiles.00" + Convert.ToString(setNumber) + ".zip", Class_References.BackupLocation + @"\TempletSQLFiles.00" + Convert.ToString(setNumber + 1) + ".zip");
                    }
                    if (File.Exists(Class_References.BackupLocation + @"\BMPSQLFiles.00" + Convert.ToString(setNumber) + ".zip"))
                    {
                        File.Move(Class_References.BackupLocation + @"\BMPSQLFiles.00" + Convert.ToString(setNumber) + ".zip", Class_References.BackupLocation + @"\BMPSQLFiles.00" + Convert.ToString(setNumber + 1) + ".zip");
                    }
                }
                setNumber--;
            }
            // Last run's unnumbered archives become set .001, which the shift has just vacated,
            // leaving the unnumbered names free for the Zip methods, whose CreateFromDirectory
            // throws if its archive already exists.
            if (Class_References.BackupDBtype == "Access")
            {
                if (File.Exists(Class_References.BackupLocation + @"\DataBackup.zip"))
                {
                    File.Move(Class_References.BackupLocation + @"\DataBackup.zip", Class_References.BackupLocation + @"\DataBackup.001.zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\AuditFiles.zip"))
                {
                    File.Move(Class_References.BackupLocation + @"\AuditFiles.zip", Class_References.BackupLocation + @"\AuditFiles.001.zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\AccumeFiles.zip"))
                {
                    File.Move(Class_References.BackupLocation + @"\AccumeFiles.zip", Class_References.BackupLocation + @"\AccumeFiles.001.zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\ReportFiles.zip"))
                {
                    File.Move(Class_References.BackupLocation + @"\ReportFiles.zip", Class_References.BackupLocation + @"\ReportFiles.001.zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\ConfigFiles.zip"))
                {
                    File.Move(Class_References.BackupLocation + @"\ConfigFiles.zip", Class_References.BackupLocation + @"\ConfigFiles.001.zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\PhotoFiles.zip"))
                {
                    File.Move(Class_References.BackupLocation + @"\PhotoFiles.zip", Class_References.BackupLocation + @"\PhotoFiles.001.zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\TempletFiles.zip"))
                {
                    File.Move(Class_References.BackupLocation + @"\TempletFiles.zip", Class_References.BackupLocation + @"\TempletFiles.001.zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\BMPFiles.zip"))
                {
                    File.Move(Class_References.BackupLocation + @"\BMPFiles.zip", Class_References.BackupLocation + @"\BMPFiles.001.zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\LogFiles.zip"))
                {
                    File.Move(Class_References.BackupLocation + @"\LogFiles.zip", Class_References.BackupLocation + @"\LogFiles.001.zip");
                }
            }
            else
            {
                if (File.Exists(Class_References.BackupLocation + @"\DataSQLBackup.zip"))
                {
                    File.Move(Class_References.BackupLocation + @"\DataSQLBackup.zip", Class_References.BackupLocation + @"\DataSQLBackup.001.zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\ReportSQLFiles.zip"))
                {
                    File.Move(Class_References.BackupLocation + @"\ReportSQLFiles.zip", Class_References.BackupLocation + @"\ReportSQLFiles.001.zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\ConfigSQLFiles.zip"))
                {
                    File.Move(Class_References.BackupLocation + @"\ConfigSQLFiles.zip", Class_References.BackupLocation + @"\ConfigSQLFiles.001.zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\PhotoSQLFiles.zip"))
                {
                    File.Move(Class_References.BackupLocation + @"\PhotoSQLFiles.zip", Class_References.BackupLocation + @"\PhotoSQLFiles.001.zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\TempletSQLFiles.zip"))
                {
                    File.Move(Class_References.BackupLocation + @"\TempletSQLFiles.zip", Class_References.BackupLocation + @"\TempletSQLFiles.001.zip");
                }
                if (File.Exists(Class_References.BackupLocation + @"\BMPSQLFiles.zip"))
                {
                    File.Move(Class_References.BackupLocation + @"\BMPSQLFiles.zip", Class_References.BackupLocation + @"\BMPSQLFiles.001.zip");
                }
            }


            // ZipData (ZipSQLData for SQL) runs first and removes Backup\Temp. The later Zip
            // methods delete Temp only if it still exists. Each Zip method except the data one
            // throws out of this thread on failure, which skips every archive after it; the
            // thread keeps that failure in BackupError.
            if (Class_References.BackupDBtype == "Access")
            {
                ZipData();
                ZipLog();
                ZipAudit();
                ZipAccume();
                ZipRPT();
                ZipConfig();
                ZipPhoto();
                ZipTemplets();
                ZipBMP();
            }
            else
            {
                ZipSQLData();
                ZipSQLRPT();
                ZipSQLConfig();
                ZipSQLPhoto();
                ZipSQLTemplets();
                ZipSQLBMP();
            }

        }
        /// <summary>
        /// Archives the .mdb copies staged in Backup\Temp by Access_Backup as DataBackup.zip,
        /// including any subfolders Temp holds.
        /// </summary>
        public static void ZipData()
        {
            try
            {
                string originalDirectory = @"c:\norlevel\Backup\Temp";
                string zipPath = Class_References.BackupLocation + @"\DataBackup.zip";
               
                // CreateFromDirectory throws if Temp is missing or DataBackup.zip already exists.
                // The catch keeps the failure in BackupError, and the remaining archives still run.
                ZipFile.CreateFromDirectory(originalDirectory, zipPath);
                // Reached only after a successful write, so the staged copies are never deleted
                // without having been archived.
                Directory.Delete(originalDirectory, true);
            }
            catch (Exception ex)
            {
                // A later failure on the same thread replaces this value, so BackupError holds
                // only the most recent exception.
                BackupError = ex;
            }
        }
        /// <summary>
        /// Same staging and catch as ZipData but writes DataSQLBackup.zip; PrepareForZip calls it
        /// for any type other than "Access".
        /// </summary>
        public static void ZipSQLData()
        {
           
            try
            {
                string originalDirectory = @"c:\norlevel\Backup\Temp";
                string zipPath = Class_References.BackupLocation + @"\DataSQLBackup.zip";
                
                // Throws if Temp is missing or DataSQLBackup.zip already exists; Temp is removed
                // only after a successful write.
                ZipFile.CreateFromDirectory(originalDirectory, zipPath);
                Directory.Delete(originalDirectory, true);
            }
            catch (Exception ex)
            {
                BackupError = ex;
            }

            if (Class_References.BackupDBtype == "SQL")
            {
                // Runs only for the "SQL" type and still runs when the zip above failed, because
                // that catch only keeps the exception in BackupError.
                delDB();
                // If delDB threw, this is not reached: the exception leaves ZipSQLData uncaught,
                // SQLTemp stays, and the later SQL archives are skipped.
                string dir = @"c:\norlevel\Backup\SQLTemp";
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
       
        }

        /// <summary>
        /// Drops the database DB_SOLNOVAN_LOGGING_BAK on the shared connection when it exists, then
        /// closes that connection. ExecuteNonQuery needs con already open and throws otherwise, and
        /// a throw skips the Close.
        /// </summary>
        public static void delDB()
        {
           

            // USE master comes first because SQL Server refuses to drop the database a connection
            // is currently using; IF EXISTS makes a missing database no error.
            string SQLCom = "USE master;DROP DATABASE IF EXISTS DB_SOLNOVAN_LOGGING_BAK;";
            SqlCommand Cmd = new SqlCommand(SQLCom, con);
            Cmd.ExecuteNonQuery();
            // Leaves the shared connection closed, so any later command on con must reopen it.
            con.Close();
        }
        /// <summary>
        /// Reads the file's current access control list, adds one allow or deny rule for the named
        /// account with the given rights, and writes the list back. The new rule is added alongside
        /// the existing entries, which are kept.
        /// </summary>
        public static void AddFileSecurity(string fileName, string account,
    FileSystemRights rights, AccessControlType controlType)
        {
            FileSecurity fSecurity = File.GetAccessControl(fileName);
            // Add the FileSystemAccessRule to the security settings. 
            fSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));
            File.SetAccessControl(fileName, fSecurity);
        }

        /// <summary>
        /// Copies the .rpt files from c:\norlevel\database into the RPT_Files staging folder,
        /// archives that folder as ReportFiles.zip and deletes it. A missing database folder makes
        /// GetFiles throw before anything is zipped.
        /// </summary>
        public static void ZipRPT()
        {
            // Files already in RPT_Files are not cleared, so leftovers go into the archive too;
            // ZipSQLRPT uses the same folder.
            if (!Directory.Exists(@"c:\norlevel\Backup\RPT_Files"))
            {
                Directory.CreateDirectory(@"c:\norlevel\Backup\RPT_Files");
            }

            //copy only .rpt files 
            string[] rptFiles = Directory.GetFiles(@"c:\norlevel\database", "*.rpt");
            foreach (string rptFile in rptFiles)
            {
                FileInfo fileInfo = new FileInfo(rptFile);

                // Overwrite is on, so a leftover copy of the same name in staging is replaced.
                File.Copy(rptFile, @"c:\norlevel\Backup\RPT_Files\" + fileInfo.Name, true);
            }

            string originalDirectory = @"c:\norlevel\Backup\RPT_Files";
            string zipPath = Class_References.BackupLocation + @"\ReportFiles.zip";

            // With no .rpt files the staging folder is empty, and an archive with no entries is
            // still written.
            ZipFile.CreateFromDirectory(originalDirectory, zipPath);
            Directory.Delete(originalDirectory, true);

        }

        /// <summary>
        /// Same as ZipRPT but writes ReportSQLFiles.zip; it shares the RPT_Files staging folder,
        /// which it deletes afterwards.
        /// </summary>
        public static void ZipSQLRPT()
        {
            if (!Directory.Exists(@"c:\norlevel\Backup\RPT_Files"))
            {
                Directory.CreateDirectory(@"c:\norlevel\Backup\RPT_Files");
            }

            //copy only .rpt files 
            string[] rptFiles = Directory.GetFiles(@"c:\norlevel\database", "*.rpt");
            foreach (string rptFile in rptFiles)
            {
                FileInfo fileInfo = new FileInfo(rptFile);

                File.Copy(rptFile, @"c:\norlevel\Backup\RPT_Files\" + fileInfo.Name, true);
            }

            string originalDirectory = @"c:\norlevel\Backup\RPT_Files";
            string zipPath = Class_References.BackupLocation + @"\ReportSQLFiles.zip";

            ZipFile.CreateFromDirectory(originalDirectory, zipPath);
            Directory.Delete(originalDirectory, true);

        }
        /// <summary>
        /// Archives c:\norlevel\photo with all its subfolders as PhotoFiles.zip, then removes
        /// Backup\Temp if it is still there.
        /// </summary>
        public static void ZipPhoto()
        {
            // The photo folder is zipped in place with no staging copy. A missing folder gives
            // no PhotoFiles.zip.
            string originalDirectory = @"c:\norlevel\photo";
            string zipPath = Class_References.BackupLocation + @"\PhotoFiles.zip";   
            // The check is needed because CreateFromDirectory throws DirectoryNotFoundException
            // for a missing source folder.
            if (Directory.Exists(originalDirectory))
            {
                ZipFile.CreateFromDirectory(originalDirectory, zipPath);
            }
            if (Directory.Exists(@"c:\norlevel\Backup\Temp"))
            {
                Directory.Delete(@"c:\norlevel\Backup\Temp", true);
            }
        }
        /// <summary>
        /// SQL counterpart of ZipPhoto, writing PhotoSQLFiles.zip; a missing photo folder is passed
        /// over.
        /// </summary>
        public static void ZipSQLPhoto()
        {
            string originalDirectory = @"c:\norlevel\photo";
            string zipPath = Class_References.BackupLocation + @"\PhotoSQLFiles.zip";
            if (Directory.Exists(originalDirectory))
            {
                ZipFile.CreateFromDirectory(originalDirectory, zipPath);
            }
            if (Directory.Exists(@"c:\norlevel\Backup\Temp"))
            {
                Directory.Delete(@"c:\norlevel\Backup\Temp", true);
            }
        }

        /// <summary>
        /// Archives c:\norlevel\templet as TempletFiles.zip and removes Backup\Temp if it is still
        /// there.
        /// </summary>
        public static void ZipTemplets()
        {
            // Zipped in place like photo; a missing templet folder is passed over.
            string originalDirectory = @"c:\norlevel\templet";
            string zipPath = Class_References.BackupLocation + @"\TempletFiles.zip";
            if (Directory.Exists(originalDirectory))
            {
                ZipFile.CreateFromDirectory(originalDirectory, zipPath);
            }

            if (Directory.Exists(@"c:\norlevel\Backup\Temp"))
            {
                Directory.Delete(@"c:\norlevel\Backup\Temp", true);
            }
        }

        /// <summary>
        /// Same as ZipTemplets but writes TempletSQLFiles.zip.
        /// </summary>
        public static void ZipSQLTemplets()
        {
            string originalDirectory = @"c:\norlevel\templet";
            string zipPath = Class_References.BackupLocation + @"\TempletSQLFiles.zip";
            if (Directory.Exists(originalDirectory))
            {
                ZipFile.CreateFromDirectory(originalDirectory, zipPath);
            }

            if (Directory.Exists(@"c:\norlevel\Backup\Temp"))
            {
                Directory.Delete(@"c:\norlevel\Backup\Temp", true);
            }
        }
        /// <summary>
        /// Archives c:\norlevel\bmp as BMPFiles.zip; as the last Access archive, it is the final
        /// point at which a leftover Backup\Temp is removed.
        /// </summary>
        public static void ZipBMP()
        {
            // Zipped in place; a missing bmp folder is passed over.
            string originalDirectory = @"c:\norlevel\bmp";
            string zipPath = Class_References.BackupLocation + @"\BMPFiles.zip";

            if (Directory.Exists(originalDirectory))
            {
                ZipFile.CreateFromDirectory(originalDirectory, zipPath);
            }
            if (Directory.Exists(@"c:\norlevel\Backup\Temp"))
            {
                Directory.Delete(@"c:\norlevel\Backup\Temp", true);
            }
        }
        /// <summary>
        /// Same as ZipBMP but writes BMPSQLFiles.zip; it is last in the SQL order.
        /// </summary>
        public static void ZipSQLBMP()
        {
            string originalDirectory = @"c:\norlevel\bmp";
            string zipPath = Class_References.BackupLocation + @"\BMPSQLFiles.zip";

            if (Directory.Exists(originalDirectory))
            {
                ZipFile.CreateFromDirectory(originalDirectory, zipPath);
            }
            if (Directory.Exists(@"c:\norlevel\Backup\Temp"))
            {
                Directory.Delete(@"c:\norlevel\Backup\Temp", true);
            }
        }
        /// <summary>
        /// Stages only the top-level .mdb files of c:\norlevel\config in Config_Files, archives
        /// them as ConfigFiles.zip and deletes the staging folder. A missing config folder makes
        /// GetFiles throw, and with no .mdb files an empty archive is still written.
        /// </summary>
        public static void ZipConfig()
        {
            if (!Directory.Exists(@"c:\norlevel\Backup\Config_Files"))
            {
                Directory.CreateDirectory(@"c:\norlevel\Backup\Config_Files");
            }

            string[] mdbFiles = Directory.GetFiles(@"c:\norlevel\config", "*.mdb");
            foreach (string mdbFile in mdbFiles)
            {
                FileInfo fileInfo = new FileInfo(mdbFile);

                File.Copy(mdbFile, @"c:\norlevel\Backup\Config_Files\" + fileInfo.Name, true);
            }

            string originalDirectory = @"c:\norlevel\Backup\Config_Files";
            string zipPath = Class_References.BackupLocation + @"\ConfigFiles.zip";
            ZipFile.CreateFromDirectory(originalDirectory, zipPath);
            Directory.Delete(originalDirectory, true);
        }
        /// <summary>
        /// Same as ZipConfig but writes ConfigSQLFiles.zip through the same Config_Files staging
        /// folder.
        /// </summary>
        public static void ZipSQLConfig()
        {
            if (!Directory.Exists(@"c:\norlevel\Backup\Config_Files"))
            {
                Directory.CreateDirectory(@"c:\norlevel\Backup\Config_Files");
            }

            string[] mdbFiles = Directory.GetFiles(@"c:\norlevel\config", "*.mdb");
            foreach (string mdbFile in mdbFiles)
            {
                FileInfo fileInfo = new FileInfo(mdbFile);

                File.Copy(mdbFile, @"c:\norlevel\Backup\Config_Files\" + fileInfo.Name, true);
            }

            string originalDirectory = @"c:\norlevel\Backup\Config_Files";
            string zipPath = Class_References.BackupLocation + @"\ConfigSQLFiles.zip";
            ZipFile.CreateFromDirectory(originalDirectory, zipPath);
            Directory.Delete(originalDirectory, true);
        }

        /// <summary>
        /// Stages the dated .mdb files of c:\norlevel\log that fall within the BackupMonths window,
        /// archives them as LogFiles.zip and deletes the staging folder.
        /// </summary>
        public static void ZipLog()
        {
            // Like Audit and Accume, a missing log folder gives no LogFiles.zip.
            if (!Directory.Exists(@"c:\norlevel\log"))
            {
                return;
            }
            if (!Directory.Exists(@"c:\norlevel\Backup\Log_Files"))
            {
                Directory.CreateDirectory(@"c:\norlevel\Backup\Log_Files");
            }

            string[] mdbFiles = Directory.GetFiles(@"c:\norlevel\log", "*.mdb");
            // BackupMonths must parse as an integer or this throws. minDate is today at midnight
            // moved back that many months; with 12 it is today's date one year earlier, and a file
            // dated that day still passes the >= test below.
            int subtractMonths = Convert.ToInt32(Class_References.BackupMonths); 
            DateTime minDate = DateTime.Today.AddMonths(-subtractMonths);
            Console.WriteLine(minDate);
            foreach (string FileName in mdbFiles)
            {
                FileInfo fileInfo = new FileInfo(FileName);
                // Characters 2 to 7 of the file name are read as yy, mm and dd. For example,
                // "xx240315.mdb" gives "24/03/15", read as year, month, day whatever the culture.
                // A name too short for that, or with no date there, is left out.
                if (fileInfo.Name.Length < 8)
                {
                    continue;
                }
                string yrStr = fileInfo.Name.Substring(2, 2);
                string mnthStr = fileInfo.Name.Substring(4, 2);
                string dayStr = fileInfo.Name.Substring(6, 2);
                string fileDateStr = yrStr + "/" + mnthStr + "/" + dayStr;
                DateTime fileDate;
                // Impossible dates, such as month 13 or day 32, fail to parse, and the file is
                // skipped.
                if (!DateTime.TryParseExact(fileDateStr, "yy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out fileDate))
                {
                    continue;
                }
                // BackupMonths 0 copies every dated file whatever its age; a positive value copies
                // only files dated on or after minDate; a negative value copies nothing, yet an
                // empty LogFiles.zip is still written below.
                if (subtractMonths == 0)
                {
                    File.Copy(FileName, @"c:\norlevel\Backup\Log_Files\"+fileInfo.Name, true);
                }
                else if(subtractMonths > 0)
                {
                    if (fileDate >= minDate)
                    {
                        
                        File.Copy(FileName, @"c:\norlevel\Backup\Log_Files\" + fileInfo.Name, true);
                    }
                }

                
            }

            // The staging folder exists even when no file qualified, so an archive with no entries
            // is written in that case.
            string originalDirectory = @"c:\norlevel\Backup\Log_Files";
            string zipPath = Class_References.BackupLocation + @"\LogFiles.zip";
            ZipFile.CreateFromDirectory(originalDirectory, zipPath);
            Directory.Delete(originalDirectory, true);
        }

        /// <summary>
        /// Applies the same window rule as ZipLog to c:\norlevel\Audit and writes AuditFiles.zip; a
        /// missing Audit folder returns before any staging folder is made.
        /// </summary>
        public static void ZipAudit()
        {
            string[] mdbFiles = null;
            if (Directory.Exists(@"c:\norlevel\Audit"))
            {
                mdbFiles = Directory.GetFiles(@"c:\norlevel\Audit", "*.mdb");
            }
            else
            {
                return;
            }
            if (!Directory.Exists(@"c:\norlevel\Backup\Audit_Files"))
            {
                Directory.CreateDirectory(@"c:\norlevel\Backup\Audit_Files");
            }
            
            // AddMonths clamps the day. For example, BackupMonths 1 read on the 31st of a month
            // gives the last day of the previous month as minDate.
            int subtractMonths = Convert.ToInt32(Class_References.BackupMonths);            
            DateTime minDate = DateTime.Today.AddMonths(-subtractMonths);
            Console.WriteLine(minDate);
            foreach (string FileName in mdbFiles)
            {
                FileInfo fileInfo = new FileInfo(FileName);
                // Same yymmdd-at-index-2 naming rule as log files; a name with no date there is left
                // out.
                if (fileInfo.Name.Length < 8)
                {
                    continue;
                }
                string yrStr = fileInfo.Name.Substring(2, 2);
                string mnthStr = fileInfo.Name.Substring(4, 2);
                string dayStr = fileInfo.Name.Substring(6, 2);
                string fileDateStr = yrStr + "/" + mnthStr + "/" + dayStr;
                DateTime fileDate;
                if (!DateTime.TryParseExact(fileDateStr, "yy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out fileDate))
                {
                    continue;
                }
                // 0 keeps every dated file, a positive value keeps only those on or after minDate,
                // and a negative value keeps none.
                if (subtractMonths == 0)
                {
                    File.Copy(FileName, @"c:\norlevel\Backup\Audit_Files\" + fileInfo.Name, true);
                }
                else if (subtractMonths > 0)
                {
                    if (fileDate >= minDate)
                    {

                        File.Copy(FileName, @"c:\norlevel\Backup\Audit_Files\" + fileInfo.Name, true);
                    }
                }
            }

            // Audit_Files is not cleared before copying, so files left there by an interrupted run
            // are archived as well.
            string originalDirectory = @"c:\norlevel\Backup\Audit_Files";
            string zipPath = Class_References.BackupLocation + @"\AuditFiles.zip";
            ZipFile.CreateFromDirectory(originalDirectory, zipPath);
            Directory.Delete(originalDirectory, true);
        }

        /// <summary>
        /// Applies the same window rule to c:\norlevel\Accume and writes AccumeFiles.zip; a missing
        /// Accume folder returns early and writes nothing.
        /// </summary>
        public static void ZipAccume()
        {
            string[] mdbFiles = null;
            if (Directory.Exists(@"c:\norlevel\Accume"))
            {
                mdbFiles = Directory.GetFiles(@"c:\norlevel\Accume", "*.mdb");
            }
            else
            {
                return;
            }
           

            if (!Directory.Exists(@"c:\norlevel\Backup\Accume_Files"))
            {
                Directory.CreateDirectory(@"c:\norlevel\Backup\Accume_Files");
            }
            // With BackupMonths 6, minDate is today six months back, and a file whose name carries
            // an earlier date is not staged.
            int subtractMonths = Convert.ToInt32(Class_References.BackupMonths);
            DateTime minDate = DateTime.Today.AddMonths(-subtractMonths);
            foreach (string FileName in mdbFiles)
            {
                FileInfo fileInfo = new FileInfo(FileName);
                // Same yymmdd-at-index-2 naming rule; a name with no date there is left out.
                if (fileInfo.Name.Length < 8)
                {
                    continue;
                }
                string yrStr = fileInfo.Name.Substring(2, 2);
                string mnthStr = fileInfo.Name.Substring(4, 2);
                string dayStr = fileInfo.Name.Substring(6, 2);
                string fileDateStr = yrStr + "/" + mnthStr + "/" + dayStr;
                DateTime fileDate;
                if (!DateTime.TryParseExact(fileDateStr, "yy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out fileDate))
                {
                    continue;
                }
                // Qualifying files are copied flat under their own name, overwriting a same-named
                // leftover in staging.
                if (subtractMonths == 0)
                {
                    File.Copy(FileName, @"c:\norlevel\Backup\Accume_Files\" + fileInfo.Name, true);
                }
                else if (subtractMonths > 0)
                {
                    if (fileDate >= minDate)
                    {

                        File.Copy(FileName, @"c:\norlevel\Backup\Accume_Files\" + fileInfo.Name, true);
                    }
                }
            }

            // Written even when nothing was staged, as an archive with no entries; the staging
            // folder is then removed.
            string originalDirectory = @"c:\norlevel\Backup\Accume_Files";
            string zipPath = Class_References.BackupLocation + @"\AccumeFiles.zip";
            ZipFile.CreateFromDirectory(originalDirectory, zipPath);
            Directory.Delete(originalDirectory, true);
        }
    }
}
