/*
 * Runs the example web site inside Mono's ASP.NET runtime in this process and checks its rendered
 * pages. Site copies examples/web, without bin, into a temporary folder, adds the needed
 * assemblies to bin, and creates a Host in a new application domain through ApplicationHost. Host
 * turns each call into a Request handled by HttpRuntime and carries the session cookie from one
 * request to the next. WebLibraryTests shares one Site through IClassFixture, so all its tests use
 * one application and one session. The tests read the HTML with regular expressions to check query
 * filtering, the pager window, postbacks, the client address, callback registration, error logging
 * and Ajax escaping.
 */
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
        /// <summary>
        /// Ends with a separator, so paths below are built by plain concatenation.
        /// </summary>
        public readonly string Folder = TestFolder.Create();
        readonly Host host;

        public Site()
        {
            string source = Path.Combine(Client.Repo, "examples", "web");
            // The "/bin/" test assumes forward-slash paths.
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories).Where(f => !f.Contains("/bin/")))
            {
                // Strips the source folder and its separator to get the relative path.
                Directory.CreateDirectory(Path.GetDirectoryName(Folder + file.Substring(source.Length + 1)));
                File.Copy(file, Folder + file.Substring(source.Length + 1));
            }
            Directory.CreateDirectory(Folder + "bin");
            foreach (string assembly in new[] { "CommonLibrary.dll", "Microsoft.mshtml.dll", "Tests.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assembly), Folder + "bin/" + assembly);
            // CreateApplicationHost loads Host from the new domain's bin, which is why Tests.dll
            // was copied there; calls then go through a proxy, as Host is a MarshalByRefObject.
            host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", Folder);
        }

        public string Get(string page, string query = "", string form = null, string forwardedFor = null)
        {
            return host.Get(page, query, form, forwardedFor);
        }

        /// <summary>
        /// Posts the page's form back as its control named target raises it (__doPostBack).
        /// </summary>
        public string PostBack(string page, string html, string target, string argument, string fields = "")
        {
            // Carries __VIEWSTATE and __EVENTVALIDATION from the previous response, URL-encoded,
            // so the postback passes validation; the pattern needs name before value in the tag.
            string state = string.Join("", Regex.Matches(html, @"name=""(__VIEWSTATE|__EVENTVALIDATION)""[^>]*value=""([^""]*)""").Cast<Match>()
                .Select(m => "&" + m.Groups[1].Value + "=" + HttpUtility.UrlEncode(m.Groups[2].Value)));
            // Target and argument are not encoded, and fields must start with "&".
            return Get(page, "", "__EVENTTARGET=" + target + "&__EVENTARGUMENT=" + argument + fields + state);
        }
    }

    public class Host : MarshalByRefObject
    {
        /// <summary>
        /// One cookie per Host, so every request from one Site shares a session.
        /// </summary>
        string cookie;

        public string Get(string page, string query, string form, string forwardedFor)
        {
            StringWriter output = new StringWriter();
            Request request = new Request(page, query, output, form, forwardedFor, cookie);
            HttpRuntime.ProcessRequest(request);
            // Request replaced its cookie if the response set one.
            cookie = request.Cookie;
            return output.ToString();
        }
    }

    /// <summary>
    /// A browser's request: a form posted, a forwarded-for header, the session cookie kept.
    /// </summary>
    class Request : SimpleWorkerRequest
    {
        readonly byte[] form;
        readonly string forwardedFor;
        public string Cookie;

        public Request(string page, string query, TextWriter output, string form, string forwardedFor, string cookie) : base(page, query, output)
        {
            // ASCII only, so the form must already be URL-encoded.
            this.form = form == null ? null : System.Text.Encoding.ASCII.GetBytes(form);
            this.forwardedFor = forwardedFor;
            Cookie = cookie;
        }

        /// <summary>
        /// Any form, even an empty one, makes a POST; null makes a GET.
        /// </summary>
        public override string GetHttpVerbName() { return form == null ? "GET" : "POST"; }
        public override byte[] GetPreloadedEntityBody() { return form; }
        /// <summary>
        /// The whole body is preloaded, so the runtime never reads more.
        /// </summary>
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }

        public override string GetKnownRequestHeader(int index)
        {
            if (index == HeaderContentType && form != null) return "application/x-www-form-urlencoded";
            if (index == HeaderContentLength && form != null) return form.Length.ToString();
            if (index == HeaderCookie) return Cookie;
            return base.GetKnownRequestHeader(index);
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            // The forwarded-for header is the only extra header sent.
            return forwardedFor == null ? null : new[] { new[] { "X-Forwarded-For", forwardedFor } };
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            // Keeps only name=value before the first ';', so "ASP.NET_SessionId=abc; path=/"
            // becomes "ASP.NET_SessionId=abc".
            if (index == HeaderSetCookie) Cookie = value.Split(';')[0];
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            // The same cookie handling for a Set-Cookie that arrives as an unknown header.
            if (name == "Set-Cookie") Cookie = value.Split(';')[0];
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
        [InlineData("plain&id=1'", true)]
        [InlineData("id=12&name=plain", false)]
        [InlineData("comment=it's;fine", false)]
        [InlineData("__EVENTARGUMENT=a;b", false)]
        public void InjectionStringsInTheQueryAreRefused(string query, bool refused)
        {
            // Refusal is detected by the site's fixed error text; per the data, quotes, exec and
            // DROP are refused, while an apostrophe in comment and ';' in __EVENTARGUMENT are not.
            Assert.Equal(refused, site.Get("Default.aspx", query).Contains("包含非法字符"));
        }

        string GetPagerPages(string query)
        {
            string html = site.Get("Default.aspx", query);
            // Cuts from the GetPager element to the GetPageText element so only that pager's links
            // are matched.
            html = html.Substring(html.IndexOf("id=\"GetPager\""));
            html = html.Substring(0, html.IndexOf("GetPageText"));
            // The current page becomes "[n]", a "..." link becomes "..." plus its target page, as
            // in "...10", and other links keep their number.
            return string.Join(" ", Regex.Matches(html, @"pagerCur'>(\d+)|'pagerNum'><a href=""[^""]*GetPager_page=(\d+)[^""]*"">(\d+|\.\.\.)<").Cast<Match>()
                .Select(m => m.Groups[1].Success ? "[" + m.Groups[1].Value + "]" : m.Groups[3].Value == "..." ? "..." + m.Groups[2].Value : m.Groups[3].Value));
        }

        [Fact]
        public void PagerShowsAWindowAroundTheCurrentPage()
        {
            Assert.Equal("[1] 2 3 4 5 6 7 8 9 ...10", GetPagerPages(""));
            // At page 10 of 20, pages 6 to 14 are shown, with ellipsis links to 4 and 15.
            Assert.Equal("...4 6 7 8 9 [10] 11 12 13 14 ...15", GetPagerPages("GetPager_page=10"));
            Assert.Equal("...10 12 13 14 15 16 17 18 19 [20]", GetPagerPages("GetPager_page=20"));
            // With size 20 page 10 is the last, so no trailing ellipsis appears.
            Assert.Equal("...1 2 3 4 5 6 7 8 9 [10]", GetPagerPages("GetPager_page=10&GetPager_Pager_size=20"));
        }

        static string Text(string html, string id)
        {
            return Regex.Match(html, "id=\"" + id + "\"[^>]*>([^<]*)<").Groups[1].Value;
        }

        [Fact]
        public void GetPagerRaisesOnePageChangeAndKeepsSizeZeroOut()
        {
            Assert.Equal("GET: page 3, size 20;", Text(site.Get("Default.aspx", "GetPager_page=3&GetPager_Pager_size=20"), "GetPageText"));
            // A size of 0 falls back to 10.
            Assert.Equal("GET: page 3, size 10;", Text(site.Get("Default.aspx", "GetPager_page=3&GetPager_Pager_size=0"), "GetPageText"));
            string html = site.Get("Default.aspx");
            Assert.Equal("Postback: page 1, size 10", Text(site.PostBack("Default.aspx", html, "PostPager", "select", "&PostPager_Pager_size=0"), "PostPageText"));
        }

        [Fact]
        public void PostedStarScoreStaysOnLaterPostbacks()
        {
            string html = site.Get("Default.aspx");
            Assert.Contains("width:32px", html);
            html = site.PostBack("Default.aspx", html, "Star", "4");
            Assert.Equal("Score 4", Text(html, "StarText"));
            html = site.PostBack("Default.aspx", html, "PostPager", "2");
            Assert.Equal("Postback: page 2, size 10", Text(html, "PostPageText"));
            Assert.Contains("width:64px", html);
            // After a score is posted, the star list stays hidden.
            Assert.Contains("id=\"Star_ulist\" class=\"ulist\" style=\"display:none;\"", html);
        }

        [Fact]
        public void RequestAddressIsTheConnectionsNotTheForwardedHeader()
        {
            // The X-Forwarded-For value is ignored; the address is the one SimpleWorkerRequest
            // reports.
            Assert.Equal("Request from 127.0.0.1 (get)", Text(site.Get("Default.aspx", "", null, "1.2.3.4"), "Info"));
        }

        [Fact]
        public void BasePageCallsOnlyRegisteredFunctions()
        {
            Assert.Contains("BasePageDemo.aspx?GetClientScript=GetClientScript", site.Get("BasePageDemo.aspx"));
            string call = "Action=CallbackServerFunction&FunctionName=";
            // Add is registered, so "1,2" returns the escaped "3" and a newline.
            Assert.StartsWith(AjaxFactory.escape("3") + "\n", site.Get("BasePageDemo.aspx", call + "Add&Parameters=1,2"));
            // GetHashCode is not registered, so the call returns an escaped error.
            Assert.StartsWith(AjaxFactory.escape("Error:"), site.Get("BasePageDemo.aspx", call + "GetHashCode&Parameters="));
        }

        [Fact]
        public void ErrorsAreLoggedUnderTheConfiguredFolder()
        {
            site.Get("Fail.aspx");
            string log = Directory.GetFiles(site.Folder + "ErrorLog", "*.log", SearchOption.AllDirectories).Single();
            // The log is kept as ErrorLog/year/month/day.log with no zero padding, so day 5 gives
            // "5.log".
            Assert.Equal(site.Folder + "ErrorLog/" + DateTime.Now.Year + "/" + DateTime.Now.Month + "/" + DateTime.Now.Day + ".log", log);
            Assert.Contains("example failure", File.ReadAllText(log));
        }

        [Fact]
        public void AjaxValuesAreEscapedAndUnescaped()
        {
            // Every character, even ASCII 'a', becomes %uXXXX.
            Assert.Equal("%u4E2D%u0061%u0022", AjaxFactory.escape("中a\""));
            // Unescape decodes UTF-8 percent sequences and turns '+' into a space.
            Assert.Equal("中 a", AjaxFactory.unescape("%E4%B8%AD+a"));
            Assert.Equal("中", AjaxFactory.unescape("%u4E2D"));
        }
    }
}
