<%@ Page Language="C#" %>
<%@ Register Assembly="CommonLibrary" Namespace="CommonLibrary" TagPrefix="cl" %>
<%@ Import Namespace="CommonLibrary" %>
<%@ Import Namespace="CommonLibrary.Web.Ajax" %>
<%@ Import Namespace="CommonLibrary.Web.Control" %>
<script runat="server">
    /// <summary>Called from the page's script through AjaxFactory.</summary>
    [TheAjaxMethod]
    public string Greet(string name)
    {
        return "Hello " + name;
    }

    protected void Page_Init(object sender, EventArgs e)
    {
        PostPager.PageChange += (s, a) => PostPageText.Text = "Postback: page " + a.NewCurPage + ", size " + a.NewPagerSize;
        GetPager.PageChange += (s, a) => GetPageText.Text += "GET: page " + a.NewCurPage + ", size " + a.NewPagerSize + ";";
        Star.PostScore += (s, a) => StarText.Text = "Score " + a.Score;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxFactory.RegisterAjaxHandle(GetType());
        if (!IsPostBack)
        {
            PostPager.RecordCount = 95;
            PostPager.PageSize = 10;
        }
        GetPager.RecordCount = 200;
        Info.Text = "Request from " + WebServer.IPAddress + (WebServer.IsPost ? " (post)" : " (get)");
    }

    protected void Save_Click(object sender, EventArgs e)
    {
        Colors.Text = "Colors: " + CheckBoxListHelper.GetSelectedValues(ColorList);
        if (FileUploadHelper.ValidateExt(Upload, ".txt"))
            UploadText.Text = "Saved " + FileUploadHelper.Upload(Upload, "uploads", null);
    }
</script>
<html>
<head runat="server"><title>CommonLibrary example</title></head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
  <h3>Pager (postback)</h3>
  <cl:Pager ID="PostPager" runat="server" DisplayRecordCount="true" DisplayPagerCount="true" />
  <asp:Label ID="PostPageText" runat="server" />
  <h3>Pager (GET, size menu)</h3>
  <cl:Pager ID="GetPager" runat="server" IsGet="true" PageSize="10" DisplayOption="true" />
  <asp:Label ID="GetPageText" runat="server" />
  <h3>PostStar</h3>
  <cl:PostStar ID="Star" runat="server" Comment="Rate:" DefaultScore="2" />
  <asp:Label ID="StarText" runat="server" />
  <h3>CheckBoxList and file upload</h3>
  <asp:CheckBoxList ID="ColorList" runat="server">
    <asp:ListItem Value="red" /><asp:ListItem Value="green" /><asp:ListItem Value="blue" />
  </asp:CheckBoxList>
  <asp:FileUpload ID="Upload" runat="server" />
  <asp:Button ID="Save" runat="server" Text="Save" OnClick="Save_Click" />
  <asp:Label ID="Colors" runat="server" /> <asp:Label ID="UploadText" runat="server" />
  <h3>Ajax</h3>
  <span id="greeting"></span>
  <script type="text/javascript">Greet('ajax', function (r) { document.getElementById('greeting').innerHTML = r; });</script>
  <p><asp:Label ID="Info" runat="server" /></p>
</form>
</body>
</html>
