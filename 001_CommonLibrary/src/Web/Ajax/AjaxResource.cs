using System.Web.UI;

// AjaxFactory.RegisterClientScriptResource 注册的脚本
[assembly: WebResource("CommonLibrary.Web.Ajax.Ajax.js", "text/javascript")]
