/*
 * Builds one of two forms from the command line, shows it modally and prints its DialogResult, so
 * a calling process can read the outcome from standard output.
 */
using System;
using System.IO;
using System.Windows.Forms;
namespace SolraVia
{
    public static class Program
    {
        /// <summary>
        /// otp EMAIL COMPANY | sign FILE.pdf SERIAL [CERT.cer]
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            using (Form form = CreateForm(args))
                Console.WriteLine(form.ShowDialog());
        }

        public static Form CreateForm(string[] args)
        {
            if (args[0] == "otp")
                return new frmOTPMail(args[1], args[2]);
            // A fourth argument, a certificate file, selects hand-over mode; any first word but
            // otp means signing.
            bool handOver = args.Length > 3;
            return new frmSignPDF("", "", Convert.ToBase64String(File.ReadAllBytes(args[1])), args[2],
                mode: handOver ? frmSignPDF.Mode.HandOverMinutes : frmSignPDF.Mode.RegistForm,
                pkcs7: handOver ? Convert.ToBase64String(File.ReadAllBytes(args[3])) : "");
        }
    }
}
