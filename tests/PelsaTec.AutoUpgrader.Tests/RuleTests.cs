/*
 * Unit tests for the upgrader's building blocks, with no UI or database involved: IniFile,
 * CEncoder, PackageFile numbering and packing, and FileLocation path splitting. Each test works on
 * temporary files or in memory and asserts the exact output or a full round trip, so a change to
 * any of these formats shows up here.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace PelsaTec.AutoUpgrader.Tests
{
    /// <summary>
    /// The rules the upgrader's jobs rest on: its ini file, the kept password, package numbers and files, locations.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void IniFile_ReadsWritesAndReplacesPerSection()
        {
            // GetTempFileName creates an empty file, so the writes begin on a file that exists but
            // has no sections yet.
            string path = Path.GetTempFileName();
            var ini = new IniFile(path);
            ini.IniWriteValue("Server", "Port", "3306");
            ini.IniWriteValue("Local", "Port", "1");
            ini.IniWriteValue("Server", "SystemName", "A");
            // Writing Port a second time in Server must replace the first value in place, not
            // append a new line. The layout check at the end confirms this.
            ini.IniWriteValue("Server", "Port", "3307");

            Assert.Equal("3307", ini.IniReadValue("Server", "Port"));
            // Section and key are matched case-insensitively, so "local" and "port" still find the
            // Local section's Port.
            Assert.Equal("1", ini.IniReadValue("local", "port"));
            Assert.Equal("A", ini.IniReadValue("Server", "SystemName"));
            Assert.Equal("1433", ini.IniReadValue("Server", "Missing", "1433"));
            // A file that does not exist reads as an empty string instead of throwing.
            Assert.Equal("", new IniFile(path + ".none").IniReadValue("Server", "Port"));
            // Sections keep the order in which they were first written, and keys keep their first
            // position. That is why the replaced Port stays above SystemName.
            Assert.Equal(new[] { "[Server]", "Port=3307", "SystemName=A", "[Local]", "Port=1" }, File.ReadAllLines(path));
        }

        [Fact]
        public void Password_IsKeptEncodedAndComesBack()
        {
            // Non-ASCII characters are included, so the encoding has to survive a full Unicode
            // round trip.
            string encoded = CEncoder.Encode("密码 secret");

            Assert.DoesNotContain("secret", encoded);
            Assert.Equal("密码 secret", CEncoder.Decode(encoded));
            // Null on encode and empty on decode both give an empty string.
            Assert.Equal("", CEncoder.Encode(null));
            Assert.Equal("", CEncoder.Decode(""));
        }

        [Fact]
        public void PackageNumbers_GeneratedTogether_AreDistinctAndRising()
        {
            // Fifty numbers made in a tight loop must still all differ and must sort ordinally in
            // generation order, so they can be compared as plain strings.
            string[] numbers = Enumerable.Range(0, 50).Select(i => PackageFile.GeneratePackageVersion()).ToArray();

            Assert.Equal(50, numbers.Distinct().Count());
            Assert.Equal(numbers.OrderBy(n => n, StringComparer.Ordinal), numbers);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PackedPackage_ReadsBackTheSame(bool compress)
        {
            var package = new PackageFile("1") { PackageType = PackageType.Command, Remark = "r" };
            package.Files.Add(new CmdDeleteFile("a.txt|b.txt"));
            package.Files.Add(new PackageFileItem { FileLocation = FileLocation.AppPath + @"\x.dll", FileBody = new byte[] { 1, 2 } });
            // The Guid folder does not exist yet, so Packing has to cope with writing into a new
            // directory.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "p.zip");

            // The number passed to Packing, not the one given to the constructor, is what reads
            // back as PackingNo.
            Assert.True(package.Packing("2", compress, file));
            PackageFile read = PackageFile.Unpacking(file);

            Assert.Equal("2", read.PackingNo);
            Assert.Equal(PackageType.Command, read.PackageType);
            // Files keep their order and their concrete type: the first comes back as a
            // CmdDeleteFile with its script intact.
            Assert.Equal("a.txt|b.txt", ((CmdDeleteFile)read.Files[0]).Script);
            Assert.Equal(new byte[] { 1, 2 }, read.Files[1].FileBody);
        }

        [Fact]
        public void FileLocation_SplitsRootFromRelativePath()
        {
            // Split returns the root and the path below it, without the separator that joined
            // them.
            Assert.Equal(new[] { FileLocation.AppPath, @"sub\a.dll" }, FileLocation.Split(FileLocation.AppPath + @"\sub\a.dll"));
            // The separator here comes from Path.Combine rather than a literal, so the split must
            // hold for whatever separator that call produces.
            Assert.Equal(new[] { FileLocation.AppPath, @"a.dll" }, FileLocation.Split(FileLocation.AppPath + Path.Combine(@"\", "a.dll")));
            // A path with no known root comes back as a single element.
            Assert.Equal(new[] { "a.dll" }, FileLocation.Split("a.dll"));
            Assert.Equal(@"sub\a.dll", FileLocation.GetRelativePath(FileLocation.AppPath + @"\sub\a.dll"));
            // Null gives an empty relative path.
            Assert.Equal("", FileLocation.GetRelativePath(null));
        }
    }
}
