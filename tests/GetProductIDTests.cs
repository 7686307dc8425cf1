/*
 * Tests how Class_GetProductID finds installed programs by part of their registry DisplayName. The
 * constructor writes four HKLM entries before each test and Dispose deletes them afterwards, so
 * every test sees the same fixture. The fixture is a native uninstall entry, an entry only under
 * WOW6432Node, an installer product under S-1-5-18, and an entry with a version but no
 * DisplayName.
 */
using System;
using Microsoft.Win32;
using Xunit;

namespace DraleVia.Tests
{
    /// <summary>
    /// Finding an installed Norlevel in the HKLM uninstall lists. Mono keeps a registry of its
    /// own and lowers the case of key names, so the keys written here are lower case.
    /// </summary>
    public class GetProductIDTests : IDisposable
    {
        const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        const string Wow = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\";
        const string Products = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products\";

        public GetProductIDTests()
        {
            // This entry has a version but no DisplayName, so the lookups must pass over it rather
            // than match it or fail on it.
            Write(Uninstall + "{dv-test-noname}", null, "9.9");
            Write(Uninstall + "{dv-test-native}", "DraleViaTest Native Norlevel", "6.3.1");
            Write(Wow + "{dv-test-wow}", "DraleViaTest Wow Norlevel", "5.0.2");
            Write(Products + @"dvtestpacked\InstallProperties", "DraleViaTest Packed Norlevel", "6.3.1");
        }

        static void Write(string path, string displayName, string version)
        {
            // CreateSubKey opens the key if it already exists, so a fixture left behind by an
            // interrupted run is overwritten instead of causing an error.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(path))
            {
                if (displayName != null) key.SetValue("DisplayName", displayName);
                key.SetValue("DisplayVersion", version);
            }
        }

        public void Dispose()
        {
            // The false argument stops an already missing key from throwing, so the remaining
            // deletes still run.
            Registry.LocalMachine.DeleteSubKeyTree(Uninstall + "{dv-test-noname}", false);
            Registry.LocalMachine.DeleteSubKeyTree(Uninstall + "{dv-test-native}", false);
            Registry.LocalMachine.DeleteSubKeyTree(Wow + "{dv-test-wow}", false);
            Registry.LocalMachine.DeleteSubKeyTree(Products + "dvtestpacked", false);
        }

        [Fact]
        public void Finds_version_and_key_by_part_of_the_display_name()
        {
            // "Test Native" is only the middle of "DraleViaTest Native Norlevel", so the match is
            // by substring, and the uninstall result is the subkey's name.
            Assert.Equal("6.3.1", Class_GetProductID.GetProgramVersion("Test Native"));
            Assert.Equal("{dv-test-native}", Class_GetProductID.GetProgramGuidUninstall("Test Native"));
        }

        [Fact]
        public void Finds_an_entry_only_in_the_WOW6432Node_list()
        {
            Assert.Equal("5.0.2", Class_GetProductID.GetProgramVersion("Test Wow"));
            Assert.Equal("{dv-test-wow}", Class_GetProductID.GetProgramGuidUninstall("Test Wow"));
        }

        [Fact]
        public void Unknown_name_gives_null_and_entries_with_no_display_name_are_passed_over()
        {
            Assert.Null(Class_GetProductID.GetProgramVersion("DraleViaTest Absent"));
            Assert.Null(Class_GetProductID.GetProgramGuidUninstall("DraleViaTest Absent"));
            Assert.Null(Class_GetProductID.GetProgramGuidInstaller("DraleViaTest Absent"));
        }

        [Fact]
        public void Installer_key_comes_from_the_S_1_5_18_products_list()
        {
            // The returned name is the product subkey that holds InstallProperties, not
            // InstallProperties itself.
            Assert.Equal("dvtestpacked", Class_GetProductID.GetProgramGuidInstaller("Test Packed"));
        }
    }
}
