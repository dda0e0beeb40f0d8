/*
 * Unit tests of CommonLibrary helpers that need no window, each checked against fixed inputs. They
 * cover validation patterns, string and object conversions, and length and truncation that count a
 * Chinese character as two. They also cover reflection accessors, URL query editing and the reader
 * of the version file.
 */
using System;
using System.IO;
using CommonLibrary.Validate;
using CommonLibrary.Web;
using Xunit;

namespace Tests
{
    public class CommonLibraryTests
    {
        [Fact]
        public void ValidatePatterns()
        {
            Assert.True(ValidateHelper.IsDecimalSign("-12.5"));
            Assert.False(ValidateHelper.IsDecimalSign("12.5 KG"));
            Assert.True(ValidateHelper.IsDecimalSign("-5"));
            // A point with no digit after it fails, just as a unit after the number does.
            Assert.False(ValidateHelper.IsDecimalSign("5."));
            Assert.True(ValidateHelper.IsDecimal("5"));
            Assert.True(ValidateHelper.IsNumber("0042"));
            Assert.False(ValidateHelper.IsNumber("4a"));
            Assert.True(ValidateHelper.IsIP("127.0.0.1"));
            Assert.False(ValidateHelper.IsIP("256.1.1.1"));
            Assert.True(ValidateHelper.IsMail("a.b@example.com"));
            Assert.False(ValidateHelper.IsSafeSqlString("1;drop"));
        }

        [Fact]
        public void ExtensionConversions()
        {
            Assert.Equal(12, "12".ToInt());
            // Failed conversions give defaults instead of throwing: "x" becomes 0, null becomes an
            // empty string and an unparsable date becomes null.
            Assert.Equal(0, "x".ToInt());
            Assert.Equal("", ((object)null).ToStr());
            Assert.True("true".ToBoolean());
            Assert.Equal(2.5, "2.5".ToDouble());
            Assert.Equal(7, "7".ToType(typeof(int)));
            Assert.Null(((object)null).ToType(typeof(int?)));
            Assert.Equal("d", "".ToDefault("d"));
            Assert.Null("no date".ToDateTime());
            Assert.True(DBNull.Value.IsNullOrEmpty());
        }

        [Fact]
        public void LengthAndCutCountChineseAsTwo()
        {
            // Each Chinese character counts 2 and each Latin letter 1, so 2 + 2 + 1 = 5.
            Assert.Equal(5, "中文a".GetLength());
            // Cut(4) keeps 中文 (width 4) and adds the suffix because text was dropped. "ab中" has
            // width exactly 4 and comes back whole. Cut(3) on "ab中文" stops before 中, because 2 + 2
            // would exceed 3.
            Assert.Equal("中文...", "中文abc".Cut(4, "..."));
            Assert.Equal("ab中", "ab中".Cut(4, "..."));
            Assert.Equal("ab...", "ab中文".Cut(3, "..."));
        }

        [Fact]
        public void ReflectionGetAndSet()
        {
            // Property and field accessors reach the same data: the GUID property set here is read
            // back from _GUID, and the _FileName field is read back through FileName.
            var model = new BriroMexModel.Queue();
            model.SetPropertyValue("GUID", "g1");
            model.SetFieldValue("_FileName", "f1");
            Assert.Equal("g1", model.GetFieldValue("_GUID"));
            Assert.Equal("f1", model.GetPropertyValue("FileName"));
        }

        [Fact]
        public void UrlParamAddedOrReplaced()
        {
            // AddParam joins with & when a query already exists and with ? when none does.
            // UpdateParam replaces a value in place and keeps the other parameters in their order.
            Assert.Equal("http://h/p.aspx?a=1&b=2", UrlHelper.AddParam(new Uri("http://h/p.aspx?a=1"), "b", "2"));
            Assert.Equal("http://h/p.aspx?b=2", UrlHelper.AddParam(new Uri("http://h/p.aspx"), "b", "2"));
            Assert.Equal("http://h/p.aspx?a=1&b=5&c=3", UrlHelper.UpdateParam("http://h/p.aspx?a=1&b=2&c=3", "b", "5"));
        }

        [Fact]
        public void VersionReadsFilesAndNotes()
        {
            string folder = TestFolder.Create();
            // The version file holds the version, one file name per line, a --UpdatedContent--
            // marker, then the notes. The notes keep their line breaks, so message starts and ends
            // with a newline.
            File.WriteAllText(folder + "ClientVersion.txt", "1.0.2.4\r\na.dll\r\nb.txt\r\n--UpdatedContent--\r\nfixed\r\n");
            var newer = new CommonLibrary.Project.Version(TestFolder.Url(folder) + "ClientVersion.txt", "1.0.2.3");
            Assert.Equal("1.0.2.4", newer.version);
            Assert.Equal(new[] { "a.dll", "b.txt" }, newer.filenames);
            Assert.Equal(Environment.NewLine + "fixed" + Environment.NewLine, newer.message);

            // When the local version already equals the served one, no files are listed.
            var same = new CommonLibrary.Project.Version(TestFolder.Url(folder) + "ClientVersion.txt", "1.0.2.4");
            Assert.Empty(same.filenames);
        }
    }
}
