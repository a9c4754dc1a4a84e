/*
 * Runs a four-digit email OTP check in a dialog: the code is generated, passed to MailHelper for
 * sending, then typed into four single-character boxes and compared with the cached value before
 * the dialog closes with OK. The code, its target email and its expiry live in static fields, so
 * they survive closing and reopening the dialog. A one-second timer drives the countdown text on
 * the send button and re-enables it once the stored expiry passes. When the dialog is shown, it
 * clicks the send button itself.
 */
using System;
using System.Security.Cryptography;
using System.Windows.Forms;
using SolraVia.Service;
namespace SolraVia
{
    public partial class frmOTPMail : Form
    {
        private string _email;
        private string _companyName;
        /// <summary>
        /// Static, so the cached email, code and expiry are shared by every instance of this form.
        /// </summary>
        private static string _cachedEmail; // Cache email
        private static string _cachedOTP; // Cache OTP
        private static DateTime? _cachedExpiration; // Cache thời gian hết hạn
        private Timer _timer;
        public frmOTPMail(string email, string companyName)
        {
            InitializeComponent();
            _email = email;
            _companyName = companyName;
            _timer = new Timer { Interval = 1000 };
            _timer.Tick += Timer_Tick;
            T_Email.Text = _email;
            // Must run before LoadOTPState so a changed email is applied before any countdown is
            // restored; _timer must already exist because LoadOTPState may start it.
            HandleEmailChange();
            LoadOTPState();
            SetUpTextBoxEvents();
        }
        private void HandleEmailChange()
        {
            if (_cachedEmail != _email)
            {
                _cachedEmail = _email;
                _cachedOTP = null;
                // Only the code is dropped for a new email; an expiry still in the future is kept,
                // so its countdown carries over.
                if (_cachedExpiration == null || _cachedExpiration <= DateTime.Now)
                    _cachedExpiration = null;
            }
        }
        private void B_Gui_Click(object sender, EventArgs e)
        {
            GenerateOTP();
            MailHelper mailHelper = new MailHelper();
            mailHelper.SendOtpEmailAsync(_email, _companyName, _cachedOTP);
            StartCountdown();
        }
        private void GenerateOTP()
        {
            int otp;
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                byte[] bytes = new byte[4];
                rng.GetBytes(bytes);
                // The remainder is 0..8998, so codes range from 1000 to 9998 and always have four
                // digits; a value of 9000 gives 9000 % 8999 = 1 and the code 1001.
                otp = 1000 + (int)(BitConverter.ToUInt32(bytes, 0) % 8999);
            }
            _cachedOTP = otp.ToString();

            // Chỉ đặt lại thời gian hết hạn nếu chưa có
            if (_cachedExpiration == null || _cachedExpiration <= DateTime.Now)
            {
                _cachedExpiration = DateTime.Now.AddSeconds(30); // OTP hợp lệ trong 30 giây
            }
        }
        private void StartCountdown()
        {
            // The cast truncates, so 29.7 seconds left shows as 29.
            int remainingTime = _cachedExpiration.HasValue
                ? (int)(_cachedExpiration.Value - DateTime.Now).TotalSeconds
                : 0;
            if (remainingTime > 0)
            {
                _timer.Start();
                B_Gui.Enabled = false;
                B_Gui.Text = $"Gửi lại ({remainingTime}s)";
            }
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            // If the expiry is cleared, the countdown stops and the button is enabled again.
            if (_cachedExpiration == null)
            {
                ResetButton();
                return;
            }

            int remainingTime = (int)(_cachedExpiration.Value - DateTime.Now).TotalSeconds;

            if (remainingTime <= 0)
            {
                ResetButton();
                return;
            }

            B_Gui.Text = $"Gửi lại ({remainingTime}s)";
        }
        private void ResetButton()
        {
            _timer.Stop();
            B_Gui.Text = "Gửi lại mã";
            B_Gui.Enabled = true;
        }
        private void B_OK_Click(object sender, EventArgs e)
        {
            bool notExpired = _cachedExpiration.HasValue && _cachedExpiration.Value > DateTime.Now;
            // The four boxes are joined in order and must equal the cached code exactly, with the
            // expiry still in the future.
            if (_cachedOTP != null && notExpired && T_1.Text + T_2.Text + T_3.Text + T_4.Text == _cachedOTP)
            {
                MessageBox.Show("Xác thực thành công!", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                MessageBox.Show("Mã OTP không hợp lệ hoặc đã hết hạn!", "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void SetUpTextBoxEvents()
        {
            TextBox[] textBoxes = { T_1, T_2, T_3, T_4 };
            for (int i = 0; i < textBoxes.Length; i++)
            {
                // Copies the loop variable so each handler keeps its own box position.
                int index = i;
                textBoxes[i].TextChanged += (s, e) =>
                {
                    // Filling a box moves focus to the next one; the last box has no next box.
                    if (textBoxes[index].Text.Length == 1 && index < 3)
                    {
                        textBoxes[index + 1].Focus();
                    }
                };
                textBoxes[i].KeyDown += (s, e) =>
                {
                    // Backspace in an empty box moves focus back to the previous box.
                    if (e.KeyCode == Keys.Back && string.IsNullOrEmpty(textBoxes[index].Text) && index > 0)
                    {
                        textBoxes[index - 1].Focus();
                    }
                    // Only the first box takes a paste, which fills all four boxes.
                    if (e.Control && e.KeyCode == Keys.V && index == 0)
                    {
                        PasteOTP();
                        e.Handled = true;
                    }
                };
            }
        }
        private void PasteOTP()
        {
            if (Clipboard.ContainsText())
            {
                string clipboardText = Clipboard.GetText().Trim();
                // Only trimmed text that is exactly four characters long and parses as an int is
                // accepted; anything else leaves the boxes unchanged.
                if (clipboardText.Length == 4 && int.TryParse(clipboardText, out _))
                {
                    T_1.Text = clipboardText[0].ToString();
                    T_2.Text = clipboardText[1].ToString();
                    T_3.Text = clipboardText[2].ToString();
                    T_4.Text = clipboardText[3].ToString();
                    T_4.Focus();
                }
            }
        }
        private void LoadOTPState()
        {

            // Restores a running countdown when the dialog is reopened before the stored expiry.
            if (_cachedExpiration == null || _cachedExpiration <= DateTime.Now)
                return;

            int remainingTime = (int)(_cachedExpiration.Value - DateTime.Now).TotalSeconds;
            if (remainingTime > 0)
            {
                _timer.Start();
                B_Gui.Enabled = false;
                B_Gui.Text = $"Gửi lại ({remainingTime}s)";
            }
        }
        private void B_Cancel_Click(object sender, EventArgs e)
        {
            // Closing here sets no DialogResult of its own.
            Close();
        }
        private void frmOTPMail_Shown(object sender, EventArgs e)
        {
            // Sends a code as soon as the dialog appears, using the same path as a manual click.
            B_Gui.PerformClick();
        }
    }
}
