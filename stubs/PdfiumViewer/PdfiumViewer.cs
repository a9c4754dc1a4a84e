// Stand-in for PdfiumViewer, which NuGet does not serve: the members the forms use, with the
// rendering handed on to Docnet.Core (PDFium).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Docnet.Core;
using Docnet.Core.Models;

namespace PdfiumViewer
{
    /// <summary>
    /// Only two modes here; PdfiumViewer's enum also has FitBest.
    /// </summary>
    public enum PdfViewerZoomMode
    {
        FitWidth,
        FitHeight
    }

    public class PdfDocument : IDisposable
    {
        internal Bitmap[] Pages { get; private set; }

        /// <summary>
        /// Renders every page; throws when the data is not a PDF.
        /// </summary>
        public static PdfDocument Load(Stream stream)
        {
            var data = new MemoryStream();
            stream.CopyTo(data);
            using (var reader = DocLib.Instance.GetDocReader(data.ToArray(), new PageDimensions(1.5)))
            {
                var pages = new Bitmap[reader.GetPageCount()];
                for (int i = 0; i < pages.Length; i++)
                {
                    using (var page = reader.GetPageReader(i))
                    {
                        var bitmap = new Bitmap(page.GetPageWidth(), page.GetPageHeight(), PixelFormat.Format32bppArgb);
                        var bits = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.WriteOnly, bitmap.PixelFormat);
                        byte[] bgra = page.GetImage();
                        for (int row = 0; row < bitmap.Height; row++)
                            Marshal.Copy(bgra, row * bitmap.Width * 4, bits.Scan0 + row * bits.Stride, bitmap.Width * 4);
                        bitmap.UnlockBits(bits);
                        pages[i] = bitmap;
                    }
                }
                return new PdfDocument { Pages = pages };
            }
        }

        public void Dispose()
        {
            foreach (Bitmap page in Pages)
                page.Dispose();
        }
    }

    /// <summary>
    /// Shows every page, one under another, scrolling, fitted to the width or height.
    /// </summary>
    public class PdfViewer : Panel
    {
        private PdfDocument _document;

        public PdfViewer()
        {
            AutoScroll = true;
            BackColor = Color.Gray;
        }

        /// <summary>
        /// Kept but never read, so no toolbar is drawn whatever the value, unlike PdfiumViewer,
        /// whose viewer shows or hides its toolbar by it.
        /// </summary>
        public bool ShowToolbar { get; set; }

        public PdfViewerZoomMode ZoomMode { get; set; }

        public PdfDocument Document
        {
            get { return _document; }
            set
            {
                _document = value;
                Controls.Clear();
                foreach (Bitmap page in value.Pages)
                    Controls.Add(new PictureBox { Image = page, SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.White });
                LayoutPages();
            }
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            LayoutPages();
        }

        private void LayoutPages()
        {
            const int gap = 4;
            int top = gap - VerticalScroll.Value;
            int width = Width - SystemInformation.VerticalScrollBarWidth;
            foreach (PictureBox box in Controls)
            {
                Size page = box.Image.Size;
                Size size = ZoomMode == PdfViewerZoomMode.FitWidth
                    ? new Size(width - 2 * gap, 0)
                    : new Size(0, ClientSize.Height - 2 * gap);
                if (size.Height == 0)
                    size.Height = size.Width * page.Height / page.Width;
                else
                    size.Width = size.Height * page.Width / page.Height;
                box.Bounds = new Rectangle(Math.Max(gap, (width - size.Width) / 2), top, size.Width, size.Height);
                top += size.Height + gap;
            }
        }
    }
}
