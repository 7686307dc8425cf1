using Microsoft.Deployment.WindowsInstaller;
using System.Linq;

namespace DraleVia {
    class Class_MSI_PropertyTable {
        // Get property from MSI Property table (e.g. GLOBAL_LICENSE_KEY)
        public static string Get(string msi, string name) {
            // The default open mode is read-only, so Get never changes the package.
            using (var db = new Database(msi))
            using (var record = new Record(name)) {
                // returns null if not present
                return db.ExecuteScalar("SELECT `Value` FROM `Property` WHERE `Property` = ?", record) as string;
            }
        }

        // Update property in MSI Property table
        public static void Set(string msi, string name, string value) {
            // Direct mode writes straight to the file. Only an existing row changes; an absent
            // property is not added. Record fields follow the ? order: value, then name.
            using (var db = new Database(msi, DatabaseOpenMode.Direct))
            using (var record = new Record(value, name)) {
                // Updates the property only if it exists
                db.Execute("UPDATE `Property` SET `Value` = ? WHERE `Property` = ?", record);
            }
        }
    }//end of class

}//end of namespace
