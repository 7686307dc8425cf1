/*
 * Tests InstallMsi and UnInstallMsi against a stub msiexec. Each test writes a fake package into
 * its own temporary folder, then checks the copy and the log left in the work folder. A valid
 * package is the Signature bytes and a refused one is three other bytes. Dispose removes both
 * folders, so each test starts with no copy and no log.
 */
using System;
using System.IO;
using Xunit;

namespace DraleVia.Tests
{
    /// <summary>
    /// Install and uninstall through msiexec; stubs/msiexec.exe stands in for Windows Installer.
    /// Both share the work folder and its log, so they stay in one class and run in turn.
    /// Under Mono the work folder C:\SW3Temp is a plain relative name.
    /// </summary>
    public class MsiexecTests : IDisposable
    {
        static readonly byte[] Signature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
        const string WorkFolder = @"C:\SW3Temp";
        /// <summary>
        /// xUnit creates a new instance for each test and this name holds a new GUID, so no two
        /// tests share a source folder.
        /// </summary>
        readonly string source = Path.Combine(Path.GetTempPath(), "dv-test-" + Guid.NewGuid().ToString("N"));
        readonly string log = Path.Combine(WorkFolder, "install.log");

        public MsiexecTests()
        {
            Directory.CreateDirectory(source);
        }

        public void Dispose()
        {
            Directory.Delete(source, true);
            if (Directory.Exists(WorkFolder)) Directory.Delete(WorkFolder, true);
        }

        string Package(string name, bool valid)
        {
            string path = Path.Combine(source, name);
            File.WriteAllBytes(path, valid ? Signature : new byte[] { 1, 2, 3 });
            return path;
        }

        [Fact]
        public void Install_runs_msiexec_on_a_copy_in_the_work_folder()
        {
            Class_InstallationInfo.InstallMsi(Package("Norlevel.msi", true));

            string copy = Path.Combine(WorkFolder, "Norlevel.msi");
            Assert.Equal(Signature, File.ReadAllBytes(copy));
            // The log records the arguments msiexec received, so install must pass /i with the
            // work-folder copy's path rather than the source path.
            Assert.Equal("/i " + copy, File.ReadAllText(log).Trim());
        }

        [Fact]
        public void Install_of_a_refused_package_throws_naming_the_log()
        {
            var ex = Assert.Throws<InvalidOperationException>(() => Class_InstallationInfo.InstallMsi(Package("Broken.msi", false)));
            Assert.Contains(log, ex.Message);
        }

        [Fact]
        public void Install_and_uninstall_of_a_missing_package_throw_FileNotFound()
        {
            string missing = Path.Combine(source, "Missing.msi");
            Assert.Throws<FileNotFoundException>(() => Class_InstallationInfo.InstallMsi(missing));
            Assert.Throws<FileNotFoundException>(() => Class_InstallationInfo.UnInstallMsi(missing));
        }

        [Fact]
        public void Uninstall_runs_msiexec_on_the_copy_and_ignores_its_exit_code()
        {
            // Broken.msi is refused when installed, yet uninstalling it must not throw; only the
            // log shows that msiexec ran.
            Class_InstallationInfo.UnInstallMsi(Package("Broken.msi", false));

            Assert.Equal("/uninstall " + Path.Combine(WorkFolder, "Broken.msi"), File.ReadAllText(log).Trim());
        }
    }
}
