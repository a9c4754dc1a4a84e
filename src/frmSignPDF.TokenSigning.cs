/*
 * Shows a PDF, signs it with a token certificate, and hands the signed result back to the caller.
 * The constructor only stores its inputs; the Shown event sets the mode's label texts and loads
 * the view copy into PV_Output. B_SIGN_Click signs _pdfBase64 and stores the result in _pdfSigned.
 * In HandOverMinutes mode it then uploads the signed file, writes the _pkcs7 certificate to the
 * token and reports that certificate's serial. _pdfSigned is the shared state that SavePDF,
 * FormClosing and GetPdfBase64Signed read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SolraVia.Service;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using PdfiumViewer;
using SolraVia.Model;
using GarrotiaClient;

namespace SolraVia
{
    public partial class frmSignPDF : Form
    {
        /// <summary>
        /// Base64 PDF shown before signing; if the constructor gets an empty value, it holds the
        /// same text as _pdfBase64.
        /// </summary>
        private string _pdfBase64View;
        /// <summary>
        /// Base64 PDF that is actually signed, and what SavePDF writes when no signed bytes exist.
        /// </summary>
        private string _pdfBase64;
        private string _serial;
        private string _customerType;
        private string _taxcode;
        /// <summary>
        /// Passed to UploadFiles as text, for example 42 becomes "42".
        /// </summary>
        private long _reqId;
        private WaitFormFunc waitForm = new WaitFormFunc();
        /// <summary>
        /// Base64 certificate data, used only in HandOverMinutes mode: it is written to the token
        /// and also parsed to read its serial.
        /// </summary>
        private string _pkcs7 = string.Empty;
        /// <summary>
        /// Holds whatever the last SignPDF call returned, even if that is null or blank; only a
        /// non-blank base64String counts as a successful signing.
        /// </summary>
        private SignFileModel _pdfSigned;
        /// <summary>
        /// Passed unchanged to UploadFileHelper and MainConnect.
        /// </summary>
        private object _secureString;
        private Mode _mode;
        /// <summary>
        /// When true, a finished signing ends by closing the form once the save prompt has been
        /// answered.
        /// </summary>
        private bool autoCloseAfterSign = true;

        /// <summary>
        /// With the default arguments the form runs in RegistForm mode, and the upload and
        /// token-write data stays unused.
        /// </summary>
        public frmSignPDF(string customerType, string taxcode, string pdfBase64, string serial, string pdfBase64View = "", Mode mode = Mode.RegistForm, long reqId = 0, object secureString = null, string pkcs7 = "")
        {
            InitializeComponent();
            _pdfBase64 = pdfBase64;
            _pdfBase64View = pdfBase64View;
            // A null or "" view value makes the viewer show the same bytes that get signed.
            if (string.IsNullOrEmpty(_pdfBase64View))
            {
                _pdfBase64View = pdfBase64;
            }
            _serial = serial;
            this._mode = mode;
            _customerType = customerType;
            _taxcode = taxcode;
            _reqId = reqId;
            _secureString = secureString;
            _pkcs7 = pkcs7;
        }

        /// <summary>
        /// May return null or a model with a blank base64String, so callers must check base64String
        /// before using it.
        /// </summary>
        public SignFileModel GetPdfBase64Signed()
        {
            return _pdfSigned;
        }

        private void frmSignPDF_Shown(object sender, EventArgs e)
        {
            // Only HandOverMinutes replaces the label texts; RegistForm keeps the texts set in
            // InitializeComponent.
            if (_mode == Mode.HandOverMinutes)
            {
                L_Name.Text = "Biên bản bàn giao";
                L_LuuY1.Text = "- Biên bản chỉ có thể được ký bằng CTS đã đăng ký cấp bù trong lần này. Vui lòng kiểm tra Token trước khi ký số.";
                L_LuuY2.Text = "- Sau khi ký số Biên bản bàn giao. CTS sẽ được lưu vào Token của Quý Doanh nghiệp.";
            }
            LoadPDF();
        }

        /// <summary>
        /// Invalid base64 or bytes that are not a PDF end in an error box and an empty viewer, not
        /// an exception.
        /// </summary>
        private void LoadPDF()
        {
            try
            {
                // Đọc dữ liệu PDF từ Base64
                byte[] pdfBytes = Convert.FromBase64String(_pdfBase64View);
                var pdfStream = new MemoryStream(pdfBytes);
                var pdfDocument = PdfDocument.Load(pdfStream);
                PV_Output.ZoomMode = PdfViewerZoomMode.FitHeight;
                PV_Output.Document = pdfDocument;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Lỗi khi hiển thị PDF: " + ex.Message, "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Confirming sets OK and declining sets Cancel, but the form closes either way, and
        /// FormClosing then replaces DialogResult based on _pdfSigned.
        /// </summary>
        private void btnSign_Click(object sender, EventArgs e)
        {
            if (SignDocument())
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
            this.Close();
        }

        private bool SignDocument()
        {
            return MessageBox.Show("Bạn có chắc chắn muốn ký số?", "Xác nhận", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        private void B_SIGN_Click(object sender, EventArgs e)
        {
            SignPDFToken signPDFToken = new SignPDFToken();
            // Hand-over signing uses a 260x170 area, registration uses 260x330; both values go
            // straight to SignPDF.
            int signWidth = 260;
            int signHeight = 330;
            if (_mode == Mode.HandOverMinutes)
            {
                signHeight = 170;
            }
            try
            {
                // SignPDF runs before the wait form is shown; if it throws, the outer catch
                // handles it.
                var signFile = signPDFToken.SignPDF(_pdfBase64, signWidth, signHeight, 1, _serial);
                waitForm.Show(this);
                bool isUploadFileSuccess = false;
                bool isWritedToToken = false;
                _pdfSigned = signFile;
                // A null model or a blank base64String goes to the "sign failed" branch, and
                // B_SIGN stays enabled so the user can retry.
                if (!string.IsNullOrWhiteSpace(_pdfSigned?.base64String))
                {
                    if (_mode == Mode.HandOverMinutes)
                    {
                        try
                        {
                            // If the upload fails, the method returns before the signed PDF is
                            // displayed and B_SIGN stays enabled, but _pdfSigned is already set,
                            // so closing the form reports OK.
                            UploadFileHelper uploadFileHelper = new UploadFileHelper(_secureString);
                            uploadFileHelper.UploadFiles(_customerType, $"{_reqId}", _taxcode, new List<string>(), new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("BBBG.pdf", _pdfSigned.base64String) }, "0");
                            isUploadFileSuccess = true;
                        }
                        catch (Exception)
                        {
                            waitForm.Close(this);
                            MessageBox.Show("Lỗi kết nối hệ thống. Vui lòng kiểm tra lại đường truyền!", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        if (isUploadFileSuccess)
                        {
                            // The order is upload, then write to the token, then report; the
                            // certificate is only written after a successful upload.
                            isWritedToToken = TokenHelper.WriteCertToToken(_pkcs7);
                            if (isWritedToToken)
                            {
                                MainConnect mainConnect = new MainConnect(_secureString);
                                // The serial is upper-cased before reporting, so "0a1f" becomes
                                // "0A1F".
                                X509Certificate2 certificate = new X509Certificate2(Convert.FromBase64String(_pkcs7));
                                var serial = certificate.SerialNumber.ToUpper();
                                mainConnect.UpdateCertImported(serial);
                            }
                        }
                    }
                    // Tải và hiển thị lại file PDF đã ký
                    var pdfStream = new MemoryStream(Convert.FromBase64String(_pdfSigned.base64String));
                    var pdfDocument = PdfDocument.Load(pdfStream);
                    PV_Output.ZoomMode = PdfViewerZoomMode.FitHeight;
                    // The previous document is disposed before the viewer gets the signed one.
                    PV_Output.Document?.Dispose();
                    PV_Output.Document = pdfDocument;

                    // Disabled on every branch that has signed bytes, so the same form cannot sign
                    // again.
                    B_SIGN.Enabled = false;
                    if (_mode == Mode.HandOverMinutes)
                    {
                        // In hand-over mode, the message about success depends on the token write,
                        // not on signing. If the write fails, the signed PDF still stays displayed
                        // and B_SIGN stays disabled.
                        if (isWritedToToken)
                        {
                            waitForm.Close(this);
                            if (MessageBox.Show("Chữ ký số đã được tạo thành công. Bạn có muốn lưu biên bản bàn giao không?", "Thông báo", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                SavePDF();
                            }
                            if (autoCloseAfterSign)
                            {
                                Close();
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
                        waitForm.Close(this);
                        if (MessageBox.Show("Ký số thành công. Bạn có muốn lưu phiếu đăng ký không?", "Thông báo", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            SavePDF();
                        }
                        if (autoCloseAfterSign)
                        {
                            Close();
                        }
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
            catch (Exception)
            {
                waitForm.Close(this);
                MessageBox.Show("Xảy ra lỗi trong quá trình xử lý. Vui lòng liên hệ tổng đài để được hỗ trợ!", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // Runs on every path, including the early return after an upload failure.
                waitForm.Close(this);
            }
        }

        private void B_Save_Click(object sender, EventArgs e)
        {
            SavePDF();
        }
        /// <summary>
        /// If no signed bytes exist, this saves the unsigned _pdfBase64, never the separate view
        /// copy.
        /// </summary>
        private void SavePDF()
        {
            try
            {
                using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                {
                    saveFileDialog.Filter = "PDF Files (*.pdf)|*.pdf";
                    saveFileDialog.Title = "Chọn nơi lưu file PDF";
                    // The default file name is the same in both modes.
                    saveFileDialog.FileName = "SignedDocument.pdf";

                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        byte[] pdfBytes = Convert.FromBase64String(string.IsNullOrEmpty(_pdfSigned?.base64String) ? _pdfBase64 : _pdfSigned.base64String);
                        File.WriteAllBytes(saveFileDialog.FileName, pdfBytes);
                        MessageBox.Show("File PDF đã được lưu thành công!", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Lỗi khi lưu file PDF: " + ex.Message, "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void B_Close_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The caller sees OK whenever signed bytes exist, whichever button or path closed the
        /// form; this replaces any DialogResult set earlier.
        /// </summary>
        private void frmSignPDF_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(_pdfSigned?.base64String))
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Finds the first certificate in the current user's personal store whose serial matches
        /// _serial, ignoring case. It shows the certificate only if it has a private key.
        /// </summary>
        private void B_ThongTin_Click(object sender, EventArgs e)
        {
            try
            {
                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadOnly);
                X509Certificate2 cert = store.Certificates.Cast<X509Certificate2>()
                    .FirstOrDefault(c => c.SerialNumber.Equals(_serial, StringComparison.OrdinalIgnoreCase));
                // The store is closed before the checks, so the early returns do not leave it
                // open.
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
                // Hiển thị chứng thư số
                X509Certificate2UI.DisplayCertificate(cert, this.Handle);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Lỗi khi mở thông tin chứng thư số: " + ex.Message, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Chooses the label texts, the signature height, and whether the upload and token write
        /// happen after signing.
        /// </summary>
        public enum Mode
        {
            RegistForm = 0,
            HandOverMinutes = 1,
        }
    }
}
