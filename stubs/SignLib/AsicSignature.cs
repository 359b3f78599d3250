// Stand-in for the signing library SignLib: ASiC-E containers with XAdES signatures (B-B, B-T,
// B-LT, B-LTA), co-signing, archive time-stamps and verification. Only the members that ASiC
// Signer uses; the serial number given to the constructor is kept and not looked at.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using SignLib.Timestamping;
using SignLib.Xml;

namespace SignLib.Asic
{
    public class AsicSignature
    {
        private readonly string serialNumber;
        private string policyIdentifier, policyDigestAlgorithm, policyUrl;
        private byte[] policyDigest;

        public AsicSignature(string serialNumber)
        {
            this.serialNumber = serialNumber;
        }

        public X509Certificate2 DigitalSignatureCertificate { get; set; }
        public HashAlgorithm HashAlgorithm { get; set; }
        public XadesSignatureStandard SignatureStandard { get; set; }
        public TimestampSettings TimeStamping { get; set; }
        public XadesLtvLevel LtvLevel { get; set; }
        // In bytes: a larger CRL is left out of the validation data.
        public int MaxCrlSize { get; set; }
        public XadesCommitmentType CommitmentType { get; set; }
        public XadesProductionPlace SignatureProductionPlace { get; set; }

        public void SetSignaturePolicyInformation(string identifier, byte[] digest, string digestAlgorithm, string url)
        {
            policyIdentifier = identifier;
            policyDigest = digest;
            policyDigestAlgorithm = digestAlgorithm;
            policyUrl = url;
        }

        public void CreateContainer(string[] files, string outputFile)
        {
            var container = new AsicContainer();
            foreach (string file in files)
                container.Files.Add(new KeyValuePair<string, byte[]>(Path.GetFileName(file), File.ReadAllBytes(file)));
            sign(container);
            File.WriteAllBytes(outputFile, container.ToArray());
        }

        public byte[] CreateContainer(Dictionary<string, byte[]> files)
        {
            var container = new AsicContainer();
            foreach (var file in files) container.Files.Add(file);
            sign(container);
            return container.ToArray();
        }

        public void AddSignature(string input, string output)
        {
            var container = AsicContainer.Read(input);
            sign(container);
            File.WriteAllBytes(output, container.ToArray());
        }

        // Every signature that already has an archive time-stamp gets the validation data of its
        // last one and a new archive time-stamp; the other signatures stay as they are.
        public void AddArchiveTimestamp(string input, string output)
        {
            var container = AsicContainer.Read(input);
            foreach (var entry in container.SignatureEntries())
            {
                XmlDocument document = Xades.Load(entry.Value);
                bool changed = false;
                foreach (XmlElement signature in Xades.Signatures(document))
                {
                    XmlElement unsigned = Xades.Path(signature, "ds:Object", "xades:QualifyingProperties", "xades:UnsignedProperties", "xades:UnsignedSignatureProperties");
                    var archives = Xades.Children(unsigned, Xades.Xades141Ns, "ArchiveTimeStamp");
                    if (archives.Count == 0) continue;
                    var data = new ValidationData(this);
                    data.AddTimestamp(Tsa.TokenOf(archives[archives.Count - 1]));
                    data.Write(Xades.Add(unsigned, Xades.Xades141Ns, "TimeStampValidationData"));
                    addArchiveTimestamp(signature, unsigned, container);
                    changed = true;
                }
                if (changed) container.SetMetaInf(entry.Key, Xades.Save(document));
            }
            File.WriteAllBytes(output, container.ToArray());
        }

        public int GetNumberOfSignatures(string container)
        {
            return signatures(AsicContainer.Read(container)).Count;
        }

        // True only when every signature is valid and covers every file of the container.
        public bool VerifyDigitalSignature(string container)
        {
            var asic = AsicContainer.Read(container);
            var list = signatures(asic);
            return list.Count > 0 && list.All(signature => isValid(signature, asic));
        }

        // True when a valid signature of the container was made with the certificate.
        public bool VerifyDigitalSignature(string container, X509Certificate2 certificate)
        {
            var asic = AsicContainer.Read(container);
            foreach (XmlElement signature in signatures(asic))
            {
                var signer = Xades.KeyInfoCertificate(signature);
                if (signer != null && signer.Thumbprint == certificate.Thumbprint && isValid(signature, asic)) return true;
            }
            return false;
        }

        public X509Certificate2 GetDigitalSignatureCertificate(string container, int index)
        {
            var certificate = Xades.KeyInfoCertificate(signatures(AsicContainer.Read(container))[index]);
            if (certificate == null) throw new CryptographicException("The signature has no certificate.");
            return certificate;
        }

        private static List<XmlElement> signatures(AsicContainer container)
        {
            var list = new List<XmlElement>();
            foreach (var entry in container.SignatureEntries()) list.AddRange(Xades.Signatures(Xades.Load(entry.Value)));
            return list;
        }

        private static bool isValid(XmlElement signature, AsicContainer container)
        {
            try
            {
                var certificate = Xades.KeyInfoCertificate(signature);
                if (certificate == null || !Xades.VerifySignatureValue(signature, certificate) || !Xades.SigningCertificateMatches(signature, certificate)) return false;
                var signedFiles = new HashSet<string>();
                foreach (XmlElement reference in Xades.Children(Xades.Path(signature, "ds:SignedInfo"), Xades.DsNs, "Reference"))
                {
                    byte[] data = Xades.ReferencedData(reference, container.GetFile);
                    if (data == null) return false;
                    string hashName = Xades.HashNameOfUri(Xades.Path(reference, "ds:DigestMethod").GetAttribute("Algorithm"));
                    if (Xades.Path(reference, "ds:DigestValue").InnerText.Trim() != Convert.ToBase64String(Xades.Hash(hashName, data))) return false;
                    if (!reference.GetAttribute("URI").StartsWith("#")) signedFiles.Add(Uri.UnescapeDataString(reference.GetAttribute("URI")));
                }
                if (!container.Files.All(file => signedFiles.Contains(file.Key))) return false;

                XmlElement unsigned = Xades.Path(signature, "ds:Object", "xades:QualifyingProperties", "xades:UnsignedProperties", "xades:UnsignedSignatureProperties");
                foreach (XmlElement timestamp in Xades.Children(unsigned, Xades.XadesNs, "SignatureTimeStamp"))
                    if (!Tsa.Verify(Tsa.TokenOf(timestamp), Xades.Canonicalize(Xades.Path(signature, "ds:SignatureValue"), canonicalizationOf(timestamp)))) return false;
                foreach (XmlElement timestamp in Xades.Children(unsigned, Xades.Xades141Ns, "ArchiveTimeStamp"))
                    if (!Tsa.Verify(Tsa.TokenOf(timestamp), ArchiveInput(signature, timestamp, container.GetFile, canonicalizationOf(timestamp)))) return false;
                return true;
            }
            catch (CryptographicException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        private static string canonicalizationOf(XmlElement timestamp)
        {
            XmlElement method = Xades.Path(timestamp, "ds:CanonicalizationMethod");
            return method == null ? "http://www.w3.org/TR/2001/REC-xml-c14n-20010315" : method.GetAttribute("Algorithm");
        }

        // What an archive time-stamp covers: the signed data of every reference, the SignedInfo,
        // SignatureValue and KeyInfo, and the unsigned signature properties before the time-stamp.
        internal static byte[] ArchiveInput(XmlElement signature, XmlElement archiveTimestamp, Func<string, byte[]> getFile, string canonicalization)
        {
            using (var input = new MemoryStream())
            {
                Action<byte[]> write = data => { if (data != null) input.Write(data, 0, data.Length); };
                foreach (XmlElement reference in Xades.Children(Xades.Path(signature, "ds:SignedInfo"), Xades.DsNs, "Reference"))
                    write(Xades.ReferencedData(reference, getFile));
                foreach (string name in new[] { "SignedInfo", "SignatureValue", "KeyInfo" })
                {
                    XmlElement element = Xades.Child(signature, Xades.DsNs, name);
                    if (element != null) write(Xades.Canonicalize(element, canonicalization));
                }
                XmlElement unsigned = Xades.Path(signature, "ds:Object", "xades:QualifyingProperties", "xades:UnsignedProperties", "xades:UnsignedSignatureProperties");
                foreach (XmlElement property in Xades.Children(unsigned, null, null))
                {
                    if (property == archiveTimestamp) break;
                    write(Xades.Canonicalize(property, canonicalization));
                }
                return input.ToArray();
            }
        }

        // Adds one XAdES signature over every file of the container, in a new signature file.
        private void sign(AsicContainer container)
        {
            if (DigitalSignatureCertificate == null) throw new InvalidOperationException("The signing certificate is not set.");
            if (SignatureStandard != XadesSignatureStandard.Xades && TimeStamping == null) throw new InvalidOperationException("The time-stamped signatures need a time stamp server.");
            X509Certificate2 certificate = DigitalSignatureCertificate;
            string id = "id-" + Guid.NewGuid().ToString("N");

            var document = new XmlDocument();
            XmlElement root = document.CreateElement("asic", "XAdESSignatures", Xades.AsicNs);
            document.AppendChild(root);
            root.SetAttribute("xmlns:ds", Xades.DsNs);
            root.SetAttribute("xmlns:xades", Xades.XadesNs);
            XmlElement signature = Xades.Add(root, Xades.DsNs, "Signature");
            signature.SetAttribute("Id", id);
            XmlElement signedInfo = Xades.Add(signature, Xades.DsNs, "SignedInfo");
            Xades.Add(signedInfo, Xades.DsNs, "CanonicalizationMethod").SetAttribute("Algorithm", Xades.ExcC14N);
            Xades.Add(signedInfo, Xades.DsNs, "SignatureMethod").SetAttribute("Algorithm", Xades.SignatureUri(HashAlgorithm));
            foreach (var file in container.Files)
            {
                XmlElement reference = Xades.Add(signedInfo, Xades.DsNs, "Reference");
                reference.SetAttribute("URI", string.Join("/", file.Key.Split('/').Select(Uri.EscapeDataString)));
                Xades.AddDigest(reference, HashAlgorithm, file.Value);
            }
            XmlElement propertiesReference = Xades.Add(signedInfo, Xades.DsNs, "Reference");
            propertiesReference.SetAttribute("Type", Xades.SignedPropertiesType);
            propertiesReference.SetAttribute("URI", "#" + id + "-signedprops");
            Xades.Add(Xades.Add(propertiesReference, Xades.DsNs, "Transforms"), Xades.DsNs, "Transform").SetAttribute("Algorithm", Xades.ExcC14N);
            Xades.Add(propertiesReference, Xades.DsNs, "DigestMethod").SetAttribute("Algorithm", Xades.DigestUri(HashAlgorithm));
            Xades.Add(propertiesReference, Xades.DsNs, "DigestValue");
            Xades.Add(signature, Xades.DsNs, "SignatureValue").SetAttribute("Id", id + "-sigvalue");
            Xades.Add(Xades.Add(Xades.Add(signature, Xades.DsNs, "KeyInfo"), Xades.DsNs, "X509Data"), Xades.DsNs, "X509Certificate", Convert.ToBase64String(certificate.RawData));

            XmlElement qualifying = Xades.Add(Xades.Add(signature, Xades.DsNs, "Object"), Xades.XadesNs, "QualifyingProperties");
            qualifying.SetAttribute("Target", "#" + id);
            XmlElement signedProperties = Xades.Add(qualifying, Xades.XadesNs, "SignedProperties");
            signedProperties.SetAttribute("Id", id + "-signedprops");
            addSignedProperties(signedProperties, certificate);

            // Read back, so that every namespace declaration is an attribute of the document that
            // the digests are computed on.
            document = Xades.Load(Xades.Save(document));
            signature = Xades.Signatures(document)[0];
            signedInfo = Xades.Path(signature, "ds:SignedInfo");
            Xades.Path(signedInfo.LastChild, "ds:DigestValue").InnerText = Convert.ToBase64String(Xades.Hash(Xades.HashName(HashAlgorithm),
                Xades.Canonicalize(Xades.Find(document, id + "-signedprops"), Xades.ExcC14N)));
            using (RSA key = certificate.GetRSAPrivateKey())
            {
                if (key == null) throw new CryptographicException("The private key of the certificate cannot be used for signing (an RSA key is needed).");
                Xades.Path(signature, "ds:SignatureValue").InnerText = Convert.ToBase64String(key.SignData(Xades.Canonicalize(signedInfo, Xades.ExcC14N),
                    new HashAlgorithmName(Xades.HashName(HashAlgorithm)), RSASignaturePadding.Pkcs1));
            }

            if (SignatureStandard != XadesSignatureStandard.Xades)
            {
                XmlElement unsigned = Xades.Add(Xades.Add(Xades.Path(signature, "ds:Object", "xades:QualifyingProperties"), Xades.XadesNs, "UnsignedProperties"), Xades.XadesNs, "UnsignedSignatureProperties");
                byte[] token = Tsa.Request(TimeStamping, Xades.Canonicalize(Xades.Path(signature, "ds:SignatureValue"), Xades.ExcC14N));
                Tsa.AddTimestamp(unsigned, Xades.XadesNs, "SignatureTimeStamp", token);
                if (SignatureStandard != XadesSignatureStandard.XadesT)
                {
                    var data = new ValidationData(this);
                    data.AddChain(Tsa.ToBouncyCastle(certificate));
                    data.AddTimestamp(token);
                    data.Write(unsigned);
                }
                if (SignatureStandard == XadesSignatureStandard.XadesLTA) addArchiveTimestamp(signature, unsigned, container);
            }
            container.SetMetaInf(container.NewSignatureName(), Xades.Save(document));
        }

        private void addArchiveTimestamp(XmlElement signature, XmlElement unsigned, AsicContainer container)
        {
            if (TimeStamping == null) throw new InvalidOperationException("The archive time-stamps need a time stamp server.");
            byte[] token = Tsa.Request(TimeStamping, ArchiveInput(signature, null, container.GetFile, Xades.ExcC14N));
            Tsa.AddTimestamp(unsigned, Xades.Xades141Ns, "ArchiveTimeStamp", token);
        }

        private void addSignedProperties(XmlElement signedProperties, X509Certificate2 certificate)
        {
            XmlElement properties = Xades.Add(signedProperties, Xades.XadesNs, "SignedSignatureProperties");
            Xades.Add(properties, Xades.XadesNs, "SigningTime", DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'"));
            XmlElement cert = Xades.Add(Xades.Add(properties, Xades.XadesNs, "SigningCertificateV2"), Xades.XadesNs, "Cert");
            Xades.AddDigest(Xades.Add(cert, Xades.XadesNs, "CertDigest"), HashAlgorithm, certificate.RawData);
            var bouncyCastle = Tsa.ToBouncyCastle(certificate);
            Xades.Add(cert, Xades.XadesNs, "IssuerSerialV2", Convert.ToBase64String(new IssuerSerial(new GeneralNames(new GeneralName(bouncyCastle.IssuerDN)), new DerInteger(bouncyCastle.SerialNumber)).GetDerEncoded()));

            if (policyIdentifier != null)
            {
                XmlElement policy = Xades.Add(Xades.Add(properties, Xades.XadesNs, "SignaturePolicyIdentifier"), Xades.XadesNs, "SignaturePolicyId");
                bool isOid = System.Text.RegularExpressions.Regex.IsMatch(policyIdentifier, "^[0-9.]+$");
                XmlElement identifier = Xades.Add(Xades.Add(policy, Xades.XadesNs, "SigPolicyId"), Xades.XadesNs, "Identifier", isOid ? "urn:oid:" + policyIdentifier : policyIdentifier);
                if (isOid || policyIdentifier.StartsWith("urn:oid:", StringComparison.OrdinalIgnoreCase)) identifier.SetAttribute("Qualifier", "OIDAsURN");
                XmlElement hash = Xades.Add(policy, Xades.XadesNs, "SigPolicyHash");
                Xades.Add(hash, Xades.DsNs, "DigestMethod").SetAttribute("Algorithm", policyDigestAlgorithm == "SHA1" ? "http://www.w3.org/2000/09/xmldsig#sha1"
                    : Xades.DigestUri((HashAlgorithm)Array.IndexOf(new[] { "SHA256", "SHA384", "SHA512" }, policyDigestAlgorithm)));
                Xades.Add(hash, Xades.DsNs, "DigestValue", Convert.ToBase64String(policyDigest));
                if (policyUrl != null)
                    Xades.Add(Xades.Add(Xades.Add(policy, Xades.XadesNs, "SigPolicyQualifiers"), Xades.XadesNs, "SigPolicyQualifier"), Xades.XadesNs, "SPURI", policyUrl);
            }

            XadesProductionPlace place = SignatureProductionPlace;
            if (place != null)
            {
                XmlElement element = Xades.Add(properties, Xades.XadesNs, "SignatureProductionPlaceV2");
                string[] names = { "City", "StreetAddress", "StateOrProvince", "PostalCode", "CountryName" };
                string[] values = { place.City, place.StreetAddress, place.StateOrProvince, place.PostalCode, place.CountryName };
                for (int i = 0; i < names.Length; i++)
                    if (values[i] != null) Xades.Add(element, Xades.XadesNs, names[i], values[i]);
            }

            if (CommitmentType != XadesCommitmentType.None)
            {
                // The ETSI commitment types 1.2.840.113549.1.9.16.6.1 (proof of origin) to .6 (proof of creation).
                XmlElement indication = Xades.Add(Xades.Add(signedProperties, Xades.XadesNs, "SignedDataObjectProperties"), Xades.XadesNs, "CommitmentTypeIndication");
                Xades.Add(Xades.Add(indication, Xades.XadesNs, "CommitmentTypeId"), Xades.XadesNs, "Identifier", "urn:oid:1.2.840.113549.1.9.16.6." + (int)CommitmentType)
                    .SetAttribute("Qualifier", "OIDAsURN");
                Xades.Add(indication, Xades.XadesNs, "AllSignedDataObjects");
            }
        }
    }
}
