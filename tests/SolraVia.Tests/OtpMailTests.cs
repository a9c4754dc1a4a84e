/*
 * Checks the email code form end to end against the local SMTP sink: a wrong code is refused, the
 * mailed code is accepted, and a second form opened at once keeps its send button disabled and
 * mails nothing.
 */
using System;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace SolraVia.Tests
{
    public class OtpMailTests
    {
        [Fact]
        public void MailedCodeIsAcceptedAndNotResentDuringCountdown()
        {
            // new SmtpClient().Port reads the test process's mailSettings, the same source
            // MailHelper's client uses, so the sink listens where the form sends.
            using (var sink = new SmtpSink(new SmtpClient().Port))
            {
                string mail = null;
                Form form = Program.CreateForm(new[] { "otp", "khach@example.com", "Công ty ABC" });
                var driver = new Driver();
                // The first step returns false until a mail arrives, so the codes are typed only
                // after the form has sent one.
                DialogResult result = driver.Show(form,
                    () => sink.Mails.TryTake(out mail),
                    () => Type(form, "0000") && Driver.Click(form, "B_OK"),
                    () => Type(form, Regex.Match(Body(mail), @"\b\d{4}\b").Value) && Driver.Click(form, "B_OK"));

                Assert.Contains("To: khach@example.com", mail);
                Assert.Contains("Công ty ABC", Body(mail));
                Assert.Equal(new[] { "Mã OTP không hợp lệ hoặc đã hết hạn!", "Xác thực thành công!" }, driver.Messages);
                Assert.Equal(DialogResult.OK, result);

                Form second = Program.CreateForm(new[] { "otp", "khach@example.com", "Công ty ABC" });
                bool sendEnabled = true;
                new Driver().Show(second, () =>
                {
                    sendEnabled = Driver.Find<Button>(second, "B_Gui").Enabled;
                    return Driver.Click(second, "B_Cancel");
                });
                Assert.False(sendEnabled);
                // Waits one second to show the second form mailed nothing.
                Assert.False(sink.Mails.TryTake(out _, 1000));
            }
        }

        private static bool Type(Form form, string code)
        {
            for (int i = 0; i < 4; i++)
                Driver.Find<TextBox>(form, "T_" + (i + 1)).Text = code[i].ToString();
            return true;
        }

        private static string Body(string mail)
        {
            // The body follows the first blank line and is decoded as base64 UTF-8 text.
            string body = mail.Substring(mail.IndexOf("\r\n\r\n") + 4);
            return Encoding.UTF8.GetString(Convert.FromBase64String(body.Replace("\r\n", "")));
        }
    }
}
