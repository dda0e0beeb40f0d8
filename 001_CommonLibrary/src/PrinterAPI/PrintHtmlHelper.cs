/*
 * Prints a web page. HtmlImage renders the URL into a list of bitmaps, and a PrintDocument sends
 * them to the named printer, one bitmap per printed page. StartPrinting resets pageIndex and calls
 * Print; the PrintPage handler raises Printing, draws pages[pageIndex], then advances the index
 * until the list runs out. The rendered bitmaps stay in pages, so a later StartPrinting call
 * reprints them without rendering again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using CommonLibrary.Drawing;

namespace CommonLibrary.PrinterAPI
{
    /// <summary>
    /// 把网页绘成图片后打印到指定打印机
    /// </summary>
    public class PrintHtmlHelper
    {
        private readonly string url;
        private readonly string printName;
        private readonly Margins margins;
        private readonly int rotate;
        private readonly int direction;
        private List<Bitmap> pages;
        private int pageIndex;

        public event EventHandler<PrintingEventArgs> Printing;

        /// <param name="margins">上|下|左|右，百分之一英寸</param>
        /// <param name="rotate">图片旋转角度：0、90、180、270</param>
        /// <param name="direction">0 纵向，1 横向</param>
        public PrintHtmlHelper(string url, string printName, string margins, int rotate, int direction)
        {
            this.url = url;
            this.printName = printName;
            // The input string is top|bottom|left|right, but Margins takes left, right, top,
            // bottom, hence the index order. For example, "10|20|30|40" gives left 30, right 40,
            // top 10, bottom 20. Fewer than four parts, or non-numeric parts, throw here.
            string[] m = margins.Split('|');
            this.margins = new Margins(Convert.ToInt32(m[2]), Convert.ToInt32(m[3]), Convert.ToInt32(m[0]), Convert.ToInt32(m[1]));
            this.rotate = rotate;
            this.direction = direction;
        }

        /// <summary>
        /// 打印一份：页面每一块为一页
        /// </summary>
        public void StartPrinting()
        {
            if (pages == null)
                pages = new HtmlImage(url, Consts.HTML_SCALE).GetBitmap();
            // Reset so that a repeat print starts again at the first page.
            pageIndex = 0;
            using (PrintDocument document = new PrintDocument())
            {
                document.PrinterSettings.PrinterName = printName;
                document.DefaultPageSettings.Margins = margins;
                document.DefaultPageSettings.Landscape = direction == 1;
                document.PrintPage += PrintPage;
                document.Print();
            }
        }

        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            if (Printing != null)
                Printing(this, new PrintingEventArgs { Page = pageIndex + 1, PageCount = pages.Count });
            // Rotates a clone so the cached bitmap in pages keeps its orientation for the next
            // print.
            using (Bitmap page = (Bitmap)pages[pageIndex].Clone())
            {
                // Any angle other than 90, 180 or 270 prints unrotated.
                page.RotateFlip(rotate == 90 ? RotateFlipType.Rotate90FlipNone : rotate == 180 ? RotateFlipType.Rotate180FlipNone : rotate == 270 ? RotateFlipType.Rotate270FlipNone : RotateFlipType.RotateNoneFlipNone);
                // 图片按打印机分辨率换算成百分之一英寸
                e.Graphics.DrawImage(page, e.MarginBounds.Left, e.MarginBounds.Top, page.Width * 100f / Consts.PRINT_RESOLUTION, page.Height * 100f / Consts.PRINT_RESOLUTION);
            }
            pageIndex++;
            e.HasMorePages = pageIndex < pages.Count;
        }

        public class PrintingEventArgs : EventArgs
        {
            public int Page { get; set; }
            public int PageCount { get; set; }
        }
    }
}
