// Stand-in for a browser engine (generated list): every member of Mono's engine interfaces that the
// project's code does not reach throws NotSupportedException. The members it does reach are in
// WebBrowser.cs.
using System;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    partial class WebBrowser : IWebBrowser
    {
        /// <summary>
        /// Each explicit member listed here throws for any call, so any client path that reaches
        /// one of them fails with NotSupportedException, where a working engine would render, run
        /// script, navigate or edit the page.
        /// </summary>
        void IWebBrowser.Render(byte[] data) { throw new NotSupportedException(); }
        void IWebBrowser.Render(string html) { throw new NotSupportedException(); }
        void IWebBrowser.Render(string html, string uri, string contentType) { throw new NotSupportedException(); }
        void IWebBrowser.ExecuteScript(string script) { throw new NotSupportedException(); }
        bool IWebBrowser.Offline { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        /// <summary>
        /// Every event in these lists keeps no handler. Adding or removing one does nothing and
        /// none is ever called, whereas an engine raises such events as the user acts on the page.
        /// </summary>
        event NodeEventHandler IWebBrowser.KeyDown { add { } remove { } }
        event NodeEventHandler IWebBrowser.KeyPress { add { } remove { } }
        event NodeEventHandler IWebBrowser.KeyUp { add { } remove { } }
        event NodeEventHandler IWebBrowser.MouseClick { add { } remove { } }
        event NodeEventHandler IWebBrowser.MouseDoubleClick { add { } remove { } }
        event NodeEventHandler IWebBrowser.MouseDown { add { } remove { } }
        event NodeEventHandler IWebBrowser.MouseEnter { add { } remove { } }
        event NodeEventHandler IWebBrowser.MouseLeave { add { } remove { } }
        event NodeEventHandler IWebBrowser.MouseMove { add { } remove { } }
        event NodeEventHandler IWebBrowser.MouseUp { add { } remove { } }
        event System.EventHandler IWebBrowser.Focus { add { } remove { } }
        event CreateNewWindowEventHandler IWebBrowser.CreateNewWindow { add { } remove { } }
        event AlertEventHandler IWebBrowser.Alert { add { } remove { } }
        event ProgressChangedEventHandler IWebBrowser.ProgressChanged { add { } remove { } }
        event StatusChangedEventHandler IWebBrowser.StatusChanged { add { } remove { } }
        event SecurityChangedEventHandler IWebBrowser.SecurityChanged { add { } remove { } }
        event ContextMenuEventHandler IWebBrowser.ContextMenuShown { add { } remove { } }
        event NavigationRequestedEventHandler IWebBrowser.NavigationRequested { add { } remove { } }
    }

    partial class Navigation : INavigation
    {
        bool INavigation.Back() { throw new NotSupportedException(); }
        bool INavigation.Forward() { throw new NotSupportedException(); }
        void INavigation.Home() { throw new NotSupportedException(); }
        void INavigation.Reload() { throw new NotSupportedException(); }
        void INavigation.Go(int index) { throw new NotSupportedException(); }
        void INavigation.Go(int index, bool relative) { throw new NotSupportedException(); }
        bool INavigation.CanGoBack { get { throw new NotSupportedException(); } }
        bool INavigation.CanGoForward { get { throw new NotSupportedException(); } }
        int INavigation.HistoryCount { get { throw new NotSupportedException(); } }
    }

    abstract partial class Node : INode
    {
        /// <summary>
        /// The tree cannot be changed or walked through INode. The only edits that work here are
        /// the element methods in WebBrowser.cs.
        /// </summary>
        INode INode.InsertBefore(INode newChild, INode refChild) { throw new NotSupportedException(); }
        INode INode.ReplaceChild(INode newChild, INode oldChild) { throw new NotSupportedException(); }
        INode INode.RemoveChild(INode child) { throw new NotSupportedException(); }
        INode INode.AppendChild(INode child) { throw new NotSupportedException(); }
        void INode.FireEvent(string eventName) { throw new NotSupportedException(); }
        int INode.GetHashCode() { return GetHashCode(); }
        bool INode.Equals(object obj) { return Equals(obj); }
        void INode.AttachEventHandler(string eventName, System.EventHandler handler) { throw new NotSupportedException(); }
        void INode.DetachEventHandler(string eventName, System.EventHandler handler) { throw new NotSupportedException(); }
        void INode.AttachEventHandler(string eventName, System.Delegate handler) { throw new NotSupportedException(); }
        void INode.DetachEventHandler(string eventName, System.Delegate handler) { throw new NotSupportedException(); }
        IAttributeCollection INode.Attributes { get { throw new NotSupportedException(); } }
        INodeList INode.ChildNodes { get { throw new NotSupportedException(); } }
        INode INode.FirstChild { get { throw new NotSupportedException(); } }
        INode INode.LastChild { get { throw new NotSupportedException(); } }
        string INode.LocalName { get { throw new NotSupportedException(); } }
        INode INode.Next { get { throw new NotSupportedException(); } }
        IDocument INode.Owner { get { throw new NotSupportedException(); } }
        INode INode.Parent { get { throw new NotSupportedException(); } }
        INode INode.Previous { get { throw new NotSupportedException(); } }
        NodeType INode.Type { get { throw new NotSupportedException(); } }
        string INode.Value { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        System.IntPtr INode.AccessibleObject { get { throw new NotSupportedException(); } }
        /// <summary>
        /// Node events are dropped in the same way. Clicks, keys and focus on page elements never
        /// reach a handler.
        /// </summary>
        event NodeEventHandler INode.Click { add { } remove { } }
        event NodeEventHandler INode.DoubleClick { add { } remove { } }
        event NodeEventHandler INode.KeyDown { add { } remove { } }
        event NodeEventHandler INode.KeyPress { add { } remove { } }
        event NodeEventHandler INode.KeyUp { add { } remove { } }
        event NodeEventHandler INode.MouseDown { add { } remove { } }
        event NodeEventHandler INode.MouseEnter { add { } remove { } }
        event NodeEventHandler INode.MouseLeave { add { } remove { } }
        event NodeEventHandler INode.MouseMove { add { } remove { } }
        event NodeEventHandler INode.MouseOver { add { } remove { } }
        event NodeEventHandler INode.MouseUp { add { } remove { } }
        event NodeEventHandler INode.OnFocus { add { } remove { } }
        event NodeEventHandler INode.OnBlur { add { } remove { } }
    }

    abstract partial class Collection : System.Collections.IList
    {
        int System.Collections.IList.Add(object value) { throw new NotSupportedException(); }
        bool System.Collections.IList.Contains(object value) { throw new NotSupportedException(); }
        void System.Collections.IList.Clear() { throw new NotSupportedException(); }
        int System.Collections.IList.IndexOf(object value) { throw new NotSupportedException(); }
        void System.Collections.IList.Insert(int index, object value) { throw new NotSupportedException(); }
        void System.Collections.IList.Remove(object value) { throw new NotSupportedException(); }
        void System.Collections.IList.RemoveAt(int index) { throw new NotSupportedException(); }
        object System.Collections.IList.this[int index] { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        bool System.Collections.IList.IsReadOnly { get { throw new NotSupportedException(); } }
        bool System.Collections.IList.IsFixedSize { get { throw new NotSupportedException(); } }
        void System.Collections.ICollection.CopyTo(System.Array array, int index) { throw new NotSupportedException(); }
        object System.Collections.ICollection.SyncRoot { get { throw new NotSupportedException(); } }
        bool System.Collections.ICollection.IsSynchronized { get { throw new NotSupportedException(); } }
    }

    partial class Document : IDocument
    {
        /// <summary>
        /// Writing to the document or asking for an element at a point throws. A working engine
        /// would act on the rendered page.
        /// </summary>
        IAttribute IDocument.CreateAttribute(string name) { throw new NotSupportedException(); }
        IElement IDocument.GetElement(int x, int y) { throw new NotSupportedException(); }
        void IDocument.Write(string text) { throw new NotSupportedException(); }
        int IDocument.GetHashCode() { return GetHashCode(); }
        IElement IDocument.Active { get { throw new NotSupportedException(); } }
        string IDocument.ActiveLinkColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        IElementCollection IDocument.Anchors { get { throw new NotSupportedException(); } }
        IElementCollection IDocument.Applets { get { throw new NotSupportedException(); } }
        string IDocument.Background { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        string IDocument.BackColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        string IDocument.Charset { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        string IDocument.Cookie { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        IDocumentType IDocument.DocType { get { throw new NotSupportedException(); } }
        string IDocument.Domain { get { throw new NotSupportedException(); } }
        string IDocument.ForeColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        IElementCollection IDocument.Forms { get { throw new NotSupportedException(); } }
        IElementCollection IDocument.Images { get { throw new NotSupportedException(); } }
        IDOMImplementation IDocument.Implementation { get { throw new NotSupportedException(); } }
        string IDocument.LinkColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        IElementCollection IDocument.Links { get { throw new NotSupportedException(); } }
        IStylesheetList IDocument.Stylesheets { get { throw new NotSupportedException(); } }
        string IDocument.Title { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        string IDocument.VisitedLinkColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        /// <summary>
        /// Handlers for LoadStopped are dropped and never called. Only the browser's own load
        /// events in WebBrowser.cs are raised here.
        /// </summary>
        event System.EventHandler IDocument.LoadStopped { add { } remove { } }
    }

    partial class Element : IElement
    {
        void IElement.Blur() { throw new NotSupportedException(); }
        void IElement.Focus() { throw new NotSupportedException(); }
        bool IElement.HasAttribute(string name) { throw new NotSupportedException(); }
        int IElement.GetHashCode() { return GetHashCode(); }
        void IElement.ScrollIntoView(bool alignWithTop) { throw new NotSupportedException(); }
        IElementCollection IElement.All { get { throw new NotSupportedException(); } }
        int IElement.ClientWidth { get { throw new NotSupportedException(); } }
        int IElement.ClientHeight { get { throw new NotSupportedException(); } }
        int IElement.ScrollHeight { get { throw new NotSupportedException(); } }
        int IElement.ScrollWidth { get { throw new NotSupportedException(); } }
        int IElement.ScrollLeft { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        int IElement.ScrollTop { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        int IElement.OffsetHeight { get { throw new NotSupportedException(); } }
        int IElement.OffsetWidth { get { throw new NotSupportedException(); } }
        int IElement.OffsetLeft { get { throw new NotSupportedException(); } }
        int IElement.OffsetTop { get { throw new NotSupportedException(); } }
        IElement IElement.OffsetParent { get { throw new NotSupportedException(); } }
        string IElement.InnerText { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        string IElement.InnerHTML { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        string IElement.OuterText { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        string IElement.Style { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        int IElement.TabIndex { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        bool IElement.Disabled { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        System.IO.Stream IElement.ContentStream { get { throw new NotSupportedException(); } }
    }

    partial class ElementCollection : IElementCollection
    {
        int IElementCollection.GetHashCode() { return GetHashCode(); }
        int INodeList.GetHashCode() { return GetHashCode(); }
        INode INodeList.this[int index] { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
    }

    partial class Window : IWindow
    {
        void IWindow.AttachEventHandler(string eventName, System.EventHandler handler) { throw new NotSupportedException(); }
        void IWindow.DetachEventHandler(string eventName, System.EventHandler handler) { throw new NotSupportedException(); }
        void IWindow.Focus() { throw new NotSupportedException(); }
        bool IWindow.Equals(object obj) { return Equals(obj); }
        int IWindow.GetHashCode() { return GetHashCode(); }
        void IWindow.Open(string url) { throw new NotSupportedException(); }
        void IWindow.ScrollTo(int x, int y) { throw new NotSupportedException(); }
        string IWindow.Name { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        IWindow IWindow.Parent { get { throw new NotSupportedException(); } }
        string IWindow.StatusText { get { throw new NotSupportedException(); } }
        IWindow IWindow.Top { get { throw new NotSupportedException(); } }
        IHistory IWindow.History { get { throw new NotSupportedException(); } }
        /// <summary>
        /// Window Load, Unload, focus, error and scroll handlers are dropped. None of them fire,
        /// unlike in a working engine, which raises them as pages come and go.
        /// </summary>
        event System.EventHandler IWindow.Load { add { } remove { } }
        event System.EventHandler IWindow.Unload { add { } remove { } }
        event System.EventHandler IWindow.OnFocus { add { } remove { } }
        event System.EventHandler IWindow.OnBlur { add { } remove { } }
        event System.EventHandler IWindow.Error { add { } remove { } }
        event System.EventHandler IWindow.Scroll { add { } remove { } }
    }

    partial class WindowCollection : IWindowCollection
    {
        IWindow IWindowCollection.this[int index] { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
    }
}
