/*
 * Renders a numbered pager as raw HTML and turns clicks on it into a PageChange event carrying the
 * new page and size. The current page, record count and page size live in ViewState, while the
 * display options are plain fields. In postback mode the links post back a page number or
 * "select", and RaisePostBackEvent updates the state and raises the event. In GET mode (IsGet) the
 * links rewrite the query string instead, and OnPreRender reads UniqueID_page and
 * UniqueID_Pager_size from it and raises the event before rendering.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI;
using System.Web;
using CommonLibrary.Web;

namespace CommonLibrary
{
    /// <summary>
    /// Subscribers handle PageChange and rebind their own data using NewCurPage and NewPagerSize.
    /// The control only keeps the numbers and never touches the data itself.
    /// </summary>
    [DefaultProperty("RecordCount"),
    ToolboxData("<{0}:Pager runat=server></{0}:Pager>")]
    public class Pager :
            System.Web.UI.WebControls.WebControl, IPostBackEventHandler, INamingContainer
    {
        #region 属性

        /// <summary>
        /// One-based page number, 1 when unset. It can only be set from inside this assembly, for
        /// example by postback or GET handling.
        /// </summary>
        public Int32 CurPage
        {
            get { return (null == (this.ViewState["CurPage"])) ? 1 : (Int32)(this.ViewState["CurPage"]); }
            internal set { this.ViewState["CurPage"] = value; }
        }
        public Int32 PageCount
        {
            get
            {
                // Ceiling division: 45 records at 10 per page gives 5 pages, 40 gives 4, and 0
                // records gives 0. PageSize must be non-zero; sizes from a request are only taken
                // when positive.
                int pagecount = 0;
                if (RecordCount % PageSize == 0)
                {
                    pagecount = RecordCount / PageSize;
                }
                else
                {
                    pagecount = (RecordCount / PageSize) + 1;
                }
                return pagecount;
            }
           
        }
        /// <summary>
        /// 总记录数
        /// </summary>
        [Bindable(true),
      Category("分页"), Description("总记录数"), DefaultValue(""), Localizable(true)]
        public Int32 RecordCount
        {
            // Defaults to 0 when unset, and a count of 0 makes RenderContents write nothing at
            // all.
            get { return (null == (this.ViewState["RecordCount"])) ? 0 : (Int32)(this.ViewState["RecordCount"]); }
            set { this.ViewState["RecordCount"] = value; }
        }
        /// <summary>
        /// 分页大小(每页显示的记录数)
        /// </summary>
        [Bindable(true),
        Category("分页"), Description("分页大小(每页显示的记录数)"), Localizable(true)]
        public Int32 PageSize
        {
            // Defaults to 1 when unset, which keeps the divisor in PageCount non-zero before any
            // size is assigned.
            get { return (null == (this.ViewState["PageSize"])) ? 1 : (Int32)(this.ViewState["PageSize"]); }
            set { this.ViewState["PageSize"] = value; }
        }
        /// <summary>
        /// 最多显示几个页码，为了好看最好是单数
        /// </summary>
        [DefaultValue("9"),
        Category("分页"), Description("最多显示几个页码，为了好看最好是单数")]
        public Int32 MostNumber
        {
            // Size of the window of page numbers. Windowing only happens when PageCount is larger
            // than this value.
            get { return _mostNumber; }
            set { _mostNumber = value; }
        }
        /// <summary>
        /// 是否采取get方式分页
        /// </summary>
        [DefaultValue("false"),
        Category("分页方式"), Description("是否采取get方式分页")]
        public Boolean IsGet
        {
            get { return _isGet; }
            set { _isGet = value; }
        }
        /// <summary>
        /// 是否显示分页数码
        /// </summary>
        [DefaultValue("true"),
        Category("分页外观"), Description("是否显示 分页数码")]
        public Boolean DisplayNumber
        {
            get { return _displayNumber; }
            set { _displayNumber = value; }
        }
        /// <summary>
        /// 设置可改变分页大小的选项
        /// </summary>
        [DefaultValue("10,20,50,100,200"),
        Category("分页外观"), Description("设置可改变分页大小的菜单选项，逗号间隔如：10,20,50,100,200")]
        public String Option
        {
            // Comma-separated list of sizes. Each item is compared with PageSize through ToInt and
            // is written into the markup exactly as given.
            get { return _option; }
            set { _option = value; }
        }
        /// <summary>
        /// 是否显示可改变分页大小的菜单
        /// </summary>
        [DefaultValue("false"),
        Category("分页外观"), Description("是否显示 可改变分页大小的菜单")]
        public Boolean DisplayOption
        {
            get { return _displayOption; }
            set { _displayOption = value; }
        }
        /// <summary>
        /// 可改变分页大小的菜单格式
        /// </summary>
        [DefaultValue("每頁顯示{0}條"),
        Category("分页外观"), Description("显示 可改变分页大小的菜单格式")]
        public String DisplayOptionFormat
        {
            get { return _displayOptionFormat; }
            set { _displayOptionFormat = value; }
        }
        /// <summary>
        /// 是否显示总数目
        /// </summary>
        [DefaultValue("false"),
        Category("分页外观"), Description("是否显示 总数目")]
        public Boolean DisplayRecordCount
        {
            get { return _displayRecordCount; }
            set { _displayRecordCount = value; }
        }
        /// <summary>
        /// 显示总数目格式
        /// </summary>
        [DefaultValue("共{0}條記錄 "),
        Category("分页外观"), Description("显示 总数目格式")]
        public String DisplayRecordFormat
        {
            get { return _displayRecordFormat; }
            set { _displayRecordFormat = value; }
        }
        /// <summary>
        /// 是否显示总页数
        /// </summary>
        [DefaultValue("false"),
        Category("分页外观"), Description("是否显示 总页数")]
        public Boolean DisplayPagerCount
        {
            get { return _displayPagerCount; }
            set { _displayPagerCount = value; }
        }
        /// <summary>
        /// 显示总页数格式
        /// </summary>
        [DefaultValue("共{0}頁 "),
        Category("分页外观"), Description("显示 总页数格式")]
        public String DisplayPagerFormat
        {
            get { return _displayPagerFormat; }
            set { _displayPagerFormat = value; }
        }
        /// <summary>
        /// 显示第一页html
        /// </summary>
        [DefaultValue("&laquo;"),
        Category("分页外观"), Description("显示第一页按钮的html，填写空为不显示。")]
        public String FirstHtml
        {
            get { return _firstHtml; }
            set { _firstHtml = value; }
        }
        /// <summary>
        /// 显示最后页html
        /// </summary>
        [DefaultValue("&raquo;"),
        Category("分页外观"), Description("显示最后一页按钮的html，填写空为不显示。")]
        public String LastHtml
        {
            get { return _lastHtml; }
            set { _lastHtml = value; }
        }
        /// <summary>
        /// 显示上一页html
        /// </summary>
        [DefaultValue("&lsaquo;"),
        Category("分页外观"), Description("显示上一页按钮的html，填写空为不显示。")]
        public String PrevHtml
        {
            get { return _prevHtml; }
            set { _prevHtml = value; }
        }
        /// <summary>
        /// 显示下一页html
        /// </summary>
        [DefaultValue("&rsaquo;"),
        Category("分页外观"), Description("显示下一页按钮的html，填写空为不显示。")]
        public String NextHtml
        {
            get { return _nextHtml; }
            set { _nextHtml = value; }

        }
        #endregion 属性

        #region 事件

        [Category("分页"), Description("当页索引更改时激发")]
        public event EventHandler<PageArgs> PageChange;
        /// <summary>
        /// Raised from RaisePostBackEvent in postback mode and from OnPreRender in GET mode. When
        /// no handler is attached, nothing happens.
        /// </summary>
        private void OnPageChange(object sender, PageArgs e)
        {
            if (null != PageChange)
            {
                PageChange(sender, e);
            }
        }
        /// <summary>
        /// "select" means the size menu changed, and the new size is read from the form field
        /// UniqueID_Pager_size (a size of 0 or less is ignored); any other argument is a page
        /// number. int.Parse throws on non-numeric input. A size change keeps CurPage as it is.
        /// </summary>
        public void RaisePostBackEvent(string args)
        {
            // An empty argument leaves the state alone and raises no event.
            if (args.IsNotNullOrEmpty())
            {
                this.EnsureChildControls();
                if (args == "select")
                {
                    if (HttpContext.Current.Request.Form[this.UniqueID + "_Pager_size"].IsNotNullOrEmpty() && int.Parse(HttpContext.Current.Request.Form[this.UniqueID + "_Pager_size"].ToString()) > 0)
                    {
                        this.PageSize = int.Parse(HttpContext.Current.Request.Form[this.UniqueID + "_Pager_size"].ToString());
                    }
                }
                else
                {
                    CurPage = int.Parse(args);
                }
                // The event reports the state after the change, so a size change reports the
                // unchanged page together with the new size.
                PageArgs e = new PageArgs();
                e.NewCurPage = CurPage;
                e.NewPagerSize = PageSize;
                OnPageChange(this, e);

            }
        }

        #endregion 事件


        #region 方法

        /// <summary>
        /// Builds the attribute-encoded value used as a link href or as the select's onchange. A
        /// numeric argument means a page number and "select" means the size menu. In GET mode any
        /// other argument gives an empty string, while postback mode passes every argument through.
        /// </summary>
        private String GetPostScript(object s)
        {
            if (IsGet)
            {
                if (s.ToStr().IsNum())
                {
                    return HttpUtility.HtmlAttributeEncode(GetGetUrl(UniqueID + "_page", s.ToStr()));
                }
                else if (s.ToStr() == "select")
                {
                    // The placeholder contains only letters, so UrlEncode leaves it as is and the
                    // split finds it again. For example, a URL ending in
                    // "x_Pager_size=PagerSizeValueToken" splits into that prefix and an empty
                    // tail, which becomes
                    // location.href='...x_Pager_size='+this[this.selectedIndex].value+''.
                    const string sizeToken = "PagerSizeValueToken";
                    string url = GetGetUrl(UniqueID + "_Pager_size", sizeToken);
                    string[] parts = url.Split(new[] { sizeToken }, StringSplitOptions.None);
                    for (int i = 0; i < parts.Length; i++)
                    {
                        // Each literal piece sits inside single quotes in the script, so it is
                        // JavaScript-string encoded; the whole script is then HTML-attribute
                        // encoded for onchange.
                        parts[i] = HttpUtility.JavaScriptStringEncode(parts[i]);
                    }
                    string str = "location.href='" + string.Join("'+this[this.selectedIndex].value+'", parts) + "'";
                    return HttpUtility.HtmlAttributeEncode(str);
                }
                else
                    return string.Empty;
            }
            else
            {
                // GetPostBackClientHyperlink gives a javascript: URL that posts the argument back
                // to this control, where it arrives in RaisePostBackEvent.
                return HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this, s.ToStr()) ?? "");
            }
        }
        /// <summary>
        /// Returns the current URL with the parameter added, or replaced when the query string
        /// already holds a non-empty value for it. The value is URL-encoded first.
        /// </summary>
        private string GetGetUrl(string name, string value)
        {
            var req = HttpContext.Current.Request;
            value = HttpUtility.UrlEncode(value);
            if (string.IsNullOrEmpty(req.QueryString[name]))
            {
                return UrlHelper.AddParam(req.Url, name, value);
            }
            else
            {
                return UrlHelper.UpdateParam(req.Url.ToStr(), name, value);
            }
        }

        #endregion 方法

        #region 重写

        /// <summary>
        /// These options are plain fields, not ViewState, so a value set from code is lost on the
        /// next request unless it is set again. Attributes in markup are applied on every request.
        /// </summary>
        private int _mostNumber = 9;
        private bool _isGet = false;
        private bool _displayNumber = true;
        private string _option = "10,20,50,100,200";
        private bool _displayOption = false;
        private string _displayOptionFormat = "每頁顯示{0}條";
        private bool _displayRecordCount = false;
        private string _displayRecordFormat = "共{0}條記錄 ";
        private bool _displayPagerCount = false;
        private string _displayPagerFormat = "共{0}頁 ";
        private string _firstHtml = "&laquo;";
        private string _lastHtml = "&raquo;";
        private string _prevHtml = "&lsaquo;";
        private string _nextHtml = "&rsaquo;";

        /// <summary>
        /// In GET mode, page and size come from the query string on every request (a size of 0 is
        /// ignored). The event fires once, with the current page and size for a value not given.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            if (IsGet)
            {
                var req = HttpContext.Current.Request;
                var page_str_get = req.QueryString[UniqueID + "_page"];
                var page_size_get = req.QueryString[UniqueID + "_Pager_size"];
                bool isPage = !string.IsNullOrEmpty(page_str_get) && page_str_get.IsNum();
                // A size must pass IsNum and be positive, whereas a page only has to pass IsNum.
                bool isSize = !string.IsNullOrEmpty(page_size_get) && page_size_get.IsNum() && page_size_get.ToInt() > 0;
                if (isPage || isSize)
                {
                    PageArgs e2 = new PageArgs();
                    e2.NewCurPage = CurPage;
                    e2.NewPagerSize = PageSize;
                    if (isPage)
                    {
                        // The chained assignment updates both the stored page and the value
                        // reported to handlers.
                        e2.NewCurPage = CurPage = string.IsNullOrEmpty(page_str_get) ? 1 : page_str_get.ToInt();
                    }
                    if (isSize)
                    {
                        e2.NewPagerSize = PageSize = page_size_get.ToInt();
                    }
                    OnPageChange(this, e2);
                }
                else
                {
                    // When neither parameter is present and valid, the page goes back to 1 on
                    // every GET request, whatever ViewState held.
                    CurPage = 1;
                }
            }
            base.OnPreRender(e);
        }
        protected override void RenderContents(HtmlTextWriter writer)
        {
            try
            {
                // Renders nothing when the current request's URL is missing or cannot be read.
                if (System.Web.HttpContext.Current.Request.Url == null)
                {
                    return;
                }
            }
            catch
            {
                return;
            }

            // With no records, not even the surrounding div is written.
            if (RecordCount == 0)
                return;

            int pageIndex = CurPage;
            int pageCount = PageCount;
            // A page beyond the last is shown as the first page for display only; CurPage itself
            // keeps its value.
            if (pageIndex > pageCount)
            {
                pageIndex = 1;
            }
            // From here on pageIndex is zero-based.
            pageIndex--;
            int displayNumberCount = MostNumber;//最多显示几个页码
            int displayNumberCountBefore = displayNumberCount / 2;//前后
            // before is how many numbers appear ahead of the current one and
            // displayNumberCountBefore how many follow it. MostNumber 9 gives 4 and 4, and
            // MostNumber 10 gives 4 ahead and 5 after.
            int before = (displayNumberCount % 2) == 0 ? displayNumberCountBefore - 1 : displayNumberCountBefore;

            string hpager = string.Empty;
            // The left float lets the size menu written later float to the right on the same line.
            if (DisplayOption)
            {
                hpager += "<div style=\"float:left;\">";
            }
            else
            {
                hpager += "<div>";
            }

            if (DisplayRecordCount)
            {
                hpager += string.Format(DisplayRecordFormat, RecordCount);
            }
            if (DisplayPagerCount)
            {
                hpager += string.Format(DisplayPagerFormat, pageCount);
            }
            // An empty FirstHtml, PrevHtml, NextHtml or LastHtml hides that link. The HTML itself
            // is written without encoding.
            if (FirstHtml.IsNotNullOrEmpty())
            {
                hpager += "<span><a href=\"" + GetPostScript("1") + "\">" + FirstHtml + "</a></span>";
            }
            if (PrevHtml.IsNotNullOrEmpty())
            {
                hpager += "<span><a href=\"";
                // On the first page, Previous gets an inert javascript: href instead of a link.
                if (pageIndex != 0)
                {
                    hpager += GetPostScript(CurPage - 1);
                }
                else
                {
                    hpager += "javascript:";
                }
                hpager += "\">" + PrevHtml + "</a></span>";
            }
            bool isFirst = false;
            int preIndex = -1;
            if (DisplayNumber)
            {
                for (int i = 0; i < pageCount; i++)
                {
                    //要显示的页码数量小于总页数
                    if (pageCount > displayNumberCount)
                    {
                        //当前页面小于中间页面 并且 总页数-当前页码 大于显示页码-1  >显示
                        if (i < (pageIndex - before) && (pageCount - 1 - i) > ((displayNumberCount - 1)))
                        {
                            preIndex = i;
                            continue;
                        }
                        //i小于总页数 并且 i大于当前页面+中间页码 并且 i > 显示页码-1 
                        else if (i > (pageIndex + displayNumberCountBefore) && i > displayNumberCount - 1)
                        {
                            if (!isFirst)
                            {
                                // Here i is at least MostNumber, so the link targets page i + 1,
                                // the first hidden page. The isFirst flag makes sure this trailing
                                // link is written only once.
                                hpager += "<span class='pagerNum'><a href=\"" + GetPostScript(i + 2 >= displayNumberCount ? i + 1 : i + 2) + "\">...</a></span>";
                                isFirst = true;
                            }
                            continue;
                        }
                    }

                    // The leading "..." is written once, just before the first shown number. It
                    // links to page number preIndex, the zero-based index of the last skipped
                    // page, which is page 4 in the example above. A preIndex of 0 would mean page
                    // 0, so it is raised to 1.
                    if (preIndex != -1)
                    {
                        if (preIndex == 0) preIndex = 1;//当前页显示后几页时，前那几页就不显示,所以是1
                        hpager += "<span class='pagerNum'><a href=\"" + GetPostScript(preIndex) + "\">...</a></span>";
                        preIndex = -1;//清空
                    }


                    // The current page is a plain span with no link.
                    if (i == pageIndex)
                    {
                        hpager += "<span class='pagerCur'>" + (i + 1) + "</span>";
                    }
                    else
                    {
                        hpager += "<span class='pagerNum'><a href=\"" + GetPostScript(i + 1) + "\">" + (i + 1) + "</a></span>";
                    }
                }
            }
            if (NextHtml.IsNotNullOrEmpty())
            {
                hpager += "<span><a href=\"";
                // On the last page, Next links to that same last page rather than being disabled.
                if (!((pageIndex + 1) == pageCount))
                {
                    hpager += GetPostScript(CurPage + 1);
                }
                else
                {
                    hpager += GetPostScript(pageCount);
                }
                hpager += "\">" + NextHtml + "</a></span>";
            }
            if (LastHtml.IsNotNullOrEmpty())
            {
                hpager += "<span><a href=\"" + GetPostScript(pageCount) + "\">" + LastHtml + "</a></span>";
            }
            hpager += "</div>";
            if (DisplayOption)
            {
                String pageOption = "";
                bool isOption = false;
                // Each option is marked selected when its ToInt value equals PageSize.
                String[] options = Option.Split(',');
                for (int i = 0; i < options.Length; i++)
                {
                    if (options[i].ToInt() == PageSize)
                    {
                        isOption = true;
                        pageOption += "<option selected=\"selected\" value=\"" + options[i] + "\">" + options[i] + "</option>";
                    }
                    else
                    {
                        pageOption += "<option value=\"" + options[i] + "\">" + options[i] + "</option>";
                    }
                }
                // When PageSize is not in the list, for example 30 with "10,20,50", it is added as
                // an extra selected option so the menu shows the real size.
                if (!isOption)
                {
                    pageOption += "<option selected=\"selected\" value=\"" + PageSize + "\">" + PageSize + "</option>";
                }
                // DisplayOptionFormat receives the whole select markup as {0}. The select's name
                // matches the form field RaisePostBackEvent reads and the query key OnPreRender
                // reads.
                hpager += "<div style=\"float:right;\">" + string.Format(DisplayOptionFormat, "<select id=\"" + UniqueID + "_Pager_size\" name=\"" + UniqueID + "_Pager_size\" onchange=\"" + GetPostScript("select") + "\">" + pageOption + "</select>") + "</div>";
            }
            // The clearing div ends the left and right floats, so content after the pager starts
            // below it.
            hpager += "<div style='clear:both;'></div>";
            writer.Write(hpager);
        }
        #endregion
    }
}
