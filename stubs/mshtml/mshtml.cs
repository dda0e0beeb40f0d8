// Stand-in for the Microsoft.mshtml interop assembly (Internet Explorer's DOM), which no package
// serves: only the members that CommonLibrary.Drawing.HtmlImage calls.
namespace mshtml
{
    public interface IHTMLStyleElement
    {
        string type { get; set; }
        IHTMLStyleSheet styleSheet { get; }
    }

    public interface IHTMLStyleSheet
    {
        string cssText { get; set; }
    }
}
