// Stand-in for the signing library SignLib: RFC 3161 time stamps requested from the configured
// server, and the validation data (certificates, OCSP responses, CRLs) fetched from the addresses
// that the certificates name. BouncyCastle does the ASN.1 and the cryptography.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Extension;
using SignLib.Asic;
using SignLib.Xml;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;

namespace SignLib.Timestamping
{
    internal static class Tsa
    {
        private static readonly string[] hashOids = { TspAlgorithms.Sha256, TspAlgorithms.Sha384, TspAlgorithms.Sha512 };

        internal static BcCertificate ToBouncyCastle(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            return new X509CertificateParser().ReadCertificate(certificate.RawData);
        }

        // A time stamp token over the data, checked against the request (nonce, imprint, policy).
        internal static byte[] Request(TimestampSettings settings, byte[] data)
        {
            byte[] hash = Xades.Hash(Xades.HashName(settings.HashAlgorithm), data);
            var generator = new TimeStampRequestGenerator();
            generator.SetCertReq(true);
            if (settings.PolicyOid != null) generator.SetReqPolicy(settings.PolicyOid.Value);
            string oid = hashOids[(int)settings.HashAlgorithm];
            TimeStampRequest request = settings.UseNonce ? generator.Generate(oid, hash, new BigInteger(63, new SecureRandom())) : generator.Generate(oid, hash);
            var response = new TimeStampResponse(Http.Send(settings.ServerUrl, "application/timestamp-query", request.GetEncoded(), settings.UserName, settings.Password));
            if (response.TimeStampToken == null)
                throw new CryptographicException("The time stamp server refused the request: " + (response.GetStatusString() ?? "status " + response.Status) + ".");
            try
            {
                response.Validate(request);
            }
            catch (TspException ex)
            {
                throw new CryptographicException("The answer of the time stamp server is not valid: " + ex.Message);
            }
            return response.TimeStampToken.GetEncoded();
        }

        internal static void AddTimestamp(XmlElement unsigned, string ns, string name, byte[] token)
        {
            XmlElement timestamp = Xades.Add(unsigned, ns, name);
            Xades.Add(timestamp, Xades.DsNs, "CanonicalizationMethod").SetAttribute("Algorithm", Xades.ExcC14N);
            Xades.Add(timestamp, Xades.XadesNs, "EncapsulatedTimeStamp", Convert.ToBase64String(token));
        }

        internal static byte[] TokenOf(XmlElement timestamp)
        {
            return Convert.FromBase64String(Xades.Path(timestamp, "xades:EncapsulatedTimeStamp").InnerText.Trim());
        }

        internal static TimeStampToken Parse(byte[] token)
        {
            return new TimeStampToken(new CmsSignedData(token));
        }

        internal static BcCertificate SignerOf(TimeStampToken token)
        {
            foreach (BcCertificate certificate in token.GetCertificates("Collection").GetMatches(token.SignerID)) return certificate;
            throw new CryptographicException("The time stamp has no certificate of its authority.");
        }

        // The .NET name of the imprint's hash algorithm.
        internal static string HashNameOf(TimeStampToken token)
        {
            switch (token.TimeStampInfo.MessageImprintAlgOid)
            {
                case "1.3.14.3.2.26": return "SHA1";
                case "2.16.840.1.101.3.4.2.2": return "SHA384";
                case "2.16.840.1.101.3.4.2.3": return "SHA512";
                case "2.16.840.1.101.3.4.2.1": return "SHA256";
                default: throw new CryptographicException("The hash algorithm of the time stamp is not supported.");
            }
        }

        // True when the token is signed by its authority and stamps the data.
        internal static bool Verify(byte[] token, byte[] data)
        {
            try
            {
                TimeStampToken parsed = Parse(token);
                parsed.Validate(SignerOf(parsed));
                return Convert.ToBase64String(parsed.TimeStampInfo.GetMessageImprintDigest()) == Convert.ToBase64String(Xades.Hash(HashNameOf(parsed), data));
            }
            catch (Exception ex) when (ex is TspException || ex is CmsException || ex is CryptographicException || ex is ArgumentException || ex is IOException)
            {
                return false;
            }
        }
    }

    internal static class Http
    {
        // GET without a body, POST with it; an HTTP error ends with the server's answer.
        internal static byte[] Send(Uri url, string contentType, byte[] body, string userName, string password)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = body == null ? "GET" : "POST";
            request.Timeout = 30000;
            if (!string.IsNullOrEmpty(userName))
                request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password));
            try
            {
                if (body != null)
                {
                    request.ContentType = contentType;
                    using (var stream = request.GetRequestStream()) stream.Write(body, 0, body.Length);
                }
                using (var response = request.GetResponse())
                    return read(response);
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                var response = (HttpWebResponse)ex.Response;
                string text = Encoding.UTF8.GetString(read(response)).Trim();
                throw new WebException("The server " + url.GetLeftPart(UriPartial.Path) + " answered " + (int)response.StatusCode + " " + response.StatusDescription + (text.Length > 0 && text.Length < 300 ? ": " + text.TrimEnd('.') : "") + ".");
            }
        }

        private static byte[] read(WebResponse response)
        {
            using (var stream = response.GetResponseStream())
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }

    // The certificates and revocation data of a signature (CertificateValues, RevocationValues),
    // as the LtvLevel and MaxCrlSize of the signature ask.
    internal class ValidationData
    {
        private readonly AsicSignature signature;
        private readonly List<BcCertificate> certificates = new List<BcCertificate>();
        private readonly List<byte[]> crls = new List<byte[]>();
        private readonly List<byte[]> ocspResponses = new List<byte[]>();

        internal ValidationData(AsicSignature signature)
        {
            this.signature = signature;
        }

        internal void AddTimestamp(byte[] token)
        {
            TimeStampToken parsed = Tsa.Parse(token);
            BcCertificate signer = Tsa.SignerOf(parsed);
            certificates.Add(signer);
            AddChain(signer);
        }

        // The issuers of the certificate, found through its CA issuers address, and the revocation
        // data of each certificate that is not self-signed.
        internal void AddChain(BcCertificate certificate)
        {
            for (int depth = 0; depth < 10 && !certificate.IssuerDN.Equivalent(certificate.SubjectDN); depth++)
            {
                string issuerUrl = accessUrl(certificate, "1.3.6.1.5.5.7.48.2");
                if (issuerUrl == null) return;
                BcCertificate issuer = new X509CertificateParser().ReadCertificate(Http.Send(new Uri(issuerUrl), null, null, null, null));
                addRevocationData(certificate, issuer);
                if (!certificates.Exists(c => c.Equals(issuer))) certificates.Add(issuer);
                certificate = issuer;
            }
        }

        private void addRevocationData(BcCertificate certificate, BcCertificate issuer)
        {
            string ocspUrl = accessUrl(certificate, "1.3.6.1.5.5.7.48.1");
            XadesLtvLevel level = signature.LtvLevel;
            bool ocsp = level == XadesLtvLevel.IncludeCrlAndOcspResponses || level == XadesLtvLevel.IncludeOcspResponses;
            bool crl = level == XadesLtvLevel.IncludeCrlAndOcspResponses || level == XadesLtvLevel.IncludeCrlResponses
                || level == XadesLtvLevel.IncludeOcspResponses && ocspUrl == null;
            if (ocsp && ocspUrl != null)
            {
                var generator = new OcspReqGenerator();
                generator.AddRequest(new CertificateID(CertificateID.HashSha1, issuer, certificate.SerialNumber));
                byte[] answer = Http.Send(new Uri(ocspUrl), "application/ocsp-request", generator.Generate().GetEncoded(), null, null);
                var response = new OcspResp(answer);
                if (response.Status != OcspRespStatus.Successful) throw new CryptographicException("The OCSP responder " + ocspUrl + " refused the request (status " + response.Status + ").");
                ocspResponses.Add(answer);
            }
            if (crl)
            {
                foreach (string url in crlUrls(certificate))
                {
                    byte[] data = Http.Send(new Uri(url), null, null, null, null);
                    if (data.Length <= signature.MaxCrlSize && !crls.Exists(c => Convert.ToBase64String(c) == Convert.ToBase64String(data))) crls.Add(data);
                }
            }
        }

        private static string accessUrl(BcCertificate certificate, string method)
        {
            Asn1OctetString extension = certificate.GetExtensionValue(X509Extensions.AuthorityInfoAccess);
            if (extension == null) return null;
            foreach (AccessDescription description in AuthorityInformationAccess.GetInstance(X509ExtensionUtilities.FromExtensionValue(extension)).GetAccessDescriptions())
                if (description.AccessMethod.Id == method && description.AccessLocation.TagNo == GeneralName.UniformResourceIdentifier)
                    return DerIA5String.GetInstance(description.AccessLocation.Name).GetString();
            return null;
        }

        private static List<string> crlUrls(BcCertificate certificate)
        {
            var urls = new List<string>();
            Asn1OctetString extension = certificate.GetExtensionValue(X509Extensions.CrlDistributionPoints);
            if (extension == null) return urls;
            foreach (DistributionPoint point in CrlDistPoint.GetInstance(X509ExtensionUtilities.FromExtensionValue(extension)).GetDistributionPoints())
                if (point.DistributionPointName != null && point.DistributionPointName.PointType == DistributionPointName.FullName)
                    foreach (GeneralName name in GeneralNames.GetInstance(point.DistributionPointName.Name).GetNames())
                        if (name.TagNo == GeneralName.UniformResourceIdentifier) urls.Add(DerIA5String.GetInstance(name.Name).GetString());
            return urls;
        }

        // CertificateValues and RevocationValues, as children of the element.
        internal void Write(XmlElement parent)
        {
            XmlElement values = Xades.Add(parent, Xades.XadesNs, "CertificateValues");
            foreach (BcCertificate certificate in certificates)
                Xades.Add(values, Xades.XadesNs, "EncapsulatedX509Certificate", Convert.ToBase64String(certificate.GetEncoded()));
            XmlElement revocation = Xades.Add(parent, Xades.XadesNs, "RevocationValues");
            if (crls.Count > 0)
            {
                XmlElement crlValues = Xades.Add(revocation, Xades.XadesNs, "CRLValues");
                foreach (byte[] crl in crls) Xades.Add(crlValues, Xades.XadesNs, "EncapsulatedCRLValue", Convert.ToBase64String(crl));
            }
            if (ocspResponses.Count > 0)
            {
                XmlElement ocspValues = Xades.Add(revocation, Xades.XadesNs, "OCSPValues");
                foreach (byte[] response in ocspResponses) Xades.Add(ocspValues, Xades.XadesNs, "EncapsulatedOCSPValue", Convert.ToBase64String(response));
            }
        }
    }
}
