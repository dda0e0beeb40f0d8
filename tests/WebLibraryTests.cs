using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using CommonLibrary.Web.Ajax;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The example site (examples/web) in Mono's ASP.NET runtime, hosted in this process as a
    /// web server hosts it; requests go through its web.config and WebFilter module.
    /// </summary>
    public sealed class Site
    {
        public readonly string Folder = TestFolder.Create();
        readonly Host host;

        public Site()
        {
            string source = Path.Combine(Client.Repo, "examples", "web");
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories).Where(f => !f.Contains("/bin/")))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Folder + file.Substring(source.Length + 1)));
                File.Copy(file, Folder + file.Substring(source.Length + 1));
            }
            Directory.CreateDirectory(Folder + "bin");
            foreach (string assembly in new[] { "CommonLibrary.dll", "Microsoft.mshtml.dll", "Tests.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assembly), Folder + "bin/" + assembly);
            host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", Folder);
        }

        public string Get(string page, string query = "")
        {
            return host.Get(page, query);
        }
    }

    public class Host : MarshalByRefObject
    {
        public string Get(string page, string query)
        {
            StringWriter output = new StringWriter();
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, query, output));
            return output.ToString();
        }
    }

    public class WebLibraryTests : IClassFixture<Site>
    {
        readonly Site site;

        public WebLibraryTests(Site site)
        {
            this.site = site;
        }

        [Theory]
        [InlineData("id=1'", true)]
        [InlineData("name=exec%20x", true)]
        [InlineData("name=DROP%20table", true)]
        [InlineData("id=12&name=plain", false)]
        [InlineData("comment=it's;fine", false)]
        [InlineData("__EVENTARGUMENT=a;b", false)]
        public void InjectionStringsInTheQueryAreRefused(string query, bool refused)
        {
            Assert.Equal(refused, site.Get("Default.aspx", query).Contains("包含非法字符"));
        }

        string GetPagerPages(string query)
        {
            string html = site.Get("Default.aspx", query);
            html = html.Substring(html.IndexOf("id=\"GetPager\""));
            html = html.Substring(0, html.IndexOf("GetPageText"));
            return string.Join(" ", Regex.Matches(html, @"pagerCur'>(\d+)|'pagerNum'><a href=""[^""]*GetPager_page=(\d+)[^""]*"">(\d+|\.\.\.)<").Cast<Match>()
                .Select(m => m.Groups[1].Success ? "[" + m.Groups[1].Value + "]" : m.Groups[3].Value == "..." ? "..." + m.Groups[2].Value : m.Groups[3].Value));
        }

        [Fact]
        public void PagerShowsAWindowAroundTheCurrentPage()
        {
            Assert.Equal("[1] 2 3 4 5 6 7 8 9 ...10", GetPagerPages(""));
            Assert.Equal("...4 6 7 8 9 [10] 11 12 13 14 ...15", GetPagerPages("GetPager_page=10"));
            Assert.Equal("...10 12 13 14 15 16 17 18 19 [20]", GetPagerPages("GetPager_page=20"));
            Assert.Equal("...1 2 3 4 5 6 7 8 9 [10]", GetPagerPages("GetPager_page=10&GetPager_Pager_size=20"));
        }

        [Fact]
        public void ErrorsAreLoggedUnderTheConfiguredFolder()
        {
            site.Get("Fail.aspx");
            string log = Directory.GetFiles(site.Folder + "ErrorLog", "*.log", SearchOption.AllDirectories).Single();
            Assert.Equal(site.Folder + "ErrorLog/" + DateTime.Now.Year + "/" + DateTime.Now.Month + "/" + DateTime.Now.Day + ".log", log);
            Assert.Contains("example failure", File.ReadAllText(log));
        }

        [Fact]
        public void AjaxValuesAreEscapedAndUnescaped()
        {
            Assert.Equal("%u4E2D%u0061%u0022", AjaxFactory.escape("中a\""));
            Assert.Equal("中 a", AjaxFactory.unescape("%E4%B8%AD+a"));
            Assert.Equal("中", AjaxFactory.unescape("%u4E2D"));
        }
    }
}
