/*
 * Shows a small fixed-size notice window centred over an owner form and closes it again; the
 * single _waitForm field holds at most one window, so Show first closes any earlier one.
 */
using System.Drawing;
using System.Windows.Forms;
namespace SolraVia
{
    /// <summary>
    /// A small "please wait" window over the owner while a long action runs.
    /// </summary>
    public class WaitFormFunc
    {
        private Form _waitForm;
        public void Show(Form owner)
        {
            Close(owner);
            _waitForm = new Form
            {
                FormBorderStyle = FormBorderStyle.FixedDialog,
                ControlBox = false,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.Manual,
                ClientSize = new Size(260, 60),
                Text = "Thông báo"
            };
            _waitForm.Controls.Add(new Label
            {
                Text = "Đang xử lý, vui lòng chờ...",
                Font = new Font("Arial", 9.75F),
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter
            });
            // Centres on the owner's outer bounds: for an owner at Left 100 and Width 800, a wait
            // window 280 wide gets Left 100 + (800 - 280) / 2 = 360.
            _waitForm.Location = new Point(owner.Left + (owner.Width - _waitForm.Width) / 2, owner.Top + (owner.Height - _waitForm.Height) / 2);
            _waitForm.Show(owner);
            // Refresh paints the label at once, because the caller's long action may hold the
            // message loop before a normal paint.
            _waitForm.Refresh();
        }
        /// <summary>
        /// Does nothing when no wait window is open.
        /// </summary>
        public void Close(Form owner)
        {
            if (_waitForm == null)
                return;
            _waitForm.Close();
            _waitForm.Dispose();
            _waitForm = null;
        }
    }
}
