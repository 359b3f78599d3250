// Stand-in for the signing library SignLib: the XAdES signature of an ASiC-E container, made and
// verified with the XML canonicalization of System.Security and the keys of X509Certificate2.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace SignLib.Xml
{
    internal static class Xades
    {
        internal const string DsNs = "http://www.w3.org/2000/09/xmldsig#";
        internal const string XadesNs = "http://uri.etsi.org/01903/v1.3.2#";
        internal const string Xades141Ns = "http://uri.etsi.org/01903/v1.4.1#";
        internal const string AsicNs = "http://uri.etsi.org/02918/v1.2.1#";
        internal const string ExcC14N = "http://www.w3.org/2001/10/xml-exc-c14n#";
        internal const string SignedPropertiesType = "http://uri.etsi.org/01903#SignedProperties";

        private static readonly string[] hashNames = { "SHA256", "SHA384", "SHA512" };
        private static readonly string[] digestUris = { "http://www.w3.org/2001/04/xmlenc#sha256", "http://www.w3.org/2001/04/xmldsig-more#sha384", "http://www.w3.org/2001/04/xmlenc#sha512" };
        private static readonly string[] signatureUris = { "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256", "http://www.w3.org/2001/04/xmldsig-more#rsa-sha384", "http://www.w3.org/2001/04/xmldsig-more#rsa-sha512" };

        internal static string HashName(HashAlgorithm algorithm) { return hashNames[(int)algorithm]; }
        internal static string DigestUri(HashAlgorithm algorithm) { return digestUris[(int)algorithm]; }
        internal static string SignatureUri(HashAlgorithm algorithm) { return signatureUris[(int)algorithm]; }

        // The hash name (SHA1, SHA256...) of a digest or signature method URI.
        internal static string HashNameOfUri(string uri)
        {
            if (uri == null) throw new CryptographicException("The algorithm is missing.");
            string name = uri.Substring(uri.LastIndexOf('#') + 1).ToUpperInvariant();
            if (name.StartsWith("RSA-")) name = name.Substring(4);
            if (name == "SHA1" || Array.IndexOf(hashNames, name) >= 0) return name;
            throw new CryptographicException("The algorithm is not supported: " + uri);
        }

        internal static byte[] Hash(string hashName, byte[] data)
        {
            using (var algorithm = System.Security.Cryptography.HashAlgorithm.Create(hashName))
                return algorithm.ComputeHash(data);
        }

        // The canonical form of an element as it stands in its document: the namespaces declared
        // on its ancestors are carried to it first, so that both canonicalizations see them.
        internal static byte[] Canonicalize(XmlElement element, string algorithm)
        {
            var document = new XmlDocument { PreserveWhitespace = true };
            var copy = (XmlElement)document.ImportNode(element, true);
            for (XmlNode node = element.ParentNode; node is XmlElement; node = node.ParentNode)
                foreach (XmlAttribute attribute in node.Attributes)
                    if ((attribute.Prefix == "xmlns" || attribute.Name == "xmlns") && !copy.HasAttribute(attribute.Name))
                        copy.SetAttributeNode(document.CreateAttribute(attribute.Prefix, attribute.LocalName, attribute.NamespaceURI)).Value = attribute.Value;
            document.AppendChild(copy);
            Transform transform;
            switch (algorithm)
            {
                case ExcC14N: transform = new XmlDsigExcC14NTransform(); break;
                case ExcC14N + "WithComments": transform = new XmlDsigExcC14NTransform(true); break;
                case "http://www.w3.org/TR/2001/REC-xml-c14n-20010315": transform = new XmlDsigC14NTransform(); break;
                case "http://www.w3.org/TR/2001/REC-xml-c14n-20010315#WithComments": transform = new XmlDsigC14NTransform(true); break;
                default: throw new CryptographicException("The canonicalization method is not supported: " + algorithm);
            }
            transform.LoadInput(document);
            using (var stream = (Stream)transform.GetOutput(typeof(Stream)))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        internal static XmlElement Child(XmlNode parent, string ns, string name)
        {
            if (parent == null) return null;
            foreach (XmlNode node in parent.ChildNodes)
                if (node is XmlElement && node.LocalName == name && node.NamespaceURI == ns) return (XmlElement)node;
            return null;
        }

        internal static List<XmlElement> Children(XmlNode parent, string ns, string name)
        {
            var list = new List<XmlElement>();
            if (parent != null)
                foreach (XmlNode node in parent.ChildNodes)
                    if (node is XmlElement && (name == null || node.LocalName == name && node.NamespaceURI == ns)) list.Add((XmlElement)node);
            return list;
        }

        internal static XmlElement Path(XmlNode parent, params string[] names)
        {
            // Each name is "ds:Name" or "xades:Name" (or "v141:Name").
            foreach (string name in names)
            {
                string[] parts = name.Split(':');
                parent = Child(parent, parts[0] == "ds" ? DsNs : parts[0] == "v141" ? Xades141Ns : XadesNs, parts[1]);
            }
            return (XmlElement)parent;
        }

        internal static XmlElement Find(XmlDocument document, string id)
        {
            foreach (XmlElement element in document.SelectNodes("//*[@Id or @ID or @id]"))
                if (element.GetAttribute("Id") == id || element.GetAttribute("ID") == id || element.GetAttribute("id") == id) return element;
            return null;
        }

        internal static XmlElement Add(XmlElement parent, string ns, string name, string text = null)
        {
            string prefix = ns == DsNs ? "ds" : ns == Xades141Ns ? "xadesv141" : "xades";
            var element = parent.OwnerDocument.CreateElement(prefix, name, ns);
            if (text != null) element.InnerText = text;
            parent.AppendChild(element);
            return element;
        }

        internal static void AddDigest(XmlElement parent, HashAlgorithm algorithm, byte[] data)
        {
            Add(parent, DsNs, "DigestMethod").SetAttribute("Algorithm", DigestUri(algorithm));
            Add(parent, DsNs, "DigestValue", Convert.ToBase64String(Hash(HashName(algorithm), data)));
        }

        internal static XmlDocument Load(byte[] data)
        {
            var document = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
            using (var stream = new MemoryStream(data)) document.Load(stream);
            return document;
        }

        internal static byte[] Save(XmlDocument document)
        {
            using (var memory = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(memory, new XmlWriterSettings { Encoding = new UTF8Encoding(false) })) document.Save(writer);
                return memory.ToArray();
            }
        }

        internal static List<XmlElement> Signatures(XmlDocument document)
        {
            var list = new List<XmlElement>();
            foreach (XmlElement element in document.GetElementsByTagName("Signature", DsNs)) list.Add(element);
            return list;
        }

        // The data that a reference names: a file of the container, or an element of the
        // signature document after its canonicalization. Null when it is not there.
        internal static byte[] ReferencedData(XmlElement reference, Func<string, byte[]> getFile)
        {
            string uri = reference.GetAttribute("URI");
            if (uri.StartsWith("#"))
            {
                XmlElement target = Find(reference.OwnerDocument, uri.Substring(1));
                if (target == null) return null;
                string algorithm = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
                foreach (XmlElement transform in Children(Path(reference, "ds:Transforms"), DsNs, "Transform"))
                    algorithm = transform.GetAttribute("Algorithm");
                return Canonicalize(target, algorithm);
            }
            return getFile(Uri.UnescapeDataString(uri));
        }

        internal static X509Certificate2 KeyInfoCertificate(XmlElement signature)
        {
            XmlElement data = Path(signature, "ds:KeyInfo", "ds:X509Data", "ds:X509Certificate");
            return data == null ? null : new X509Certificate2(Convert.FromBase64String(data.InnerText.Trim()));
        }

        // True when the digest of the SigningCertificate(V2) property is the digest of the certificate.
        internal static bool SigningCertificateMatches(XmlElement signature, X509Certificate2 certificate)
        {
            XmlElement properties = Path(signature, "ds:Object", "xades:QualifyingProperties", "xades:SignedProperties", "xades:SignedSignatureProperties");
            XmlElement signingCertificate = Path(properties, "xades:SigningCertificateV2") ?? Path(properties, "xades:SigningCertificate");
            foreach (XmlElement cert in Children(signingCertificate, XadesNs, "Cert"))
            {
                XmlElement digest = Path(cert, "xades:CertDigest");
                string hashName = HashNameOfUri(Path(digest, "ds:DigestMethod").GetAttribute("Algorithm"));
                if (Path(digest, "ds:DigestValue").InnerText.Trim() == Convert.ToBase64String(Hash(hashName, certificate.RawData))) return true;
            }
            return false;
        }

        internal static bool VerifySignatureValue(XmlElement signature, X509Certificate2 certificate)
        {
            XmlElement signedInfo = Path(signature, "ds:SignedInfo");
            string hashName = HashNameOfUri(Path(signedInfo, "ds:SignatureMethod").GetAttribute("Algorithm"));
            byte[] canonical = Canonicalize(signedInfo, Path(signedInfo, "ds:CanonicalizationMethod").GetAttribute("Algorithm"));
            byte[] value = Convert.FromBase64String(Path(signature, "ds:SignatureValue").InnerText.Trim());
            using (RSA key = certificate.GetRSAPublicKey())
                return key.VerifyData(canonical, value, new HashAlgorithmName(hashName), RSASignaturePadding.Pkcs1);
        }
    }
}
