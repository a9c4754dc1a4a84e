using System;
using System.Security.Cryptography.X509Certificates;
namespace SolraVia.Service
{
    public static class TokenHelper
    {
        /// <summary>
        /// Writes the issued certificate (base64) into the user's store, where the token's key
        /// pair is. False when the text is not a certificate.
        /// </summary>
        public static bool WriteCertToToken(string pkcs7)
        {
            X509Certificate2 cert;
            try
            {
                cert = new X509Certificate2(Convert.FromBase64String(pkcs7));
            }
            catch (Exception)
            {
                return false;
            }
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Add(cert);
            store.Close();
            return true;
        }
    }
}
