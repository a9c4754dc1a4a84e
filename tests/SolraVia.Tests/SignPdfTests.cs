/*
 * Drives the PDF form through registration and hand-over modes, using a fresh two-page PDF in a
 * temporary folder and test.cer beside the test binaries. xUnit builds a new instance per test, so
 * each test gets its own folder; Dispose deletes it and takes the certificate out of the current
 * user's store unless the store held it before.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Xunit;

namespace SolraVia.Tests
{
    public class SignPdfTests : IDisposable
    {
        /// <summary>
        /// A random folder name keeps each test's files apart.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        private readonly string _pdf;
        private readonly string _certPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "test.cer");
        private readonly X509Certificate2 _cert;
        private readonly bool _certWasInStore;

        public SignPdfTests()
        {
            _pdf = Path.Combine(_dir, "two.pdf");
            var document = new PdfSharp.Pdf.PdfDocument();
            document.AddPage();
            document.AddPage();
            document.Save(_pdf);
            _cert = new X509Certificate2(_certPath);
            // Recorded before any test adds the certificate, so Dispose removes only what a test
            // put there.
            _certWasInStore = InStore();
        }

        public void Dispose()
        {
            if (!_certWasInStore)
                UseStore(store => store.Remove(_cert));
            Directory.Delete(_dir, true);
        }

        [Theory]
        [InlineData(false, "Phiếu đăng ký", "- Vui lòng in mẫu phiếu đăng ký", "Đồng ý")]
        [InlineData(true, "Biên bản bàn giao", "- Vui lòng in mẫu biên bản bàn giao", "Cấp phát")]
        public void ViewShowsTheModeAndEveryPage(bool handOver, string title, string note, string button)
        {
            // Hand-over mode gets the certificate path as a fourth argument; registration mode
            // gets none.
            Form form = handOver ? Open(_certPath) : Open();
            string[] texts = null;
            int pages = 0;
            new Driver().Show(form, () =>
            {
                // Read inside the step, while the form is showing; the viewer holds one PictureBox
                // per page, so a count of 2 means both pages were shown.
                texts = new[] { "L_Name", "L_LuuY1", "L_LuuY2", "B_SIGN" }.Select(name => form.Controls.Find(name, true)[0].Text).ToArray();
                pages = Driver.Find<Control>(form, "PV_Output").Controls.OfType<PictureBox>().Count();
                return Driver.Click(form, "B_Close");
            });
            Assert.Equal(title, texts[0]);
            Assert.StartsWith(note, texts[1]);
            if (handOver)
                Assert.Contains(DateTime.Now.AddDays(30).ToString("dd/MM/yyyy"), texts[2]);
            Assert.Equal(button, texts[3]);
            Assert.Equal(2, pages);
        }

        [Fact]
        public void TextThatIsNotPdfShowsError()
        {
            File.WriteAllText(_pdf, "not a pdf");
            Form form = Open();
            var driver = new Driver();
            driver.Show(form, () => Driver.Click(form, "B_Close"));
            // Exactly one error box must appear, raised while the form shows the bad data.
            Assert.StartsWith("Lỗi khi hiển thị PDF: ", driver.Messages.Single());
        }

        [Fact]
        public void AcceptingRegistrationFormReturnsThePdf()
        {
            var form = (frmSignPDF)Open();
            var driver = new Driver();
            // No answers the save prompt, so no save dialog opens and the form closes with OK.
            driver.Answers.Enqueue(DialogResult.No);
            DialogResult result = driver.Show(form, () => Driver.Click(form, "B_SIGN"));
            Assert.Equal(new[] { "Bạn có muốn lưu phiếu đăng ký không?" }, driver.Messages);
            Assert.Equal(DialogResult.OK, result);
            // The returned base64 must equal the input file byte for byte.
            Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(_pdf)), form.GetPdfBase64Signed().base64String);
        }

        [Fact]
        public void IssuingWritesCertificateAndReportsSerial()
        {
            // Deleting the file first leaves only this run's report in it.
            File.Delete("CertImported.txt");
            Form form = Open(_certPath);
            var driver = new Driver();
            driver.Answers.Enqueue(DialogResult.No);
            DialogResult result = driver.Show(form, () => Driver.Click(form, "B_SIGN"));
            Assert.Equal(DialogResult.OK, result);
            Assert.True(InStore());
            // GetSerialNumber gives the bytes little-endian, so reversing them and writing each as
            // two hex digits gives the big-endian text SerialNumber uses: bytes 02 01 become 0102.
            string serial = string.Concat(_cert.GetSerialNumber().Reverse().Select(b => b.ToString("X2")));
            Assert.Equal(serial, File.ReadLines("CertImported.txt").Last());
        }

        [Fact]
        public void IssuingWhatIsNotCertificateFailsAndCancels()
        {
            string notCert = Path.Combine(_dir, "bad.cer");
            File.WriteAllText(notCert, "not a certificate");
            Form form = Open(notCert);
            var driver = new Driver();
            // The second step closes the form, which gives Cancel since the certificate could not
            // be written.
            DialogResult result = driver.Show(form, () => Driver.Click(form, "B_SIGN"), () => Driver.Click(form, "B_Close"));
            Assert.StartsWith("Chữ ký số tạo thất bại. ", driver.Messages.Single());
            Assert.Equal(DialogResult.Cancel, result);
        }

        [Fact]
        public void SavingWritesThePdf()
        {
            Form form = Open();
            var driver = new Driver { SavePath = Path.Combine(_dir, "saved.pdf") };
            // Yes leads to the save dialog, which Driver fills with SavePath; the saved bytes must
            // equal the unsigned input.
            driver.Answers.Enqueue(DialogResult.Yes);
            driver.Show(form, () => Driver.Click(form, "B_SIGN"));
            Assert.Equal("File PDF đã được lưu thành công!", driver.Messages.Last());
            Assert.Equal(File.ReadAllBytes(_pdf), File.ReadAllBytes(driver.SavePath));
        }

        [Fact]
        public void CertificateInfoNeedsCertificateWithPrivateKey()
        {
            var driver = new Driver();
            // Serial 00 finds no certificate; then test.cer, which carries no private key, is
            // added and looked up by its own serial, giving the two messages in that order.
            Form missing = Program.CreateForm(new[] { "sign", _pdf, "00" });
            driver.Show(missing, () => Driver.Click(missing, "B_ThongTin"), () => Driver.Click(missing, "B_Close"));
            UseStore(store => store.Add(_cert));
            Form noKey = Open();
            driver.Show(noKey, () => Driver.Click(noKey, "B_ThongTin"), () => Driver.Click(noKey, "B_Close"));
            Assert.Equal(new[] { "Không tìm thấy chứng thư số", "Chứng thư số không có Private Key" }, driver.Messages);
        }

        [Fact]
        public void EmptyPdfOrSerialIsRejected()
        {
            string empty = Path.Combine(_dir, "empty.pdf");
            File.WriteAllBytes(empty, new byte[0]);
            // An empty file and an empty serial must both throw ArgumentException while the form
            // is built, before it is shown.
            Assert.Throws<ArgumentException>(() => Program.CreateForm(new[] { "sign", empty, "00" }));
            Assert.Throws<ArgumentException>(() => Program.CreateForm(new[] { "sign", _pdf, "" }));
        }

        private Form Open(params string[] certificate)
        {
            // The serial is passed in the same format the store reports, so the form's lookup can
            // match it.
            return Program.CreateForm(new[] { "sign", _pdf, _cert.SerialNumber }.Concat(certificate).ToArray());
        }

        private bool InStore()
        {
            bool found = false;
            // Matched by thumbprint, so another certificate with the same serial doesn't count.
            UseStore(store => found = store.Certificates.Find(X509FindType.FindByThumbprint, _cert.Thumbprint, false).Count > 0);
            return found;
        }

        /// <summary>
        /// Opens the current user's personal store read-write, so one helper serves lookups, adds
        /// and removals alike.
        /// </summary>
        private static void UseStore(Action<X509Store> action)
        {
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            action(store);
            store.Close();
        }
    }
}
