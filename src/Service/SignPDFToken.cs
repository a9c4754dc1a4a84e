using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using PdfSharp.Drawing;
using PdfSharp.Pdf.Annotations;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf.Signatures;
using SolraVia.Model;
namespace SolraVia.Service
{
    public class SignPDFToken
    {
        /// <summary>
        /// Signs with the token's certificate of that serial, visibly at x, y on page (1-based).
        /// Without such a certificate and its private key, base64String is empty.
        /// </summary>
        public SignFileModel SignPDF(string pdfBase64, int x, int y, int page, string serial)
        {
            SignFileModel result = new SignFileModel { base64String = string.Empty };
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            var cert = store.Certificates.Cast<X509Certificate2>()
                                         .FirstOrDefault(c => c.HasPrivateKey && c.SerialNumber.Equals(serial, StringComparison.OrdinalIgnoreCase));
            store.Close();
            if (cert == null)
                return result;

            using (var input = new MemoryStream(Convert.FromBase64String(pdfBase64)))
            using (var document = PdfReader.Open(input, PdfDocumentOpenMode.Modify))
            using (var output = new MemoryStream())
            {
                var options = new DigitalSignatureOptions
                {
                    PageIndex = page - 1,
                    Rectangle = new XRect(x, y, 200, 60),
                    AppearanceHandler = new BoxAppearance()
                };
                DigitalSignatureHandler.ForDocument(document, new PdfSharpDefaultSigner(cert, PdfMessageDigestType.SHA256), options);
                document.Save(output);
                result.base64String = Convert.ToBase64String(output.ToArray());
            }
            return result;
        }

        /// <summary>
        /// Draws a frame only: text would need a font resolver, which Linux lacks.
        /// </summary>
        private class BoxAppearance : IAnnotationAppearanceHandler
        {
            public void DrawAppearance(XGraphics gfx, XRect rect)
            {
                gfx.DrawRectangle(new XPen(XColors.Red, 1.5), 1, 1, rect.Width - 2, rect.Height - 2);
            }
        }
    }
}
