/*
 * Sends a caller-supplied one-time code by SMTP as a UTF-8 mail addressed to the customer's
 * company; the 30-second validity stated in the body is not enforced here.
 */
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;
namespace SolraVia.Service
{
    public class MailHelper
    {
        /// <summary>
        /// Host, port and sender come from system.net/mailSettings in App.config.
        /// </summary>
        public async Task SendOtpEmailAsync(string email, string companyName, string otp)
        {
            using (SmtpClient client = new SmtpClient())
            using (MailMessage message = new MailMessage())
            {
                message.To.Add(email);
                message.Subject = "Mã xác thực Email";
                // UTF-8 for subject and body keeps the Vietnamese diacritics intact.
                message.SubjectEncoding = Encoding.UTF8;
                message.Body = $"Kính gửi Quý khách {companyName},\r\n\r\nMã xác thực Email của Quý khách là: {otp}\r\nMã có hiệu lực trong 30 giây.";
                message.BodyEncoding = Encoding.UTF8;
                await client.SendMailAsync(message);
            }
        }
    }
}
