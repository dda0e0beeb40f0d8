// Stand-in for the browser engine (Internet Explorer on Windows), which is a renderer and is not
// rebuilt: Mono's WebBrowser loads this assembly when MONO_BROWSER_ENGINE=webkit. It fetches the
// page, builds a plain element tree from its tags and runs no JavaScript. What the client sends to
// the page (InvokeScript) is written to standard output as "script: ..."; the page's inline
// statements window.external.Name(literal, ...) are made, in order, against the control's
// ObjectForScripting after the page has loaded, as "external: ..." lines. Script elements the
// client adds are written out as "script: ..." lines too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public partial class WebBrowser
    {
        IntPtr handle;
        Navigation navigation;
        Document document;

        public WebBrowser()
        {
            navigation = new Navigation(this);
        }

        /// <summary>
        /// No view is created in the given window and nothing is ever drawn in it. The handle is
        /// kept only to find the WinForms control for BeginInvoke and ObjectForScripting.
        /// </summary>
        bool IWebBrowser.Load(IntPtr handle, int width, int height)
        {
            this.handle = handle;
            return true;
        }
        /// <summary>
        /// Shutdown, focus, activation and resizing are ignored here, where an engine would act on
        /// its view.
        /// </summary>
        void IWebBrowser.Shutdown() { }
        void IWebBrowser.FocusIn(FocusOption focus) { }
        void IWebBrowser.FocusOut() { }
        void IWebBrowser.Activate() { }
        void IWebBrowser.Deactivate() { }
        void IWebBrowser.Resize(int width, int height) { }
        /// <summary>
        /// Reported ready at once, with no setup done.
        /// </summary>
        bool IWebBrowser.Initialized { get { return true; } }
        IWindow IWebBrowser.Window { get { return document == null ? null : document.window; } }
        IDocument IWebBrowser.Document { get { return document; } }
        INavigation IWebBrowser.Navigation { get { return navigation; } }
        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event LoadFinishedEventHandler LoadFinished;

        System.Windows.Forms.WebBrowser Control
        {
            get { return (System.Windows.Forms.WebBrowser)System.Windows.Forms.Control.FromHandle(handle); }
        }

        /// <summary>
        /// Reads the address on a worker, then raises the load events on the control's thread.
        /// </summary>
        internal void Go(string url)
        {
            // A failed download (WebException) raises no error. Its message becomes the page text
            // and is loaded like a page.
            new Thread(() =>
            {
                string text;
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        client.Encoding = Encoding.UTF8;
                        text = client.DownloadString(url);
                    }
                }
                catch (WebException ex)
                {
                    text = ex.Message;
                }
                Control.BeginInvoke(new Action(() => Loaded(url, text)));
            }) { IsBackground = true }.Start();
        }

        internal void Reload()
        {
            if (document != null && LoadFinished != null)
                LoadFinished(this, new LoadFinishedEventArgs(document.url));
        }

        void Loaded(string url, string text)
        {
            // The three load events run back to back on the control's thread only after the whole
            // reply has arrived, not as loading progresses.
            if (LoadStarted != null) LoadStarted(this, new LoadStartedEventArgs(url, ""));
            document = new Document(url, text);
            if (LoadCommited != null) LoadCommited(this, new LoadCommitedEventArgs(url));
            if (LoadFinished != null) LoadFinished(this, new LoadFinishedEventArgs(url));
            // Every window.external call found in the script text is made, even one inside an
            // uncalled function or a comment, since nothing is executed. The calls are queued on
            // the control's thread in page order.
            foreach (Match call in External.Matches(string.Join("\n", document.scripts)))
            {
                Control.BeginInvoke(new Action(() => CallExternal(call.Groups[1].Value, call.Groups[2].Value)));
            }
        }

        static readonly Regex External = new Regex(@"window\.external\.(\w+)\s*\(((?:[^()""']|""[^""]*""|'[^']*')*)\)");
        static readonly Regex Literal = new Regex(@"\s*(?:""([^""]*)""|'([^']*)'|([^,\s]+))\s*(?:,|$)");

        void CallExternal(string name, string argumentText)
        {
            Console.WriteLine("external: " + name + "(" + argumentText + ")");
            object target = Control.ObjectForScripting;
            List<string> arguments = Literal.Matches(argumentText).Cast<Match>().Where(m => m.Length > 0)
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value).ToList();
            MethodInfo method = target == null ? null : target.GetType().GetMethods()
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arguments.Count);
            if (method == null)
            {
                Console.WriteLine("external error: no method " + name + " with " + arguments.Count + " arguments");
                return;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = arguments.Select((a, i) => Convert.ChangeType(a, parameters[i].ParameterType, CultureInfo.InvariantCulture)).ToArray();
            try
            {
                method.Invoke(target, values);
            }
            catch (TargetInvocationException ex)
            {
                Console.WriteLine("external error: " + ex.InnerException.Message);
            }
        }
    }

    partial class Navigation
    {
        WebBrowser browser;

        public Navigation(WebBrowser browser)
        {
            this.browser = browser;
        }

        void INavigation.Go(string url) { browser.Go(url); }
        void INavigation.Go(string url, LoadFlags flags) { browser.Go(url); }
        /// <summary>
        /// A download under way is not stopped and still loads.
        /// </summary>
        void INavigation.Stop() { }

        /// <summary>
        /// Mono's WebBrowser refreshes whenever its form is enabled or disabled (around every
        /// dialog) and drops its document until a load finishes: the page held is loaded again
        /// from what came, without a new navigation.
        /// </summary>
        void INavigation.Reload(ReloadOption option) { browser.Reload(); }
    }

    partial class Document : Node
    {
        internal readonly string url;
        internal readonly string text;
        internal readonly Element root;
        internal readonly Window window;
        internal readonly List<string> scripts = new List<string>();

        static readonly Regex Tag = new Regex(@"<!--.*?-->|<(/?)([a-zA-Z][\w-]*)((?:[^>""']|""[^""]*""|'[^']*')*)>", RegexOptions.Singleline);
        static readonly Regex Attribute = new Regex(@"([^\s=/]+)(?:\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+)))?");
        static readonly string[] VoidTags = { "area", "base", "br", "col", "embed", "hr", "img", "input", "link", "meta", "param", "source", "wbr" };

        public Document(string url, string text)
        {
            this.url = url;
            this.text = text;
            window = new Window(this);
            root = new Element(this, "html");
            Element current = root;
            // Text between tags makes no nodes, unlike a DOM, so only elements and attributes are
            // kept.
            for (Match m = Tag.Match(text); m.Success; m = Tag.Match(text, m.Index + m.Length))
            {
                string name = m.Groups[2].Value.ToLowerInvariant();
                if (name == "")
                    continue;
                if (m.Groups[1].Value == "/")
                {
                    for (Element e = current; e != root; e = e.parent)
                    {
                        if (e.tag == name)
                        {
                            current = e.parent;
                            break;
                        }
                    }
                    continue;
                }
                Element element = name == "html" ? root : new Element(this, name);
                foreach (Match a in Attribute.Matches(m.Groups[3].Value))
                {
                    element.attributes[a.Groups[1].Value] = a.Groups[2].Success ? a.Groups[2].Value : a.Groups[3].Success ? a.Groups[3].Value : a.Groups[4].Value;
                }
                if (element == root)
                    continue;
                current.Append(element);
                if (name == "script" || name == "style")
                {
                    int end = text.IndexOf("</" + name, m.Index + m.Length, StringComparison.OrdinalIgnoreCase);
                    if (end < 0) end = text.Length;
                    if (name == "script") scripts.Add(text.Substring(m.Index + m.Length, end - m.Index - m.Length));
                    m = Tag.Match(text, end);
                    if (!m.Success) break;
                }
                else if (!VoidTags.Contains(name) && !m.Groups[3].Value.EndsWith("/"))
                {
                    current = element;
                }
            }
        }

        IElement IDocument.CreateElement(string tagName) { return new Element(this, tagName.ToLowerInvariant()); }
        IElement IDocument.GetElementById(string id) { return root.Descendants().FirstOrDefault(e => e.Attribute("id") == id); }
        IElementCollection IDocument.GetElementsByTagName(string tagName) { return root.ByTag(tagName); }
        IElement IDocument.Body { get { return root.Descendants().FirstOrDefault(e => e.tag == "body") ?? root; } }
        IElement IDocument.DocumentElement { get { return root; } }
        IWindow IDocument.Window { get { return window; } }
        string IDocument.Url { get { return url; } }

        /// <summary>
        /// Mono's HtmlDocument sends "eval ('Name(\"a\",\"b\")');": the call inside is written out.
        /// </summary>
        string IDocument.InvokeScript(string script)
        {
            // Nothing is evaluated, and the result is always an empty string.
            Match call = Regex.Match(script, @"^eval \('(.*)'\);$", RegexOptions.Singleline);
            Console.WriteLine("script: " + (call.Success ? call.Groups[1].Value : script));
            return "";
        }
    }

    partial class Element : Node, INode
    {
        readonly Document owner;
        internal readonly string tag;
        internal Element parent;
        internal readonly Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly List<Element> children = new List<Element>();

        public Element(Document owner, string tag)
        {
            this.owner = owner;
            this.tag = tag;
        }

        internal string Attribute(string name)
        {
            string value;
            return attributes.TryGetValue(name, out value) ? value : "";
        }

        internal void Append(Element child)
        {
            if (child.parent != null)
                child.parent.children.Remove(child);
            children.Add(child);
            child.parent = this;
        }

        internal IEnumerable<Element> Descendants()
        {
            foreach (Element child in children)
            {
                yield return child;
                foreach (Element e in child.Descendants())
                    yield return e;
            }
        }

        internal ElementCollection ByTag(string tagName)
        {
            return new ElementCollection(Descendants().Where(e => e.tag == tagName.ToLowerInvariant()));
        }

        /// <summary>
        /// A script element added to the page is written out, as the engine would run it.
        /// </summary>
        IElement IElement.AppendChild(IElement child)
        {
            Element element = (Element)child;
            // Only script code held in a text attribute is written out, and it is not run.
            if (element.tag == "script" && element.Attribute("text") != "")
                Console.WriteLine("script: " + element.Attribute("text"));
            Append(element);
            return child;
        }
        string IElement.GetAttribute(string name) { return Attribute(name); }
        void IElement.SetAttribute(string name, string value) { attributes[name] = value; }
        IElementCollection IElement.GetElementsByTagName(string tagName) { return ByTag(tagName); }
        IElementCollection IElement.Children { get { return new ElementCollection(children); } }
        string IElement.TagName { get { return tag.ToUpperInvariant(); } }
        IDocument INode.Owner { get { return owner; } }

        /// <summary>
        /// The document element gives back the text as it came (a JSON reply stays JSON).
        /// </summary>
        string IElement.OuterHTML
        {
            get
            {
                if (this == owner.root)
                    return owner.text;
                StringBuilder sb = new StringBuilder("<" + tag);
                foreach (KeyValuePair<string, string> a in attributes)
                    sb.Append(" " + a.Key + "=\"" + a.Value + "\"");
                sb.Append(">");
                foreach (IElement child in children)
                    sb.Append(child.OuterHTML);
                return sb.Append("</" + tag + ">").ToString();
            }
            // Setting OuterHTML throws, so the page cannot be replaced.
            set { throw new NotSupportedException(); }
        }
    }

    /// <summary>
    /// A list of the page's elements or windows.
    /// </summary>
    abstract partial class Collection
    {
        protected readonly IList items;

        protected Collection(IList items)
        {
            this.items = items;
        }

        int ICollection.Count { get { return items.Count; } }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    partial class ElementCollection : Collection
    {
        public ElementCollection(IEnumerable<Element> elements) : base(elements.ToList()) { }

        IElement IElementCollection.this[int index]
        {
            get { return (IElement)items[index]; }
            set { throw new NotSupportedException(); }
        }
    }

    partial class Window
    {
        readonly Document document;

        public Window(Document document)
        {
            this.document = document;
        }

        IDocument IWindow.Document { get { return document; } }
        IWindowCollection IWindow.Frames { get { return new WindowCollection(); } }
    }

    /// <summary>
    /// A page here has no frames.
    /// </summary>
    partial class WindowCollection : Collection
    {
        public WindowCollection() : base(new IWindow[0]) { }
    }
}
