/*
 * Renders a web page into a list of bitmaps, one for each visible top-level block of the page
 * body. HtmlImage holds the address and scale, and GetBitmap passes them to a WebPageBitmap. GetIt
 * loads the page, then DrawBitmap adds a CSS zoom rule and captures each block. GetIt must run
 * before DrawBitmap, and DrawBitmap disposes the browser, so each WebPageBitmap serves a single
 * capture.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CommonLibrary.Drawing
{
    /// <summary>
    /// GetBitmap reads only WebSite and HtmlScale; the screen and image size properties play no
    /// part in the capture.
    /// </summary>
    public class HtmlImage
    {
        private int S_Height;
        private int S_Width;

        private int F_Height;
        private int F_Width;

        private String MyURL;

        private int S_Scale;

        public int ScreenHeight
        {
            get
            {
                return S_Height;
            }
            set
            {
                S_Height = value;
            }
        }
        public int ScreenWidth
        {
            get
            {
                return S_Width;
            }
            set
            {
                S_Width = value;
            }
        }

        public int ImageHeight
        {
            get
            {
                return F_Height;
            }
            set
            {
                F_Height = value;
            }
        }
        public int ImageWidth
        {
            get
            {
                return F_Width;
            }
            set
            {
                F_Width = value;
            }
        }

        public String WebSite
        {
            get
            {
                return MyURL;
            }
            set
            {
                MyURL = value;
            }
        }

        public int HtmlScale
        {
            get
            {
                return S_Scale;
            }
            set
            {
                S_Scale = value;
            }
        }

        public HtmlImage(String WebSite, int Scale)
        {
            this.WebSite = WebSite;
            this.HtmlScale = Scale;
            this.ScreenWidth = ScreenWidth;
            this.ScreenHeight = ScreenHeight;
            this.ImageHeight = ImageHeight;
            this.ImageWidth = ImageWidth;
        }
        /// <summary>
        /// Builds a fresh WebPageBitmap on each call, so every call loads the page again. The
        /// caller owns the returned bitmaps and must dispose them.
        /// </summary>
        public List<Bitmap> GetBitmap()
        {
            WebPageBitmap WPB = new WebPageBitmap(WebSite, HtmlScale);
            WPB.GetIt();
            List<Bitmap> list = new List<Bitmap>();
            list = WPB.DrawBitmap();
            return list;
        }

        public class WebPageBitmap
        {
            WebBrowser MyBrowser;
            String URL;
            int Scale;
            public WebPageBitmap(String url, int scale)
            {
                URL = url;
                Scale = scale;
                MyBrowser = new WebBrowser();
                // Scroll bars are turned off so they are not drawn into the captured images.
                MyBrowser.ScrollBarsEnabled = false;
            }
            /// <summary>
            /// Navigate returns before the page loads. The loop pumps the message queue with
            /// DoEvents so the browser can progress, and it blocks until ReadyState reaches
            /// Complete.
            /// </summary>
            public void GetIt()
            {
                MyBrowser.Navigate(URL);
                while (MyBrowser.ReadyState != WebBrowserReadyState.Complete)
                {
                    Application.DoEvents();
                }
            }
            /// <summary>
            /// Appends a style element to the first head element with the body zoom set to Scale;
            /// Scale 2 yields "body{zoom:2;}". It needs a loaded document that has a head element,
            /// otherwise indexing the head list throws.
            /// </summary>
            void setZoom4()
            {
                mshtml.IHTMLStyleElement styleSheet;

                HtmlDocument mydoc = MyBrowser.Document;
                HtmlElement doc = mydoc.GetElementsByTagName("head")[0];
                HtmlElement s = mydoc.CreateElement("style");
                styleSheet = (mshtml.IHTMLStyleElement)s.DomElement;
                styleSheet.type = "text/css";
                styleSheet.styleSheet.cssText = "body{zoom:" + Scale + ";}";
                doc.AppendChild(s);
            }
            public List<Bitmap> DrawBitmap()
            {
                List<Bitmap> result = new List<Bitmap>();
                try
                {
                    setZoom4();
                    // Every capture uses the body's scroll width times Scale; a body 800 wide at
                    // Scale 2 gives 1600 pixels.
                    int itemWidth = MyBrowser.Document.Body.ScrollRectangle.Width * Scale;
                    foreach (HtmlElement he in MyBrowser.Document.Body.Children)
                    {
                        // Script elements and blocks with no height (empty or hidden) are skipped
                        // because they have no visible block to capture.
                        if (he.TagName != "SCRIPT" && he.ScrollRectangle.Height > 0)
                        {
                            int itemHeight = he.ScrollRectangle.Height * Scale;
                            // The browser is resized to the block's scaled size and scrolled so
                            // the block's top sits at the viewport top. DrawToBitmap then captures
                            // exactly that block; a block 100 high at Scale 2 gives a 200-pixel
                            // image.
                            MyBrowser.Size = new Size(itemWidth, itemHeight);
                            MyBrowser.Document.Window.ScrollTo(0, he.OffsetRectangle.Y);
                            Bitmap bit = new Bitmap(itemWidth, itemHeight);
                            Rectangle bounds = new Rectangle(0, 0, itemWidth, itemHeight);
                            MyBrowser.DrawToBitmap(bit, bounds);
                            // Only the stored resolution metadata changes; the pixel size stays
                            // the same.
                            bit.SetResolution(203, 203);

                            result.Add(bit);
                        }
                    }
                }
                catch
                {
                    // Bitmaps made before the failure are disposed, so the caller receives the
                    // exception rather than a partial list.
                    foreach (Bitmap bit in result)
                        bit.Dispose();
                    throw;
                }
                finally
                {
                    // Runs on success and on failure, so the browser cannot be reused after
                    // DrawBitmap returns.
                    MyBrowser.Dispose();
                }

                return result;
            }

        }
    }
}
