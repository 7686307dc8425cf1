/*
 * Holds program-wide state as static properties that windows and helpers read and write to hand
 * choices and results to each other, with no locking or reset.
 */
using System.Windows.Controls;

namespace DraleVia {
    public class Class_References {
        /// <summary>
        /// Both lists are created once, when the class is first used, and are shared by every
        /// caller.
        /// </summary>
        static public ListView Add_Applist = new ListView();
        static public ListView list_Done = new ListView();
        static public bool MoveNext { get; set; }
        static public string Status { get; set; }
        static public string AppText { get; set; }
        /// <summary>
        /// DialogUpdate compares this exactly to "Access" or "SQL" to choose the reports archive.
        /// </summary>
        static public string DBtype { get; set; }

        static public bool bool_SW3install { get; set; }
        static public bool bool_SW3WillbeInstalled { get; set; }
        static public bool bool_DatabaseSelected { get; set; }
        static public bool bool_HIKinstall { get; set; }
        static public bool bool_IDScan { get; set; }
        static public bool bool_AcroReadinstall { get; set; }
        static public string file_busy { get; set; }
        static public bool SW3_V63_Selected { get; set; }
        static public bool UpdateChk { get; set; }
        static public string BackupLocation { get; set; }
        static public string BackupSets { get; set; }
        static public string BackupMonths { get; set; }
        static public string BackupDBtype { get; set; }
        static public string UninstallCurrApp { get; set; }
        static public string InstallCurrApp { get; set; }
        static public string reinstalYes { get; set; }
        static public string reinstalNo { get; set; }
        /// <summary>
        /// DialogUpdate skips the restore prompt only when this equals "New Installation
        /// Completed".
        /// </summary>
        static public string reinstallinfo { get; set; }
        static public bool reinstallSW3 { get; set; }
        /// <summary>
        /// DialogInstall sets this to "Uninstall", "Reinstall" or "Cancel" as it closes.
        /// </summary>
        static public string installDialogResult { get; set; }
        static public string msiFile { get; set; }
        static public string SW3_GUID_Uninstall { get; set; }
        static public string Install_btn_text { get; set; }
        static public int count_SW3_Installs { get; set; }
        static public bool Close_program { get; set; }

    }
}
