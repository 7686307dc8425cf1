/*
 * Wizard page for choosing the database type, which it records in the shared
 * Class_References.DBtype as the string "Access" or "SQL". The constructor sets Access as the
 * default and marks a database as selected, so moving on without touching the boxes still leaves a
 * choice recorded. The two checkboxes behave like a pair of radio buttons: each click handler sets
 * both boxes. Next, Back and Cancel raise static events for the host.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Media;

namespace DraleVia
{
    /// <summary>
    /// Interaction logic for Page_Database.xaml
    /// </summary>
    public partial class Page_Database : Page
    {
        public static event EventHandler Evn_Next;
        public static event EventHandler Evn_Back;
        public static event EventHandler Evn_Cancel;

        public Page_Database()
        {
            InitializeComponent();

            Class_References.DBtype = "Access";
            Class_References.bool_DatabaseSelected = true;
        }

        private void btn_Next_Click(object sender, RoutedEventArgs e)
        {
            // Set before raising the event so the handler already sees it as true.
            Class_References.MoveNext = true;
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

        private void chk_SQL_Click(object sender, RoutedEventArgs e)
        {
            // The box has already toggled, so clicking a checked SQL box leaves it false here; the
            // else branch then checks Access and sets DBtype to "Access" rather than leaving
            // neither selected.
            if(chk_SQL.IsChecked == true)
            {
                chk_Access.IsChecked = false;
                chk_SQL.IsChecked = true;
                Class_References.DBtype = "SQL";
            }
            else
            {
                chk_Access.IsChecked = true;
                chk_SQL.IsChecked = false;
                Class_References.DBtype = "Access";
            }
        }

        private void chk_Access_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of chk_SQL_Click: unchecking Access by clicking it selects SQL instead.
            if (chk_Access.IsChecked == true)
            {
                chk_Access.IsChecked = true;
                chk_SQL.IsChecked = false;
                Class_References.DBtype = "Access";
            }
            else
            {
                chk_Access.IsChecked = false;
                chk_SQL.IsChecked = true;
                Class_References.DBtype = "SQL";
            }
        }
    }

}
