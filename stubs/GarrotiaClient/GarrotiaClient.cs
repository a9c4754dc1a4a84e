// Stand-in for GarrotiaClient, the client library of the registration server, which can't be had.
// It keeps what the server would keep in the working folder: reported serials in
// CertImported.txt, uploaded files under Uploads/<tax code>/<request>/.
using System;
using System.Collections.Generic;
using System.IO;

namespace GarrotiaClient
{
    public class MainConnect
    {
        public MainConnect(object secureString)
        {
        }

        public void UpdateCertImported(string serial)
        {
            File.AppendAllText("CertImported.txt", serial + Environment.NewLine);
        }
    }

    public class UploadFileHelper
    {
        public UploadFileHelper(object secureString)
        {
        }

        public void UploadFiles(string customerType, string reqId, string taxcode, List<string> filePaths, List<KeyValuePair<string, string>> base64Files, string flag)
        {
            string folder = Path.Combine("Uploads", taxcode, reqId);
            Directory.CreateDirectory(folder);
            foreach (string path in filePaths)
                File.Copy(path, Path.Combine(folder, Path.GetFileName(path)), true);
            foreach (var file in base64Files)
                File.WriteAllBytes(Path.Combine(folder, file.Key), Convert.FromBase64String(file.Value));
        }
    }
}

namespace GarrotiaClient.Class
{
    public static class Util
    {
        /// <summary>
        /// The server's clock; here the local one.
        /// </summary>
        public static DateTime GetTimeNow()
        {
            return DateTime.Now;
        }
    }
}
