/*
 * Opens a ZIP-based ASiC-E container, splits its entries into content files and XAdES signature
 * documents under META-INF, and verifies each ds:Signature against the content. Open wraps read so
 * that a failure becomes Error rather than an exception. read fills Files before any signature is
 * checked, because readSignature and its helpers look files up by name through GetFile.
 * readSignature checks the reference digests, the RSA value over the canonical SignedInfo and the
 * signing certificate digest, reads the XAdES properties and time stamps, and folds every failure
 * into one error text. The static helpers path, children and canonicalize provide the
 * namespace-aware navigation and C14N work that all these checks share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Tsp;

namespace ASiCViewer
{
    /// <summary>One time stamp of a signature: its time and authority, whether its token is intact and whether its imprint matches what it stamps.</summary>
    public class TimestampDetails
    {
        public string Error;                // The time stamp cannot be read
        public bool TokenValid;             // The token is signed by its authority and not altered
        public bool? CoversSignature;       // The imprint matches what it stamps; null when that cannot be computed
        public string CoverageError;        // Why the imprint could not be checked
        public DateTime Time;
        public string Authority;
    }

    /// <summary>
    /// Reads an ASiC-E container: its files, and one SignerInformations for each XAdES signature, verified against the
    /// files. Error is set when the file cannot be read as an ASiC-E container with XAdES signatures.
    /// </summary>
    public class ContainerReader
    {
        /// <summary>
        /// path maps the ds prefix to the XML Signature namespace and every other prefix to XAdES
        /// 1.3.2. The XAdES 1.4.1 namespace is reached only through children, and c14n is the
        /// inclusive canonicalization used when no method is named.
        /// </summary>
        const string dsNs = "http://www.w3.org/2000/09/xmldsig#";
        const string xadesNs = "http://uri.etsi.org/01903/v1.3.2#";
        const string xades141Ns = "http://uri.etsi.org/01903/v1.4.1#";
        const string c14n = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";

        public string Path;
        public string Error;
        /// <summary>
        /// Content files in archive order, keyed by their full ZIP name; GetFile returns the first
        /// entry whose name matches.
        /// </summary>
        public readonly List<KeyValuePair<string, byte[]>> Files = new List<KeyValuePair<string, byte[]>>();
        public readonly List<SignerInformations> Signers = new List<SignerInformations>();

        /// <summary>Every signature is valid and covers every file of the container.</summary>
        public bool IsValid
        {
            // A container with no signers is never valid, and a signer whose signature is valid
            // but leaves a file unsigned still makes the whole container invalid.
            get { return Error == null && Signers.Count > 0 && Signers.All(s => s.SignatureValid && s.UnsignedFiles.Count == 0); }
        }

        public string Status
        {
            get
            {
                if (Error != null) return StringEN.containerNotValidStatus + Error;
                if (!IsValid) return StringEN.containerNotValidStatus + StringEN.containerNotValid;
                return string.Format(StringEN.containerValid, Signers.Count, Files.Count);
            }
        }

        public byte[] GetFile(string name)
        {
            foreach (var file in Files)
                if (file.Key == name) return file.Value;
            return null;
        }

        /// <summary>
        /// Never throws: any exception from read becomes Error, and Files and Signers keep whatever
        /// was added before the failure.
        /// </summary>
        public static ContainerReader Open(string path)
        {
            var reader = new ContainerReader { Path = path };
            try
            {
                reader.read();
            }
            catch (Exception ex)
            {
                reader.Error = ex.Message;
            }
            return reader;
        }

        void read()
        {
            if (!File.Exists(Path)) throw new FileNotFoundException(StringEN.fileNotFound + Path);
            string mimeType = null;
            var signatureFiles = new List<KeyValuePair<string, byte[]>>();
            bool hasCades = false;
            ZipArchive zip;
            try
            {
                zip = ZipFile.OpenRead(Path);
            }
            catch (InvalidDataException ex)
            {
                // Only a corrupt or non-ZIP archive is translated here; other errors, such as
                // denied access, reach Open unchanged.
                throw new InvalidDataException(StringEN.notZipFile + ex.Message);
            }
            using (zip)
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    // Directory entries end with a slash and have no content.
                    if (entry.FullName.EndsWith("/")) continue;
                    byte[] data;
                    using (var stream = entry.Open())
                    using (var memory = new MemoryStream())
                    {
                        stream.CopyTo(memory);
                        data = memory.ToArray();
                    }
                    string name = entry.FullName;
                    // Entries are classified in this order: the mimetype entry, then anything
                    // outside META-INF as content, then a .p7s under META-INF, which only flags
                    // CAdES, then an .xml whose name contains signatures as a XAdES document. Any
                    // other META-INF entry is ignored.
                    if (name == "mimetype") mimeType = Encoding.ASCII.GetString(data).Trim();
                    else if (!name.StartsWith("META-INF/", StringComparison.OrdinalIgnoreCase)) Files.Add(new KeyValuePair<string, byte[]>(name, data));
                    else if (name.EndsWith(".p7s", StringComparison.OrdinalIgnoreCase)) hasCades = true;
                    else if (name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) && name.IndexOf("signatures", StringComparison.OrdinalIgnoreCase) >= 0)
                        signatureFiles.Add(new KeyValuePair<string, byte[]>(name, data));
                }
            }
            // These checks run after the whole archive has been read: a missing mimetype, the
            // ASiC-S type or no XAdES document each abort, and the last message says whether a
            // CAdES signature was seen instead.
            if (mimeType == null) throw new InvalidDataException(StringEN.notAsicContainer + StringEN.noMimeType);
            if (mimeType == "application/vnd.etsi.asic-s+zip") throw new NotSupportedException(StringEN.asicSNotSupported);
            if (signatureFiles.Count == 0) throw new InvalidDataException(hasCades ? StringEN.containerCades : StringEN.containerNotSigned);

            foreach (var signatureFile in signatureFiles)
            {
                XmlDocument document;
                try
                {
                    document = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
                    using (var stream = new MemoryStream(signatureFile.Value)) document.Load(stream);
                }
                catch (XmlException ex)
                {
                    // An unparsable signature document becomes a failed signer that covers no
                    // file, so the other signature documents are still read.
                    var unreadable = new SignerInformations { SignatureFile = signatureFile.Key, SignatureError = StringEN.signatureFileNotReadable + ex.Message };
                    unreadable.UnsignedFiles.AddRange(Files.Select(f => f.Key));
                    unreadable.Complete();
                    Signers.Add(unreadable);
                    continue;
                }
                // Every ds:Signature element, at any depth in the document, becomes its own
                // signer.
                foreach (XmlElement signature in document.GetElementsByTagName("Signature", dsNs))
                    Signers.Add(readSignature(signature, signatureFile.Key));
            }
            // Reached when every signature document parsed but none of them held a ds:Signature
            // element.
            if (Signers.Count == 0) throw new InvalidDataException(StringEN.containerNotSigned);
        }

        SignerInformations readSignature(XmlElement signature, string signatureFile)
        {
            var signer = new SignerInformations { SignatureFile = signatureFile };
            var problems = new List<string>();
            // path returns null as soon as a step is missing, so these lookups never throw. A
            // later access to a missing element throws a NullReferenceException, which the catch
            // below records as a problem.
            XmlElement signedInfo = path(signature, "ds:SignedInfo");
            XmlElement properties = path(signature, "ds:Object", "xades:QualifyingProperties", "xades:SignedProperties");
            XmlElement signatureProperties = path(properties, "xades:SignedSignatureProperties");
            XmlElement unsigned = path(signature, "ds:Object", "xades:QualifyingProperties", "xades:UnsignedProperties", "xades:UnsignedSignatureProperties");
            try
            {
                // The files and signed properties that the references name, and whether each digest still matches.
                foreach (XmlElement reference in children(signedInfo, dsNs, "Reference"))
                {
                    string uri = reference.GetAttribute("URI");
                    byte[] data = referencedData(reference);
                    // A URI starting with # points into the signature document, for example to the
                    // signed properties. Any other URI names a container file and is unescaped, so
                    // my%20file.pdf is looked up as my file.pdf.
                    string fileName = uri.StartsWith("#") ? null : Uri.UnescapeDataString(uri);
                    // A file that is not found is listed as missing, while a same-document
                    // reference whose Id is not found counts as a problem of the signature itself.
                    if (data == null)
                    {
                        if (fileName != null) signer.MissingFiles.Add(fileName);
                        else problems.Add(uri);
                        continue;
                    }
                    // The stored digest is compared as Base64 text with a fresh hash of the
                    // referenced bytes, using the algorithm named by DigestMethod.
                    bool matches = path(reference, "ds:DigestValue").InnerText.Trim() == Convert.ToBase64String(hash(hashName(path(reference, "ds:DigestMethod").GetAttribute("Algorithm")), data));
                    if (fileName != null && matches) signer.SignedFiles.Add(fileName);
                    else if (fileName != null) signer.ChangedFiles.Add(fileName);
                    else if (!matches) problems.Add(uri);
                }
                // Files that are neither signed nor changed are unsigned; missing files are not in
                // Files, so they never appear here.
                signer.UnsignedFiles.AddRange(Files.Select(f => f.Key).Where(name => !signer.SignedFiles.Contains(name) && !signer.ChangedFiles.Contains(name)));

                string signatureMethod = path(signedInfo, "ds:SignatureMethod").GetAttribute("Algorithm");
                // The fragment after # names the algorithm, so a URI ending in #rsa-sha256 is
                // shown as RSA-SHA256.
                signer.SigningAlgorithm = signatureMethod.Substring(signatureMethod.LastIndexOf('#') + 1).ToUpperInvariant();
                XmlElement certificate = path(signature, "ds:KeyInfo", "ds:X509Data", "ds:X509Certificate");
                if (certificate != null) signer.Certificate = new X509Certificate2(Convert.FromBase64String(certificate.InnerText.Trim()));
                if (signer.Certificate == null)
                    signer.CertificateError = StringEN.certificateNotFound;
                else
                {
                    // SignedInfo is canonicalized with its own declared method and checked with
                    // RSA PKCS#1 v1.5, using the hash derived from SignatureMethod; a mismatch
                    // records the name SignatureValue as a problem.
                    using (RSA key = signer.Certificate.GetRSAPublicKey())
                        if (!key.VerifyData(canonicalize(signedInfo, path(signedInfo, "ds:CanonicalizationMethod").GetAttribute("Algorithm")), Convert.FromBase64String(path(signature, "ds:SignatureValue").InnerText.Trim()),
                            new HashAlgorithmName(hashName(signatureMethod)), RSASignaturePadding.Pkcs1))
                            problems.Add(path(signature, "ds:SignatureValue").LocalName);
                    // The certificate must also match a digest in the signed SigningCertificate
                    // property; otherwise the certificate error is set.
                    if (!signingCertificateMatches(signatureProperties, signer.Certificate)) signer.CertificateError = StringEN.certificateNotFound;
                }
            }
            catch (Exception ex) when (ex is CryptographicException || ex is FormatException || ex is NullReferenceException)
            {
                // The catch filter turns only CryptographicException, FormatException and
                // NullReferenceException into problems. Any other exception leaves readSignature
                // and ends up in Open as the container's Error.
                problems.Add(ex.Message);
            }

            XmlElement signingTime = path(signatureProperties, "xades:SigningTime");
            if (signingTime != null) signer.SigningTime = XmlConvert.ToDateTime(signingTime.InnerText.Trim(), XmlDateTimeSerializationMode.Local);
            readProperties(signer, properties, signatureProperties);

            // Signature time stamps cover the canonical SignatureValue under the time stamp's own
            // canonicalization method. The data is passed as a function so that readTimestamp
            // computes it inside its own try block and turns a failure into CoverageError.
            foreach (XmlElement timestamp in children(unsigned, xadesNs, "SignatureTimeStamp"))
                signer.SignatureTimestamps.Add(readTimestamp(timestamp, () => canonicalize(path(signature, "ds:SignatureValue"), canonicalizationOf(timestamp))));
            foreach (XmlElement timestamp in children(unsigned, xades141Ns, "ArchiveTimeStamp"))
                signer.ArchiveTimestamps.Add(readTimestamp(timestamp, () => archiveInput(signature, unsigned, timestamp)));
            // CertificateValues elements are searched at any depth under the unsigned properties,
            // and their encapsulated certificates are added up.
            foreach (XmlElement values in unsigned == null ? new List<XmlElement>() : unsigned.GetElementsByTagName("CertificateValues", xadesNs).Cast<XmlElement>())
                signer.CertificatesCount += children(values, xadesNs, "EncapsulatedX509Certificate").Count;
            if (unsigned != null)
            {
                signer.OcspResponsesCount = unsigned.GetElementsByTagName("EncapsulatedOCSPValue", xadesNs).Count;
                signer.CrlsCount = unsigned.GetElementsByTagName("EncapsulatedCRLValue", xadesNs).Count;
                signer.CounterSignaturesCount = children(unsigned, xadesNs, "CounterSignature").Count;
            }

            // The signature is valid when its value, the signed properties, every signed file and every time stamp still match.
            var errors = new List<string>();
            if (problems.Count > 0) errors.Add(SignerStatus.FileIsNotSignedOK + " (" + string.Join(", ", problems) + ")");
            if (signer.CertificateError != null) errors.Add(signer.CertificateError);
            if (signer.ChangedFiles.Count > 0) errors.Add(StringEN.signatureFilesChanged + string.Join(", ", signer.ChangedFiles));
            if (signer.MissingFiles.Count > 0) errors.Add(StringEN.signatureFilesMissing + string.Join(", ", signer.MissingFiles));
            // A time stamp counts as an error unless it is readable, its token is valid and its
            // coverage is exactly true, so coverage that could not be computed also fails the
            // signature.
            foreach (var timestamp in signer.SignatureTimestamps.Concat(signer.ArchiveTimestamps))
                if (timestamp.Error != null || !timestamp.TokenValid || timestamp.CoversSignature != true) errors.Add(TimestampText(timestamp).TrimStart(' ', '-'));
            // With no errors, unsigned files leave SignatureValid true but set an explanatory
            // SignatureError; any real errors replace that text.
            if (signer.UnsignedFiles.Count > 0 && errors.Count == 0) signer.SignatureError = StringEN.signatureDoesNotCoverAllFiles;
            signer.SignatureValid = errors.Count == 0;
            if (errors.Count > 0) signer.SignatureError = string.Join("; ", errors);
            signer.Complete();
            return signer;
        }

        void readProperties(SignerInformations signer, XmlElement properties, XmlElement signatureProperties)
        {
            foreach (XmlElement identifier in properties == null ? new List<XmlElement>() : properties.GetElementsByTagName("CommitmentTypeId", xadesNs).Cast<XmlElement>())
            {
                string id = path(identifier, "xades:Identifier").InnerText.Trim();
                // Identifiers under the OID prefix use their last arc as the index, so one ending
                // in .16.6.3 gives 3. Other identifiers give the text after the last # or dot,
                // which is looked up in the commitment type ids. An index of zero, a negative
                // index from an unknown name, or one beyond ShortNames falls back to the full
                // identifier.
                string name = id.Substring(Math.Max(id.LastIndexOf('#'), id.LastIndexOf('.')) + 1);
                int index = id.StartsWith("urn:oid:1.2.840.113549.1.9.16.6.") ? int.Parse(name) : Array.IndexOf(ASiCSigner.Txt.CommitmentTypes.Ids, name);
                signer.CommitmentTypes.Add(index > 0 && index < ASiCSigner.Txt.CommitmentTypes.ShortNames.Length ? ASiCSigner.Txt.CommitmentTypes.ShortNames[index] : id);
            }
            // The V2 production place is preferred. The text of each child element is joined with
            // commas and empty ones are skipped, so City and Country give City, Country.
            XmlElement place = path(signatureProperties, "xades:SignatureProductionPlaceV2") ?? path(signatureProperties, "xades:SignatureProductionPlace");
            if (place != null)
                signer.ProductionPlace = string.Join(", ", children(place, null, null).Select(e => e.InnerText.Trim()).Where(t => t.Length > 0));
            XmlElement policy = path(signatureProperties, "xades:SignaturePolicyIdentifier");
            if (policy != null)
            {
                XmlElement identifier = path(policy, "xades:SignaturePolicyId", "xades:SigPolicyId", "xades:Identifier");
                XmlElement url = policy.GetElementsByTagName("SPURI", xadesNs).Cast<XmlElement>().FirstOrDefault();
                // Without a SigPolicyId the policy is reported as implied; otherwise it is the
                // identifier, followed by the SPURI text in parentheses when there is one.
                signer.SignaturePolicy = identifier == null ? StringEN.policyImplied : identifier.InnerText.Trim() + (url == null ? "" : " (" + url.InnerText.Trim() + ")");
            }
        }

        /// <summary>
        /// Reads a time stamp in three independent stages, so a later failure never hides an
        /// earlier result. It parses the token (a failure sets only Error and returns), validates
        /// the token against its authority certificate, then compares its imprint with the stamped
        /// data.
        /// </summary>
        TimestampDetails readTimestamp(XmlElement timestamp, Func<byte[]> stamped)
        {
            var details = new TimestampDetails();
            TimeStampToken token;
            try
            {
                token = new TimeStampToken(new CmsSignedData(Convert.FromBase64String(path(timestamp, "xades:EncapsulatedTimeStamp").InnerText.Trim())));
                details.Time = token.TimeStampInfo.GenTime.ToLocalTime();
            }
            catch (Exception ex)
            {
                details.Error = StringEN.timestampNotReadable + ex.Message;
                return details;
            }
            try
            {
                // The authority is the first embedded certificate that matches the token's signer;
                // if none is embedded, First throws and the token counts as invalid.
                var authority = token.GetCertificates("Collection").GetMatches(token.SignerID).Cast<Org.BouncyCastle.X509.X509Certificate>().First();
                details.Authority = new X509Certificate2(authority.GetEncoded()).GetNameInfo(X509NameType.SimpleName, false);
                token.Validate(authority);
                details.TokenValid = true;
            }
            catch (Exception)
            {
                details.TokenValid = false;
            }
            try
            {
                // BouncyCastle names the imprint algorithm, for example SHA-256, and hash strips
                // the dash to SHA256 before hashing the stamped bytes; the two digests are then
                // compared as Base64 text.
                details.CoversSignature = Convert.ToBase64String(token.TimeStampInfo.GetMessageImprintDigest()) == Convert.ToBase64String(hash(Org.BouncyCastle.Security.DigestUtilities.GetAlgorithmName(new Org.BouncyCastle.Asn1.DerObjectIdentifier(token.TimeStampInfo.MessageImprintAlgOid)), stamped()));
            }
            catch (Exception ex)
            {
                details.CoverageError = ex.Message;
            }
            return details;
        }

        /// <summary>The time, the authority and the state of a time stamp, as the window and the report show it.</summary>
        public static string TimestampText(TimestampDetails timestamp)
        {
            // The checks run in order of severity: unreadable first, then an altered token, then
            // unverified coverage, then the coverage result.
            if (timestamp.Error != null) return timestamp.Error;
            string text = timestamp.Time.ToString() + StringEN.timestampTsa + timestamp.Authority;
            if (!timestamp.TokenValid) return text + StringEN.timestampAltered;
            if (timestamp.CoversSignature == null) return text + StringEN.timestampCoverageNotVerified + timestamp.CoverageError;
            return text + (timestamp.CoversSignature == true ? StringEN.timestampCoversSignature : StringEN.timestampDoesNotCoverSignature);
        }

        // What an archive time stamp covers: the data of every reference, SignedInfo, SignatureValue and KeyInfo, and the
        // unsigned signature properties before it.
        byte[] archiveInput(XmlElement signature, XmlElement unsigned, XmlElement archiveTimestamp)
        {
            // Parts are written in a fixed order: the data of each reference in SignedInfo order,
            // then SignedInfo, SignatureValue and KeyInfo when present, then each unsigned
            // signature property that comes before this time stamp. A second archive time stamp
            // therefore also covers the first one.
            string algorithm = canonicalizationOf(archiveTimestamp);
            using (var input = new MemoryStream())
            {
                var parts = new List<byte[]>();
                // A reference whose data cannot be found makes the whole input impossible to
                // compute, and readTimestamp records the exception as CoverageError. Same-document
                // references keep their own transform rather than the time stamp's method.
                foreach (XmlElement reference in children(path(signature, "ds:SignedInfo"), dsNs, "Reference"))
                    parts.Add(referencedData(reference) ?? throw new FileNotFoundException(StringEN.fileNotInContainer + reference.GetAttribute("URI")));
                foreach (string name in new[] { "SignedInfo", "SignatureValue", "KeyInfo" })
                    if (child(signature, dsNs, name) != null) parts.Add(canonicalize(child(signature, dsNs, name), algorithm));
                foreach (XmlElement property in children(unsigned, null, null).TakeWhile(p => p != archiveTimestamp))
                    parts.Add(canonicalize(property, algorithm));
                foreach (byte[] part in parts) input.Write(part, 0, part.Length);
                return input.ToArray();
            }
        }

        byte[] referencedData(XmlElement reference)
        {
            string uri = reference.GetAttribute("URI");
            if (!uri.StartsWith("#")) return GetFile(Uri.UnescapeDataString(uri));
            string id = uri.Substring(1);
            // The element taken is the first in document order whose Id, ID or id attribute equals
            // the fragment.
            XmlElement target = reference.OwnerDocument.SelectNodes("//*[@Id or @ID or @id]").Cast<XmlElement>()
                .FirstOrDefault(e => e.GetAttribute("Id") == id || e.GetAttribute("ID") == id || e.GetAttribute("id") == id);
            if (target == null) return null;
            // The last transform is used as the canonicalization method, and inclusive C14N is
            // used when there are no transforms; a last transform that is not a canonicalization
            // makes canonicalize throw.
            XmlElement transform = children(path(reference, "ds:Transforms"), dsNs, "Transform").LastOrDefault();
            return canonicalize(target, transform == null ? c14n : transform.GetAttribute("Algorithm"));
        }

        static bool signingCertificateMatches(XmlElement signatureProperties, X509Certificate2 certificate)
        {
            // The V2 property is preferred. A signature without either property has no Cert
            // children and so never matches.
            XmlElement signingCertificate = path(signatureProperties, "xades:SigningCertificateV2") ?? path(signatureProperties, "xades:SigningCertificate");
            // Any listed certificate may match: the hash of the raw DER certificate under that
            // Cert's DigestMethod is compared as Base64 text.
            return children(signingCertificate, xadesNs, "Cert").Any(cert => path(cert, "xades:CertDigest", "ds:DigestValue").InnerText.Trim()
                == Convert.ToBase64String(hash(hashName(path(cert, "xades:CertDigest", "ds:DigestMethod").GetAttribute("Algorithm")), certificate.RawData)));
        }

        static string canonicalizationOf(XmlElement timestamp)
        {
            XmlElement method = path(timestamp, "ds:CanonicalizationMethod");
            return method == null ? c14n : method.GetAttribute("Algorithm");
        }

        // The canonical form of an element as it stands in its document: the namespaces declared on its ancestors are
        // carried to it, as both canonicalizations of the XML signatures see them.
        static byte[] canonicalize(XmlElement element, string algorithm)
        {
            var document = new XmlDocument { PreserveWhitespace = true };
            var copy = (XmlElement)document.ImportNode(element, true);
            // Ancestors are walked outward, and a declaration is added only when the copy lacks
            // it, so the nearest declaration of each prefix wins; SignedInfo, for example,
            // receives the xmlns:ds declared on its Signature parent.
            for (XmlNode node = element.ParentNode; node is XmlElement; node = node.ParentNode)
                foreach (XmlAttribute attribute in node.Attributes)
                    if ((attribute.Prefix == "xmlns" || attribute.Name == "xmlns") && !copy.HasAttribute(attribute.Name))
                        copy.SetAttributeNode(document.CreateAttribute(attribute.Prefix, attribute.LocalName, attribute.NamespaceURI)).Value = attribute.Value;
            document.AppendChild(copy);
            // The URI prefix picks exclusive or inclusive C14N, and comments are kept only for the
            // #WithComments variants; any other URI throws with the URI as its message.
            bool comments = algorithm.EndsWith("#WithComments");
            Transform transform;
            if (algorithm.StartsWith("http://www.w3.org/2001/10/xml-exc-c14n#")) transform = new XmlDsigExcC14NTransform(comments);
            else if (algorithm.StartsWith(c14n)) transform = new XmlDsigC14NTransform(comments);
            else throw new CryptographicException(algorithm);
            transform.LoadInput(document);
            using (var stream = (Stream)transform.GetOutput(typeof(Stream)))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        static string hashName(string uri)
        {
            // Works for digest and signature URIs alike: a URI ending in #sha256 gives SHA256, and
            // one ending in #rsa-sha256 gives RSA-SHA256 and then SHA256. Only four names pass,
            // and anything else throws.
            string name = uri.Substring(uri.LastIndexOf('#') + 1).ToUpperInvariant().Replace("RSA-", "");
            if (new[] { "SHA1", "SHA256", "SHA384", "SHA512" }.Contains(name)) return name;
            throw new CryptographicException(uri);
        }

        static byte[] hash(string name, byte[] data)
        {
            // Dashes are removed so that names such as SHA-256 resolve; for an unknown name Create
            // returns null, which is turned into an exception.
            using (var algorithm = HashAlgorithm.Create(name.Replace("-", "").ToUpperInvariant()))
            {
                if (algorithm == null) throw new CryptographicException(name);
                return algorithm.ComputeHash(data);
            }
        }

        static XmlElement child(XmlNode parent, string ns, string name)
        {
            return children(parent, ns, name).FirstOrDefault();
        }

        static List<XmlElement> children(XmlNode parent, string ns, string name)
        {
            if (parent == null) return new List<XmlElement>();
            // A null name returns every element child whatever its namespace; otherwise both the
            // local name and the namespace must match.
            return parent.ChildNodes.OfType<XmlElement>().Where(e => name == null || e.LocalName == name && e.NamespaceURI == ns).ToList();
        }

        static XmlElement path(XmlNode parent, params string[] names)
        {
            foreach (string name in names)
            {
                // Each step's prefix only selects the namespace, ds for XML Signature and anything
                // else for XAdES 1.3.2, and once parent is null every later step also yields null.
                string[] parts = name.Split(':');
                parent = child(parent, parts[0] == "ds" ? dsNs : xadesNs, parts[1]);
            }
            return (XmlElement)parent;
        }
    }
}
