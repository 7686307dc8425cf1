/*
 * Tests the two cleanup steps for the earlier version. Uninstall_V3Reg removes a WOW6432Node
 * uninstall key together with its subkeys, and DeleteV3 removes four named folders under
 * C:\Norlevel while leaving the others. Each test builds its own fixture, and the folder test
 * clears it in finally.
 */
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace DraleVia.Tests
{
    /// <summary>
    /// Removing the earlier version's registry entry and folders. Under Mono the c:\ paths are
    /// plain relative names, so the test makes the same names in its working folder.
    /// </summary>
    public class RemoveV3Tests
    {
        const string V3Key = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\dralevia";

        [Fact]
        public void Uninstall_V3Reg_deletes_the_DraleVia_key_and_a_missing_key_does_not_throw()
        {
            // The added subkey means the call must delete a whole tree, not just an empty key.
            Registry.LocalMachine.CreateSubKey(V3Key + @"\sub").Close();

            Class_InstallationInfo.Uninstall_V3Reg();
            Assert.Null(Registry.LocalMachine.OpenSubKey(V3Key));

            // A second call on the now missing key checks that it does not throw.
            Class_InstallationInfo.Uninstall_V3Reg();
        }

        [Fact]
        public void DeleteV3_removes_its_four_folders_and_keeps_the_others()
        {
            string[] removed = { @"C:\Norlevel\Config", @"C:\Norlevel\database", @"C:\Norlevel\exe", @"C:\Norlevel\Temp" };
            string kept = @"C:\Norlevel\photo";
            foreach (string dir in removed)
            {
                // Each folder gets a file, so the delete must be recursive to pass.
                File.WriteAllText(Path.Combine(Directory.CreateDirectory(dir).FullName, "file.mdb"), "data");
            }
            Directory.CreateDirectory(kept);
            try
            {
                Class_InstallationInfo.DeleteV3();

                foreach (string dir in removed)
                {
                    Assert.False(Directory.Exists(dir), dir);
                }
                Assert.True(Directory.Exists(kept));
            }
            finally
            {
                foreach (string dir in removed)
                {
                    if (Directory.Exists(dir)) Directory.Delete(dir, true);
                }
                Directory.Delete(kept, true);
            }
        }
    }
}
