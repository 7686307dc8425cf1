/*
 * Plain holder for two flags, one static and shared by all instances, plus install file, version
 * and product name strings.
 */
using System.Net.NetworkInformation;
using System.Windows.Threading;

namespace DraleVia
{
    public class Class_AppOption
    {
        public bool Yes_Bool { get; set; }
        public static bool No_Bool { get; set; }
        public string AppInstallFile { get; set; }
        public string AppVersion { get; set; }
        public string AppProductName { get; set; }
    }

}
