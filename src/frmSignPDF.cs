/*
 * Shows a PDF, either a registration form or handover minutes, in a Pdfium viewer and lets the
 * user accept it or sign it with a token certificate, then optionally save it to disk. The
 * constructor checks and stores the PDF to sign, a separate copy to display, the certificate
 * serial and request data. The Shown handler picks label texts by mode and then displays the view
 * copy. B_SIGN_Click either accepts without a token signature or signs through SignPDFToken, and
 * in handover mode it also writes the PKCS#7 certificate to the token and reports its serial to
 * the server. _pdfSigned and _isCertWritten are what FormClosing turns into DialogResult, and the
 * caller then reads the result through GetPdfBase64Signed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using GarrotiaClient;
using SolraVia.Service;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using PdfiumViewer;
using System.Linq;

namespace SolraVia
{
    public partial class frmSignPDF : Form
    {
        /// <summary>
        /// Selects the label texts, the signature's Y position, and whether a certificate is
        /// written to the token after accepting or signing.
        /// </summary>
        public enum Mode
        {
            RegistForm,
            HandOverMinutes
        }

        /// <summary>
        /// _pdfBase64View is only displayed; _pdfBase64 is what gets signed, returned or saved when
        /// no signed result exists.
        /// </summary>
        private string _pdfBase64View;
        private string _pdfBase64;
        /// <summary>
        /// Decoded bytes of the view PDF, filled on the first LoadPDF call so later loads skip
        /// base64 decoding.
        /// </summary>
        private byte[] _pdfBytesCache;
        private string _serial;
        private readonly string _customerType;
        private readonly string _taxcode;
        private readonly long _reqId;
        private string _pkcs7;
        /// <summary>
        /// Stays null until B_SIGN_Click stores a result; a non-blank base64String here is what
        /// FormClosing counts as success.
        /// </summary>
        private Model.SignFileModel _pdfSigned;
        /// <summary>
        /// Passed through unchanged to MainConnect and UploadFileHelper; this class never reads it.
        /// </summary>
        readonly object _secureString;
        private readonly Mode _mode;
        /// <summary>
        /// Set only in the accept-without-signing handover path after WriteCertToToken succeeds, so
        /// FormClosing can return OK without a signed PDF.
        /// </summary>
        private bool _isCertWritten = false;
        /// <summary>
        /// Chooses between the accept-without-signing path and the token-signing path in both the
        /// Shown handler and B_SIGN_Click.
        /// </summary>
        private bool allowNoSign = false;
        WaitFormFunc waitForm = new WaitFormFunc();
        /// <summary>
        /// When true, every success path closes the form right after the save prompt.
        /// </summary>
        private bool autoCloseAfterSign = true;
        /// <summary>
        /// InitializeComponent runs first so the controls exist; an empty pdfBase64 or serial
        /// throws ArgumentException before any field is set.
        /// </summary>
        public frmSignPDF(string customerType, string taxcode, string pdfBase64, string serial, string pdfBase64View = "", Mode mode = Mode.RegistForm, long reqId = 0, object secureString = null, string pkcs7 = "" )
        {
            InitializeComponent();

            if (string.IsNullOrEmpty(pdfBase64))
                throw new ArgumentException("Dữ liệu PDF không hợp lệ.");

            if (string.IsNullOrEmpty(serial))
                throw new ArgumentException("Serial chứng thư số không hợp lệ.");

            this._pdfBase64 = pdfBase64;
            // An empty pdfBase64View makes the viewer show the same document that is later signed.
            this._pdfBase64View = string.IsNullOrEmpty(pdfBase64View) ? pdfBase64 : pdfBase64View;
            this._serial = serial;
            this._mode = mode;
            this._customerType = customerType;
            this._taxcode = taxcode;
            this._reqId = reqId;
            this._secureString = secureString;
            this._pkcs7 = pkcs7;

            DateTime openDate = new DateTime(2025, 5, 19, 17, 27, 40);
            DateTime now = GarrotiaClient.Class.Util.GetTimeNow();
            if (now > openDate)
            {
                allowNoSign = true;
            }
            allowNoSign = true;
        }

        /// <summary>
        /// Returns null if nothing was stored; in the registration accept path it holds the
        /// original, unsigned _pdfBase64.
        /// </summary>
        public Model.SignFileModel GetPdfBase64Signed()
        {
            return _pdfSigned;
        }

        /// <summary>
        /// Runs once the window is visible, so PDF errors and label changes appear on a displayed
        /// form. The handover texts set first are overwritten by the allowNoSign texts when that
        /// flag is set.
        /// </summary>
        private void frmSignPDF_Shown(object sender, EventArgs e)
        {
            if (_mode == Mode.HandOverMinutes)
            {
                L_Name.Text = "Biên bản bàn giao";
                L_LuuY1.Text = "- Biên bản chỉ có thể được ký bằng CTS đã đăng ký cấp bù trong lần này. Vui lòng kiểm tra Token trước khi ký số.";
                L_LuuY2.Text = "- Sau khi ký số Biên bản bàn giao. CTS sẽ được lưu vào Token của Quý Doanh nghiệp.";
            }
            if (allowNoSign)
            {
                B_SIGN.Text = _mode == Mode.RegistForm ? "Đồng ý" : "Cấp phát";
                if (_mode == Mode.HandOverMinutes)
                {
                    // The deadline is 30 days after the local machine clock, not the time from
                    // Util.GetTimeNow, formatted day/month/year.
                    string dateString = DateTime.Now.AddDays(30).ToString("dd/MM/yyyy");

                    L_Name.Text = "Biên bản bàn giao";
                    L_LuuY1.Text = "- Vui lòng in mẫu biên bản bàn giao, ký tên, đóng dấu.";
                    L_LuuY2.Text = "- Vui lòng gửi hồ sơ gốc về Contoso trước ngày " + dateString + " để tránh Token bị khóa do thiếu hồ sơ.";
                }
                else
                {
                    L_Name.Text = "Phiếu đăng ký";
                    L_LuuY1.Text = "- Vui lòng in mẫu phiếu đăng ký, ký tên, đóng dấu, scan và gửi kèm GPKD, CCCD và đính kèm ở 'Hồ sơ khách hàng'.";
                    L_LuuY2.Text = "- Vui lòng cung cấp đầy đủ tài liệu để bộ phần phê duyệt xử lý nhanh chóng hồ sơ của Quý Doanh nghiệp.";
                }
            }
            LoadPDF();
        }

        /// <summary>
        /// Any failure, such as bad base64 or an unreadable PDF, is shown in a message box and the
        /// viewer keeps whatever document it had.
        /// </summary>
        private void LoadPDF()
        {
            try
            {
                //Nếu chưa cache → giải Base64 1 lần
                if (_pdfBytesCache == null)
                    _pdfBytesCache = Convert.FromBase64String(_pdfBase64View);

                // Tạo MemoryStream mới mỗi lần load
                var ms = new MemoryStream(_pdfBytesCache);
                var document = PdfDocument.Load(ms);

                PV_Output.ZoomMode = PdfViewerZoomMode.FitWidth;
                PV_Output.Document = document;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Lỗi khi hiển thị PDF: {ex.Message}", "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Sets DialogResult from the confirmation answer before closing, but FormClosing then
        /// overwrites it from _pdfSigned and _isCertWritten.
        /// </summary>
        private void btnSign_Click(object sender, EventArgs e)
        {
            bool signed = SignDocument();
            DialogResult = signed ? DialogResult.OK : DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Only asks for a Yes/No confirmation; true means the user answered Yes, and nothing is
        /// signed here.
        /// </summary>
        private bool SignDocument()
        {
           
            if (MessageBox.Show("Bạn có chắc chắn muốn ký số?", "Xác nhận", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
               
                return false;
            }

            return true;
        }

        /// <summary>
        /// Flow: show the wait form, then take the accept-without-signing branch or the
        /// token-signing branch. Each branch closes the wait form before its message boxes so the
        /// prompts are not covered.
        /// </summary>
        private void B_SIGN_Click(object sender, EventArgs e)
        {
            
                SignPDFToken signpdf = new SignPDFToken();
                int X = 260;
                // Handover minutes use Y = 170 and registration forms use Y = 330, both with X =
                // 260; these and the 1 are passed to SignPDF.
                int Y = _mode == Mode.HandOverMinutes ? 170 : 330;
                B_SIGN.Text = _mode == Mode.RegistForm ? "Đồng ý" : "Cấp phát";
                try
                {
                    // Shown modeless with this form as owner; the finally block closes it again,
                    // so every exit, including the early return on upload failure, ends with it
                    // closed.
                    waitForm.Show(this);
                    if (allowNoSign)
                    {
                        if (_mode == Mode.HandOverMinutes)
                        {
                            // The certificate is written to the token first. Only if that succeeds
                            // is the import reported to the server, using the serial of the
                            // certificate parsed from the same base64 _pkcs7.
                            if (TokenHelper.WriteCertToToken(_pkcs7))
                            {
                                _isCertWritten = true;
                                var client = new MainConnect(_secureString);

                                var cert = new X509Certificate2(Convert.FromBase64String(_pkcs7));
                                // SerialNumber is a hex string; ToUpper makes its case uniform
                                // before sending it.
                                string serialHexString = cert.SerialNumber.ToUpper();

                                client.UpdateCertImported(serialHexString);
                                waitForm.Close(this);

                                if (MessageBox.Show("Chữ ký số đã được tạo thành công. Bạn có muốn lưu biên bản bàn giao không?", "Thông báo", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    SavePDF();
                                }
                                if (autoCloseAfterSign)
                                {
                                    this.Close();
                                }
                            }
                            else
                            {
                                waitForm.Close(this);
                                MessageBox.Show("Chữ ký số tạo thất bại. Vui lòng liên hệ tổng đài để được hỗ trợ.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                        else
                        {
                            // Accepting a registration form without signing returns the original
                            // PDF unchanged, which is enough for FormClosing to report OK.
                            _pdfSigned = new Model.SignFileModel { base64String = _pdfBase64 };
                            waitForm.Close(this);
                            if (MessageBox.Show("Bạn có muốn lưu phiếu đăng ký không?", "Thông báo", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                SavePDF();
                            }
                            if (autoCloseAfterSign)
                            {
                                this.Close();
                            }
                        }
                        // After this.Close() this call runs on a closing form; it only has an
                        // effect when autoCloseAfterSign is false.
                        B_Close.Focus();
                    }
                    else
                    {
                        // Signs _pdfBase64, not the view copy, with the certificate identified by
                        // _serial.
                        _pdfSigned = signpdf.SignPDF(this._pdfBase64, X, Y, 1, _serial);
                        // A null result or a blank base64String is treated as a failed signature
                        // and leads to the token warning below.
                        if (!string.IsNullOrWhiteSpace(_pdfSigned?.base64String))
                        {
                            if (_mode == Mode.HandOverMinutes)
                            {
                                try
                                {
                                    UploadFileHelper up = new UploadFileHelper(_secureString);
                                    // The signed PDF is uploaded as BBBG.pdf before the
                                    // certificate write, so an exception here skips the write.
                                    // _pdfSigned is already set, so FormClosing still reports OK.
                                    up.UploadFiles(_customerType, _reqId.ToString(), _taxcode, new List<string>(), new List<KeyValuePair<string, string>>()
                                    {
                                        new KeyValuePair<string, string>("BBBG.pdf", _pdfSigned.base64String)
                                    }, "0");

                                    // A false return is not reported; the flow goes on to display
                                    // the signed PDF.
                                    if (TokenHelper.WriteCertToToken(_pkcs7))
                                    {
                                        var client = new MainConnect(_secureString);

                                        var cert = new X509Certificate2(Convert.FromBase64String(_pkcs7));
                                        string serialHexString = cert.SerialNumber.ToUpper();

                                        client.UpdateCertImported(serialHexString);
                                    }

                                }
                                catch (Exception ex)
                                {
                                    waitForm.Close(this);
                                    MessageBox.Show($"Lỗi kết nối hệ thống: {ex.Message}", "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return;
                                }
                            }
                            // Cập nhật PDF mới từ chuỗi base64 đã ký để hiển thị
                            byte[] pdfBytes = Convert.FromBase64String(_pdfSigned.base64String);
                            var swappedPdf = new MemoryStream(pdfBytes);
                            var document = PdfDocument.Load(swappedPdf);
                            PV_Output.ZoomMode = PdfViewerZoomMode.FitWidth;
                            // The previous document is disposed before the signed one replaces it.
                            PV_Output.Document?.Dispose();
                            PV_Output.Document = document;
                            // Disabling the button stops a second signature on an already signed
                            // document.
                            B_SIGN.Enabled = false;
                      
                            waitForm.Close(this);
                            if (MessageBox.Show((_mode  == Mode.HandOverMinutes) ? "Chữ ký số đã được tạo thành công. Bạn có muốn lưu biên bản bàn giao không?" : "Ký số thành công. Bạn có muốn lưu phiếu đăng ký không?"
                            , "Thông báo", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                SavePDF();
                            }
                            if (autoCloseAfterSign)
                            {
                                this.Close();
                            }
                            B_Close.Focus();
                       
                        }
                        else
                        {
                            waitForm.Close(this);
                            MessageBox.Show("Ký thất bại. Vui lòng kiểm tra lại token!", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            B_SIGN.Focus();
                        }
                    }
                }
                catch (Exception ex)
                {
                    waitForm.Close(this);
                    MessageBox.Show($"Xảy ra lỗi trong quá trình xử lý: {ex.Message}", "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    waitForm.Close(this);
                }
            
        }
        /// <summary>
        /// Returns true for any non-empty string; the content is not parsed.
        /// </summary>
        private bool IsValidPkcs7(string pkcs7)
        {
            return !string.IsNullOrEmpty(pkcs7);
        }
        /// <summary>
        /// Repeats the inline report steps and wraps any failure in a plain Exception whose message
        /// carries a prefix, so the original exception type is lost.
        /// </summary>
        private void UpdateCertImported()
        {
            try
            {

                var client = new MainConnect(_secureString);

                var cert = new X509Certificate2(Convert.FromBase64String(_pkcs7));
                string serialHexString = cert.SerialNumber.ToUpper();

                client.UpdateCertImported(serialHexString);
            }
            catch (Exception ex)
            {
                throw new Exception($"Lỗi khi cập nhật trạng thái chứng thư: {ex.Message}");
            }
        }

        /// <summary>
        /// Uploads the signed PDF as BBBG.pdf and turns any exception into false, so the caller
        /// cannot see the cause. _pdfSigned must be set first.
        /// </summary>
        private bool UploadSignedFile()
        {
            try
            {
                UploadFileHelper uploadFileHelper = new UploadFileHelper(_secureString);
                uploadFileHelper.UploadFiles(
                    _customerType,
                    _reqId.ToString(),
                    _taxcode,
                    new List<string>(),
                    new List<KeyValuePair<string, string>>()
                    {
                new KeyValuePair<string, string>("BBBG.pdf", _pdfSigned.base64String)
                    },
                    "0"
                );
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same closing sequence as the end of the signing branch in B_SIGN_Click: close the wait
        /// form, offer to save, then close or focus Close.
        /// </summary>
        private void HandleSuccessfulOperation()
        {
            waitForm.Close(this);

            if (MessageBox.Show(_mode == Mode.HandOverMinutes ?
                "Chữ ký số đã được tạo thành công. Bạn có muốn lưu biên bản bàn giao không?" :
                "Ký số thành công. Bạn có muốn lưu phiếu đăng ký không?",
                "Thông báo", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                SavePDF();
            }

            if (autoCloseAfterSign)
            {
                Close();
            }

            B_Close.Focus();
        }
        private void B_Save_Click(object sender, EventArgs e)
        {
            SavePDF();
        }

        /// <summary>
        /// Cancelling the dialog writes nothing; decoding or file errors are shown in a message box
        /// instead of being thrown.
        /// </summary>
        private void SavePDF()
        {
            try
            {
                using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                {
                    saveFileDialog.Filter = "PDF Files (*.pdf)|*.pdf";
                    saveFileDialog.Title = "Chọn nơi lưu file PDF";
                    saveFileDialog.FileName = "SignedDocument.pdf"; // Tên mặc định của file

                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        // Saves the signed PDF when there is one, otherwise the original
                        // _pdfBase64. In the registration accept path both are the same document.
                        byte[] pdfBytes = Convert.FromBase64String(string.IsNullOrEmpty(_pdfSigned?.base64String) ? _pdfBase64 : _pdfSigned.base64String);
                        File.WriteAllBytes(saveFileDialog.FileName, pdfBytes);
                        MessageBox.Show("File PDF đã được lưu thành công!", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Lỗi khi lưu file PDF: {ex.Message}", "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        private void B_Close_Click(object sender, EventArgs e)
        {
            
            this.Close();
        }

        /// <summary>
        /// Runs on every close, whether from the buttons, the title bar or Close() in B_SIGN_Click,
        /// and overwrites any DialogResult set earlier. OK needs a non-blank signed PDF or, in
        /// accept-mode handover, a certificate written to the token.
        /// </summary>
        private void frmSignPDF_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(_pdfSigned?.base64String) || (allowNoSign && _mode == Mode.HandOverMinutes && _isCertWritten))
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Looks up the certificate by _serial, ignoring case, in the current user's personal
        /// store. The system certificate dialog opens only if the certificate is found and has a
        /// private key.
        /// </summary>
        private void B_ThongTin_Click(object sender, EventArgs e)
        {
            try
            {
                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadOnly);
                var cert = store.Certificates.Cast<X509Certificate2>()
                                             .FirstOrDefault(c => c.SerialNumber.Equals(_serial, StringComparison.OrdinalIgnoreCase));
                // The store is closed before the checks; the certificate object found in it stays
                // usable.
                store.Close();
                if (cert == null)
                {
                    MessageBox.Show("Không tìm thấy chứng thư số", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (!cert.HasPrivateKey)
                {
                    MessageBox.Show("Chứng thư số không có Private Key", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                X509Certificate2UI.DisplayCertificate(cert, this.Handle);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Lỗi khi mở thông tin chứng thư số: {ex.Message}", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Besides the designer components, this also disposes the PDF document currently assigned
        /// to the viewer, which LoadPDF or B_SIGN_Click created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            if (disposing)
            {
                PV_Output.Document?.Dispose();
            }
        }
    }
}
