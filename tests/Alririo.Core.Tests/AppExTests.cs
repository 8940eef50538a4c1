/*
 * Checks that AppEx reads company, product and version from the entry assembly's attributes and
 * builds its data folders from them, and that WithDefaultRevision fills a zero revision from the
 * current date. Missing company or product attributes are expected to give an empty string.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Alririo
{
    public class AppExTests
    {
        [Fact]
        public void NamesAndPathsComeFromTheEntryAssembly()
        {
            var entry = Assembly.GetEntryAssembly();
            Assert.Equal(entry.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company ?? string.Empty, AppEx.CompanyName);
            Assert.Equal(entry.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? string.Empty, AppEx.ProductName);
            Assert.Equal(entry.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion, AppEx.ProductVersion);

            var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            Assert.Equal(Path.Combine(local, AppEx.CompanyName, AppEx.ProductName), AppEx.LocalApplicationDataPath);
            // Reading the path is expected to leave the folder existing, not just name it.
            Assert.True(Directory.Exists(AppEx.LocalApplicationDataPath));
            Assert.Equal(Path.Combine(local, AppEx.CompanyName), AppEx.CompanyApplicationDataPath);
        }

        [Fact]
        public void DefaultRevisionFromTheDate()
        {
            var now = DateTimeOffset.Now;
            // The revision is the two-digit year followed by the two-digit week (DayOfYear / 7);
            // for a year ending in 24 and day 45 that is "24" + "06", giving 2406.
            Assert.Equal(new Version(1, 2, 3, int.Parse($"{now.Year % 100:D2}{now.DayOfYear / 7:D2}")), new Version(1, 2, 3, 0).WithDefaultRevision());
            // A revision that is not zero is kept unchanged.
            Assert.Equal(new Version(1, 2, 3, 4), new Version(1, 2, 3, 4).WithDefaultRevision());
        }
    }
}
