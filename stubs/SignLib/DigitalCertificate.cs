// Stand-in for the signing library SignLib: loading a signing certificate from a PFX file and
// reading its qualified certificate statement.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;

namespace SignLib.Certificates
{
    public static class DigitalCertificate
    {
        // A software key does not use it; a smart card key would be unlocked with it.
        public static string SmartCardPin { get; set; }

        public static X509Certificate2 LoadCertificate(string file, string password)
        {
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                throw new FileNotFoundException("The PFX file does not exist: " + file);
            return LoadCertificate(File.ReadAllBytes(file), password);
        }

        public static X509Certificate2 LoadCertificate(byte[] data, string password)
        {
            try
            {
                return new X509Certificate2(data, password ?? string.Empty, X509KeyStorageFlags.Exportable);
            }
            catch (CryptographicException ex)
            {
                throw new CryptographicException("The PFX file cannot be opened: the password is not correct or the file is not a valid PFX file (" + ex.Message + ").", ex);
            }
        }

        // The QC statements extension (1.3.6.1.5.5.7.1.3) with the QcCompliance statement (0.4.0.1862.1.1).
        public static bool IsQualifiedCertificate(X509Certificate2 certificate)
        {
            try
            {
                foreach (X509Extension extension in certificate.Extensions)
                {
                    if (extension.Oid.Value != "1.3.6.1.5.5.7.1.3") continue;
                    foreach (Asn1Encodable statement in (Asn1Sequence)Asn1Object.FromByteArray(extension.RawData))
                        if (((DerObjectIdentifier)((Asn1Sequence)statement)[0]).Id == "0.4.0.1862.1.1") return true;
                }
            }
            catch { }
            return false;
        }
    }
}
