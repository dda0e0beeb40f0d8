<%@ Page Language="C#" Inherits="CommonLibrary.Web.Ajax.BasePage" %>
<script runat="server">
    /// <summary>The object whose methods the page's script calls through BasePage.</summary>
    public class Calculator
    {
        public int Add(string a, string b)
        {
            return int.Parse(a) + int.Parse(b);
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        RegInstance(new Calculator());
        RegFunction("Add", 2);
    }
</script>
<html>
<head runat="server"><title>BasePage example</title></head>
<body>
<form id="form1" runat="server">
  1 + 2 = <span id="sum"></span>
  <script type="text/javascript">Add(1, 2, function (r) { document.getElementById('sum').innerHTML = r; });</script>
</form>
</body>
</html>
