using SignLib;
using SignLib.Asic;
using SignLib.Certificates;
using SignLib.Timestamping;
using SignLib.Xml;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml;
namespace ASiCSigner
{
    internal static class Helper
    {
        private const long maxLogFileSize = 5 * 1024 * 1024;
        private const string metaInfFolder = "META-INF/";

        [DllImport("crypt32.dll", SetLastError = true)]
        private static extern bool CertGetCertificateContextProperty(
            IntPtr pCertContext,
            uint dwPropId,
            IntPtr pvData,
            ref uint pcbData);

        private const uint CertKeyProvInfoPropId = 2;

        internal static string doNotSignSignedFile
        {
            get
            {
                char[] chars = new char[activationData.Length];

                for (int i = 0; i < activationData.Length; i++)
                {
                    chars[i] = (char)(activationData[i] ^ 0x5A);
                }

                return new string(chars);
            }
        }

        public static void WriteLog(string message, bool isError)
        {
            try
            {
                string logFile = Path.Combine(Application.UserAppDataPath,
                    isError ? "errorlog.txt" : "log.txt");
                FileInfo logFileInfo = new FileInfo(logFile);
                // The log is rotated when it exceeds 5 MB; only one older copy is kept, so the
                // logs stay under about 10 MB in all.
                if (logFileInfo.Exists && logFileInfo.Length > maxLogFileSize)
                {
                    string oldLogFile = Path.Combine(logFileInfo.DirectoryName,
                        Path.GetFileNameWithoutExtension(logFile) + ".old.txt");
                    if (File.Exists(oldLogFile))
                        File.Delete(oldLogFile);
                    File.Move(logFile, oldLogFile);
                }
                File.AppendAllText(logFile, DateTime.Now.ToString() + ":"
                    + message + Environment.NewLine);
            }
            catch
            {
                // the log file may be locked by another program; a failure to write it
                // must not interrupt signing or verification
            }
        }

        // Compares two folder paths, ignoring a possible missing end separator.
        internal static bool IsSamePath(string path1, string path2)
        {
            char[] separators = new char[]
                { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            // Both paths are made absolute first, so relative forms of the same folder compare
            // equal; case is ignored as on Windows.
            return string.Equals(Path.GetFullPath(path1).TrimEnd(separators),
                Path.GetFullPath(path2).TrimEnd(separators),
                StringComparison.OrdinalIgnoreCase);
        }

        // True when the path points to a file or a folder inside the specified folder.
        internal static bool IsInsideFolder(string path, string folder)
        {
            char[] separators = new char[]
                { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            string fullPath = Path.GetFullPath(path).TrimEnd(separators);
            string fullFolder = Path.GetFullPath(folder).TrimEnd(separators);
            // The appended separator stops "C:\docs2" from counting as inside "C:\docs".
            return string.Equals(fullPath, fullFolder, StringComparison.OrdinalIgnoreCase)
                || fullPath.StartsWith(fullFolder + Path.DirectorySeparatorChar,
                    StringComparison.OrdinalIgnoreCase);
        }

        // The host of an absolute URL, usable as a label without exposing the user name or
        // password embedded in it; "not set" when there is none.
        internal static string GetDisplayUrl(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                return "not set";
            // Only the host is returned, so a user name or password in the URL never reaches the
            // display.
            return uri.Host;
        }

        public static string getCertificateInfo(X509Certificate2 cert, string pfxFile)
        {
            string info = cert.GetNameInfo(X509NameType.SimpleName, false)
                + GetQualifiedCertificateMarker(cert)
                + "\r\n"
                + "Issued by: " + cert.GetNameInfo(X509NameType.SimpleName, true)
                + "\r\n"
                + "Valid until: " + cert.NotAfter.ToShortDateString()
                + GetCertificateValidityMarker(cert) + ", stored "
                + GetCertificateStorageDescription(cert, pfxFile);
            string usageWarning = GetCertificateUsageWarning(cert);
            if (usageWarning != null)
                info += "\r\nWarning: " + usageWarning.Replace(
                    " The validators can report the signatures created with it.", string.Empty);
            return info;
        }

        internal static string GetQualifiedCertificateMarker(X509Certificate2 certificate)
        {
            if (!DigitalCertificate.IsQualifiedCertificate(certificate))
                return string.Empty;
            return " (qualified certificate)";
        }

        // Where the signing key is stored.
        internal static string GetCertificateStorageDescription(X509Certificate2 certificate,
            string pfxFile)
        {
            if (pfxFile != null)
                return "in a PFX file (" + Path.GetFileName(pfxFile) + ")";
            string provider = GetKeyProviderName(certificate);
            if (string.IsNullOrEmpty(provider))
                return "in the Windows certificate store";
            if (IsKeyOnToken(certificate))
                return "on a token or smart card";
            return "on this computer";
        }

        internal static bool IsKeyOnToken(X509Certificate2 certificate)
        {
            string provider = GetKeyProviderName(certificate);
            if (string.IsNullOrEmpty(provider))
                return false;
            // A provider whose name contains "Smart Card", or any provider not starting with
            // "Microsoft", counts as a token. A third-party software provider is therefore
            // reported as a token too.
            return provider.IndexOf("Smart Card", StringComparison.OrdinalIgnoreCase) >= 0
                || !provider.StartsWith("Microsoft", StringComparison.OrdinalIgnoreCase);
        }

        internal static string GetCertificateNotFoundMessage(Settings settings)
        {
            // The three messages tell apart no selection at all, a selection without a stored
            // name, and a named certificate that is missing.
            if (string.IsNullOrEmpty(settings.MicrosoftStoreDigitalCertificateThumbprint))
                return Txt.MainForm.certificateInfoIsNotAvailable;
            if (string.IsNullOrEmpty(settings.MicrosoftStoreDigitalCertificateName))
                return Txt.MainForm.selectedCertificateNotFound;
            return string.Format(Txt.MainForm.certificateNotFound,
                settings.MicrosoftStoreDigitalCertificateName);
        }

        // Certificates whose private key can make a valid signature, the ones that are
        // currently valid first.
        internal static List<X509Certificate2> GetSigningCertificates(StoreLocation location,
            bool includeNotValid)
        {
            List<X509Certificate2> certificates = new List<X509Certificate2>();
            X509Store store = new X509Store(StoreName.My, location);
            try
            {
                // OpenExistingOnly makes a missing store fail instead of being created.
                store.Open(OpenFlags.OpenExistingOnly);

                var certs = store.Certificates.GetEnumerator();
                while (certs.MoveNext())
                {
                    var certificate = certs.Current;
                    if (certificate.HasPrivateKey && (includeNotValid
                        || GetCertificateValidityError(certificate) == null))
                    {
                        // A signature needs a certificate intended for signing. A
                        // missing Key Usage extension has no such restriction.
                        X509KeyUsageExtension keyUsage = getKeyUsage(certificate);
                        // Either Non-Repudiation or Digital Signature is enough to list the
                        // certificate.
                        if (keyUsage == null || (keyUsage.KeyUsages
                            & (X509KeyUsageFlags.NonRepudiation
                            | X509KeyUsageFlags.DigitalSignature)) != 0)
                        {
                            if (!isOnlyServerCertificate(certificate))
                                certificates.Add(certificate);
                        }
                    }
                }
            }
            finally
            {
                store.Close();
            }

            // Sorted by rank, highest first; equal ranks put the later expiry first.
            certificates.Sort(delegate (X509Certificate2 first, X509Certificate2 second)
            {
                int comparison = getSigningRank(second).CompareTo(getSigningRank(first));
                return comparison != 0 ? comparison : second.NotAfter.CompareTo(first.NotAfter);
            });
            return certificates;
        }

        // Higher is better: a valid, qualified, non-repudiation certificate is the first choice.
        private static int getSigningRank(X509Certificate2 certificate)
        {
            // The weights make validity outweigh the other two together. A valid certificate with
            // neither mark (4) comes before an expired qualified non-repudiation one (2 + 1 = 3).
            int rank = 0;
            if (GetCertificateValidityError(certificate) == null)
                rank += 4;
            if (DigitalCertificate.IsQualifiedCertificate(certificate))
                rank += 2;
            X509KeyUsageExtension keyUsage = getKeyUsage(certificate);
            if (keyUsage != null && (keyUsage.KeyUsages & X509KeyUsageFlags.NonRepudiation) != 0)
                rank += 1;
            return rank;
        }

        // A certificate whose EKU is only the server authentication is for a computer, not
        // for signing a document. A missing EKU extension has no such restriction.
        private static bool isOnlyServerCertificate(X509Certificate2 certificate)
        {
            const string ServerAuthentication = "1.3.6.1.5.5.7.3.1";
            var extensions = certificate.Extensions.GetEnumerator();
            while (extensions.MoveNext())
            {
                X509EnhancedKeyUsageExtension eku =
                    extensions.Current as X509EnhancedKeyUsageExtension;
                // Only the first EKU extension with usages decides. Any usage other than server
                // authentication returns false, so a server-plus-client certificate is still
                // listed.
                if (eku != null && eku.EnhancedKeyUsages.Count > 0)
                {
                    var usages = eku.EnhancedKeyUsages.GetEnumerator();
                    while (usages.MoveNext())
                    {
                        if (usages.Current.Value != ServerAuthentication)
                            return false;
                    }
                    return true;
                }
            }
            // No EKU extension, or only empty ones, places no restriction.
            return false;
        }

        private static X509KeyUsageExtension getKeyUsage(X509Certificate2 certificate)
        {
            var extensions = certificate.Extensions.GetEnumerator();
            while (extensions.MoveNext())
            {
                X509Extension extension = extensions.Current;
                if (extension is X509KeyUsageExtension)
                    return (X509KeyUsageExtension)extension;
            }
            return null;
        }

        // The subject name, the validity period and the qualified certificate marker of one
        // certificate.
        internal static string GetCertificateListItem(X509Certificate2 certificate)
        {
            return certificate.GetNameInfo(X509NameType.SimpleName, false)
                + " - valid until "
                + certificate.NotAfter.ToShortDateString()
                + GetQualifiedCertificateMarker(certificate)
                + GetCertificateValidityMarker(certificate);
        }

        #region Certificates

        public static X509Certificate2 GetCertificateFromStore(string store, string thumbprint)
        {
            X509Store certificateStore = new X509Store();

            X509Certificate2Collection certificates = new X509Certificate2Collection();
            try
            {
                // The store name setting chooses the LocalMachine store; every other value uses
                // CurrentUser.
                if (Txt.CertificateStores.Parse(store) == "Local Machine")
                    certificateStore
                        = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                else
                    certificateStore
                        = new X509Store(StoreName.My, StoreLocation.CurrentUser);

                certificateStore.Open(OpenFlags.OpenExistingOnly);
                // validOnly is false, so an expired certificate is still found here; its validity
                // is checked separately in CheckCertificateValidityPeriod.
                certificates = certificateStore.Certificates.Find(
                        X509FindType.FindByThumbprint, thumbprint, false);

                if (certificates.Count == 0)
                    return null;

                return certificates[0];
            }
            catch
            {
                // Any store failure is returned as null, so the caller reports a certificate that
                // was not found.
                return null;
            }
            finally
            {
                // Runs even after the early returns. Closing an unopened store is harmless.
                certificateStore.Close();
            }
        }
        #endregion

        #region Functions for converting strings to number having correct meaning

        public static SignLib.HashAlgorithm GetHashAlgorithm(string hashAlgorithm)
        {
            if (hashAlgorithm == "SHA384")
                return SignLib.HashAlgorithm.Sha384;
            if (hashAlgorithm == "SHA512")
                return SignLib.HashAlgorithm.Sha512;

            return SignLib.HashAlgorithm.Sha256;
        }

        public static XadesLtvLevel GetRevocationDataLevel(string revocationDataType)
        {
            if (revocationDataType == "IncludeCrl")
                return XadesLtvLevel.IncludeCrlResponses;
            if (revocationDataType == "IncludeCrlAndOcsp")
                return XadesLtvLevel.IncludeCrlAndOcspResponses;
            if (revocationDataType == "None")
                return XadesLtvLevel.IncludeNothing;

            return XadesLtvLevel.IncludeOcspResponses;
        }

        public static XadesSignatureStandard GetSignatureStandard(string signatureFormat)
        {
            if (signatureFormat == "XAdES-T")
                return XadesSignatureStandard.XadesT;
            if (signatureFormat == "XAdES-LT")
                return XadesSignatureStandard.XadesLT;
            if (signatureFormat == "XAdES-LTA")
                return XadesSignatureStandard.XadesLTA;

            return XadesSignatureStandard.Xades;
        }

        // An unrecognized commitment type gives a signature without a commitment type.
        public static XadesCommitmentType GetCommitmentType(string commitmentType)
        {
            XadesCommitmentType type;
            // ignoreCase is false, so the setting must match the enum name exactly.
            return Enum.TryParse(commitmentType, false, out type) ? type : XadesCommitmentType.None;
        }

        // null when none of the production place parts is set.
        internal static XadesProductionPlace BuildProductionPlace(Settings settings)
        {
            XadesProductionPlace place = new XadesProductionPlace();
            place.City = emptyToNull(settings.ProductionPlaceCity);
            place.StreetAddress = emptyToNull(settings.ProductionPlaceStreetAddress);
            place.StateOrProvince = emptyToNull(settings.ProductionPlaceStateOrProvince);
            place.PostalCode = emptyToNull(settings.ProductionPlacePostalCode);
            place.CountryName = emptyToNull(settings.ProductionPlaceCountryName);
            if (place.City == null && place.StreetAddress == null
                && place.StateOrProvince == null && place.PostalCode == null
                && place.CountryName == null)
                return null;
            return place;
        }

        private static string emptyToNull(string value)
        {
            // Surrounding whitespace is trimmed; a value of only spaces counts as unset.
            return !string.IsNullOrEmpty(value) && value.Trim().Length > 0 ? value.Trim() : null;
        }

        // Shown when a container is selected; null when the signature does not carry any of
        // the commitment type, the production place or the signature policy elements.
        internal static string GetSignaturePropertiesSummary(Settings settings)
        {
            List<string> elements = new List<string>();
            // The commitment setting must be a name known to Txt.CommitmentTypes, or the index
            // lookup fails.
            if (settings.CommitmentType != "None")
                elements.Add("Commitment: "
                    + Txt.CommitmentTypes.ShortNames[Txt.CommitmentTypes.IndexOf(
                        settings.CommitmentType)]);
            XadesProductionPlace place = BuildProductionPlace(settings);
            if (place != null)
            {
                List<string> placeParts = new List<string>();
                foreach (string part in new string[]
                    { place.City, place.StateOrProvince, place.CountryName })
                    if (part != null) placeParts.Add(part);
                // With no city, state or country, one of the street address or the postal code is
                // shown instead; one of them is set, because the place is not null.
                if (placeParts.Count == 0)
                    placeParts.Add(place.StreetAddress ?? place.PostalCode);
                elements.Add("Place: " + string.Join(", ",
                    placeParts.ToArray()));
            }
            if (settings.UseSignaturePolicy)
                elements.Add("Policy: "
                    + settings.SignaturePolicyIdentifier);
            return elements.Count > 0 ? string.Join("; ", elements.ToArray()) : null;
        }
        #endregion

        // A hidden or system file or folder is the operating system's business, not a
        // document.
        private static bool isHiddenOrSystem(FileSystemInfo info)
        {
            return (info.Attributes & (FileAttributes.Hidden | FileAttributes.System)) != 0;
        }

        // Every file of the folder, the subfolders as well; sorted by the name taken in the
        // container, so the same folder is always signed in the same way.
        internal static List<FileInfo> GetFolderFiles(string folder)
        {
            List<FileInfo> files = new List<FileInfo>();
            addFolderFiles(new DirectoryInfo(folder), files);
            files.Sort(delegate (FileInfo file1, FileInfo file2)
            {
                // Sorted by the container name rather than the full path, so the order does not
                // depend on where the folder lives.
                return string.Compare(GetContainerName(folder, file1.FullName),
                    GetContainerName(folder, file2.FullName),
                    StringComparison.OrdinalIgnoreCase);
            });
            return files;
        }

        // A reparse point (a symbolic link or a junction) would let the container be built
        // out of another folder or disk, so it is not followed.
        private static void addFolderFiles(DirectoryInfo directory, List<FileInfo> files)
        {
            foreach (FileInfo file in directory.GetFiles())
                if (!isHiddenOrSystem(file))
                    files.Add(file);
            foreach (DirectoryInfo subdirectory in directory.GetDirectories())
                if (!isHiddenOrSystem(subdirectory)
                    && (subdirectory.Attributes & FileAttributes.ReparsePoint) == 0)
                    addFolderFiles(subdirectory, files);
        }

        // The /-separated name of a file inside the container: the part of its path that is
        // after the folder.
        internal static string GetContainerName(string folder, string file)
        {
            string @base = Path.GetFullPath(folder).TrimEnd(
                Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            string fullFile = Path.GetFullPath(file);
            // A file outside the folder keeps only its file name. The trailing separator in the
            // base stops "C:\docs2\a.txt" from matching the folder "C:\docs".
            return fullFile.StartsWith(@base, StringComparison.OrdinalIgnoreCase)
                ? fullFile.Substring(@base.Length).Replace(Path.DirectorySeparatorChar, '/')
                : Path.GetFileName(file);
        }

        // Every non-hidden, non-container file of the folder, sorted by name; a file with a
        // container extension (say, an earlier signed container) is not signed again.
        internal static FileInfo[] GetFilesToSignEach(string folder)
        {
            List<FileInfo> files = new List<FileInfo>();
            foreach (FileInfo file in new DirectoryInfo(folder).GetFiles())
                if (!isHiddenOrSystem(file) && !Txt.ContainerExtensions.IsContainer(file.Name))
                    files.Add(file);
            files.Sort(delegate (FileInfo file1, FileInfo file2)
            {
                return string.Compare(file1.Name, file2.Name, StringComparison.OrdinalIgnoreCase);
            });
            return files.ToArray();
        }

        // The containers already in the folder, sorted by name.
        internal static FileInfo[] GetContainerFiles(string folder)
        {
            List<FileInfo> files = new List<FileInfo>();
            foreach (FileInfo file in new DirectoryInfo(folder).GetFiles())
                if (!isHiddenOrSystem(file) && Txt.ContainerExtensions.IsContainer(file.Name))
                    files.Add(file);
            files.Sort(delegate (FileInfo file1, FileInfo file2)
            {
                return string.Compare(file1.Name, file2.Name, StringComparison.OrdinalIgnoreCase);
            });
            return files.ToArray();
        }

        // One container name per source file: the name without its extension, plus the target
        // extension; two files with the same name but different suffixes (say, report.pdf
        // and report.txt) get the whole file name, so the names do not clash.
        internal static string[] GetEachContainerNames(FileInfo[] files, string extension)
        {
            Dictionary<string, int> counts = new Dictionary<string, int>(
                StringComparer.OrdinalIgnoreCase);
            foreach (FileInfo file in files)
            {
                // Counts are case-insensitive, matching file names on Windows. Example: "a.pdf"
                // and "A.txt" both count under "a", so they become "a.pdf.asice" and
                // "A.txt.asice".
                string name = Path.GetFileNameWithoutExtension(file.Name);
                int count;
                counts.TryGetValue(name, out count);
                counts[name] = count + 1;
            }
            string[] names = new string[files.Length];
            for (int i = 0; i < files.Length; i++)
            {
                string name = Path.GetFileNameWithoutExtension(files[i].Name);
                names[i] = (counts[name] > 1 ? files[i].Name : name) + extension;
            }
            return names;
        }

        // The container is named after the source: a file gets its name without extension
        // plus the container extension, a folder gets the folder's name plus the extension,
        // kept next to the folder.
        internal static string GetDefaultContainerPath(string sourcePath, bool sourceIsFolder,
            string extension)
        {
            string full = Path.GetFullPath(sourcePath).TrimEnd(
                Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (sourceIsFolder)
            {
                string parent = Path.GetDirectoryName(full);
                // The root folder of a drive has no parent; the container is saved on it
                if (string.IsNullOrEmpty(parent))
                    return Path.Combine(full + Path.DirectorySeparatorChar,
                        "container" + extension);
                return Path.Combine(parent, Path.GetFileName(full) + extension);
            }
            return Path.Combine(Path.GetDirectoryName(full),
                Path.GetFileNameWithoutExtension(full) + extension);
        }

        // A name that cannot be the name of a file inside a container: mimetype and the
        // META-INF folder are the container's own entries. The ZIP entry name must not
        // have empty or traversal segments either.
        internal static void CheckContainerName(string name)
        {
            // Case is ignored, so "MIMETYPE" is refused too.
            if (string.Equals(name, "mimetype", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("A file named 'mimetype' cannot be signed in a container: "
                    + "the name is reserved by the ASiC-E containers. Rename the file.");
            // Matches both the folder itself and any entry under it.
            if (name.StartsWith(metaInfFolder, StringComparison.OrdinalIgnoreCase)
                || string.Equals(name, "META-INF", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("The folder META-INF cannot be signed in a container: "
                    + "the name is reserved by the ASiC-E containers (" + name + ").");
            // A leading, trailing or doubled "/" gives an empty segment and is refused, as are "."
            // and "..", which could point outside the extraction folder.
            foreach (string segment in name.Split(new char[] { '/' }))
                if (segment.Length == 0 || segment == "." || segment == "..")
                    throw new ArgumentException(
                        "The file name cannot be used in a container: " + name);
        }

        // Two files of the same name would be the same entry in the container; the later
        // one would overwrite the earlier without trace.
        internal static void CheckDuplicateNames(IEnumerable<string> names)
        {
            // Case-insensitive, because names differing only in case would collide when extracted
            // on Windows.
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string name in names)
                if (!seen.Add(name))
                    throw new ArgumentException("Two files have the same name in the container: "
                        + name + ". A container cannot have two files with the same name; "
                        + "rename one of them.");
        }

        // Refuses files whose total size is above the cap of one container.
        internal static void CheckInputSize(IEnumerable<FileInfo> files)
        {
            long total = 0;
            foreach (FileInfo file in files)
                total += file.Length;
            if (total > Txt.MaxContainerInputSize)
                throw new ArgumentException("The files are too large for one container: "
                    + FormatSize(total) + " (the maximum is " + FormatSize(Txt.MaxContainerInputSize)
                    + "). Sign them in several containers.");
        }

        internal static string FormatSize(long bytes)
        {
            // Example: 1536 bytes gives "1.5 KB"; 1 GB exactly gives "1 GB".
            if (bytes < 1024)
                return bytes + " bytes";
            if (bytes < 1024 * 1024)
                return (bytes / 1024.0).ToString("0.#") + " KB";
            if (bytes < 1024 * 1024 * 1024)
                return (bytes / (1024.0 * 1024)).ToString("0.#") + " MB";
            return (bytes / (1024.0 * 1024 * 1024)).ToString("0.##") + " GB";
        }

        // True when any signature of the container has an ArchiveTimeStamp.
        internal static bool HasArchiveTimestamp(string container)
        {
            using (var zip = ZipFile.OpenRead(container))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    string path = entry.FullName;
                    // Only signature XML files under META-INF are parsed; manifests and other
                    // entries are skipped.
                    if (path.StartsWith(metaInfFolder,
                            StringComparison.OrdinalIgnoreCase)
                        && path.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)
                        && path.IndexOf("signatures", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        XmlDocument document = new XmlDocument();
                        // A null resolver keeps DTDs and external entities in the container from
                        // being fetched.
                        document.XmlResolver = null;
                        using (Stream stream = entry.Open())
                            document.Load(stream);
                        // Returns on the first match. Only the XAdES 1.4.1 namespace is
                        // recognized.
                        foreach (XmlNode node in document.GetElementsByTagName(
                            "ArchiveTimeStamp", "http://uri.etsi.org/01903/v1.4.1#"))
                            return true;
                    }
                }
            }
            return false;
        }

        // The certificate with the selected thumbprint from the Windows store, or its
        // contents from the selected PFX file.
        internal static X509Certificate2 LoadSigningCertificate(Settings settings)
        {
            X509Certificate2 certificate = null;
            if (settings.UseCertificatesFromMicrosoftStore)
            {
                certificate = GetCertificateFromStore(settings.CertificateStore,
                    settings.MicrosoftStoreDigitalCertificateThumbprint);
            }
            else
            {
                try
                {
                    certificate = DigitalCertificate.LoadCertificate(
                        settings.PFXFileDigitalCertificatePath,
                        settings.PFXDigitalCertificatePassword);
                }
                catch (Exception ex)
                {
                    // Only the message is kept, so the wrong-password or bad-file reason reaches
                    // the user with a plain prefix.
                    throw new Exception("PFX digital signature certificate error: "
                        + ex.Message);
                }
            }
            if (certificate == null)
                throw new Exception("Digital signature certificate is not valid.");
            return certificate;
        }

        internal static TimestampSettings BuildTimestampSettings(Settings settings,
            string usedFor)
        {
            Uri serverUrl;
            // Only absolute http and https URLs are accepted; a malformed value fails here instead
            // of during signing.
            if (!Uri.TryCreate(settings.TimeStampServerURL, UriKind.Absolute, out serverUrl)
                || (serverUrl.Scheme != Uri.UriSchemeHttp && serverUrl.Scheme != Uri.UriSchemeHttps))
                throw new Exception(usedFor + " require a time stamp server, but the Time Stamp "
                    + "Server URL is not valid. Set it in the Time Stamp Settings.");

            TimestampSettings timestampSettings = new TimestampSettings();
            timestampSettings.ServerUrl = serverUrl;
            if (settings.TimeStampRequiresAuthentication)
            {
                timestampSettings.UserName = settings.TimeStampUserName;
                timestampSettings.Password = settings.TimeStampServerPassword;
            }
            if (settings.TimeStampRequiresPolicy)
                timestampSettings.PolicyOid = new Oid(settings.TimeStampPolicy);
            timestampSettings.UseNonce = settings.TimeStampUseNonce;
            timestampSettings.HashAlgorithm = GetHashAlgorithm(settings.TimeStampHashAlgorithm);
            return timestampSettings;
        }

        public static ContainerSigner BuildContainerSigner(string configurationFile,
            bool requireCertificate)
        {
            Settings settings = new Settings(configurationFile);
            settings.ReadConfiguration();
            return BuildContainerSigner(settings, requireCertificate);
        }

        // Without a certificate the signer only adds archive time-stamps.
        internal static ContainerSigner BuildContainerSigner(Settings settings,
            bool requireCertificate)
        {
            if (!requireCertificate)
                return new ContainerSigner(settings, null, null,
                    buildAsicSignature(settings, null));

            X509Certificate2 certificate = LoadSigningCertificate(settings);
            // A certificate loaded from a PFX file belongs to this signer and is disposed by it on
            // failure; a store certificate is left alone.
            X509Certificate2 disposableCertificate
                = settings.UseCertificatesFromMicrosoftStore ? null : certificate;
            try
            {
                // The validity period is checked before the private key, so an expired certificate
                // reports its expiry first.
                CheckCertificateValidityPeriod(certificate);
                if (!certificate.HasPrivateKey)
                    throw new CertificateValidityException(
                        "The private key of the digital certificate cannot be found. "
                        + "The certificate cannot be used for digital signature operations.");
                return new ContainerSigner(settings, certificate, disposableCertificate,
                    buildAsicSignature(settings, certificate));
            }
            catch
            {
                // On success the ContainerSigner receives the certificate and is responsible for
                // disposing it.
                if (disposableCertificate != null)
                    disposableCertificate.Dispose();
                throw;
            }
        }

        private static AsicSignature buildAsicSignature(Settings settings,
            X509Certificate2 certificate)
        {
            AsicSignature signature = new AsicSignature(doNotSignSignedFile);
            signature.DigitalSignatureCertificate = certificate;
            signature.HashAlgorithm = GetHashAlgorithm(settings.HashAlgorithm);
            signature.SignatureStandard = GetSignatureStandard(settings.SignatureFormat);
            // With no certificate a time stamp server is always needed, for the archive
            // time-stamps. With a certificate it is needed only for formats that use time stamps.
            if (certificate == null)
                signature.TimeStamping = BuildTimestampSettings(settings,
                    "The archive time-stamps");
            else if (Txt.SignatureFormats.UsesTimeStamp(settings.SignatureFormat))
                signature.TimeStamping = BuildTimestampSettings(settings,
                    "The " + Txt.SignatureFormats.BaselineName(settings.SignatureFormat)
                    + " signatures");
            signature.LtvLevel = GetRevocationDataLevel(settings.RevocationDataType);
            // The setting is in kilobytes; example: 500 gives 512000 bytes.
            signature.MaxCrlSize = ((int)settings.RevocationDataSize) * 1024;
            signature.CommitmentType = GetCommitmentType(settings.CommitmentType);
            signature.SignatureProductionPlace = BuildProductionPlace(settings);
            if (settings.UseSignaturePolicy)
            {
                // The policy is checked first, so a malformed Base64 digest is reported as a
                // settings message instead of a FormatException.
                string policyError = Settings.GetSignaturePolicyError(
                    settings.SignaturePolicyIdentifier, settings.SignaturePolicyDigestAlgorithm,
                    settings.SignaturePolicyDigestValue, settings.SignaturePolicyUrl);
                if (policyError != null)
                    throw new Exception("The signature policy cannot be used: "
                        + policyError + " Correct it in the Signature Properties.");
                signature.SetSignaturePolicyInformation(
                    settings.SignaturePolicyIdentifier.Trim(),
                    Convert.FromBase64String(settings.SignaturePolicyDigestValue.Trim()),
                    settings.SignaturePolicyDigestAlgorithm,
                    string.IsNullOrEmpty(settings.SignaturePolicyUrl) ? null
                        : settings.SignaturePolicyUrl.Trim());
            }
            return signature;
        }

        #region Digital certificates

        // A new signature must not be made with a certificate outside its validity period.
        internal static string GetCertificateValidityError(X509Certificate2 certificate)
        {
            // Local time is compared with the certificate dates, which X509Certificate2 reports in
            // local time.
            DateTime nowTime = DateTime.Now;
            string name = certificate.GetNameInfo(X509NameType.SimpleName, false);
            if (certificate.NotAfter < nowTime)
                return "The digital certificate '" + name + "' expired on "
                    + certificate.NotAfter.ToString()
                    + ". An expired certificate cannot be used to sign documents.";
            if (certificate.NotBefore > nowTime)
                return "The digital certificate '" + name + "' is valid only from "
                    + certificate.NotBefore.ToString()
                    + ". It cannot be used to sign documents yet.";
            return null;
        }

        // A certificate whose Key Usage or Extended Key Usage does not intend for signing
        // documents; its signatures can be reported as problems by the validators.
        internal static string GetCertificateUsageWarning(X509Certificate2 certificate)
        {
            try
            {
                List<string> problems = new List<string>();
                var extensions = certificate.Extensions.GetEnumerator();
                while (extensions.MoveNext())
                {
                    X509Extension extension = extensions.Current;
                    X509KeyUsageExtension keyUsage = extension as X509KeyUsageExtension;
                    // A Key Usage extension without either signing bit adds one problem, and so
                    // does an EKU list with no usage allowed for documents; both can appear.
                    if (keyUsage != null && (keyUsage.KeyUsages
                        & (X509KeyUsageFlags.NonRepudiation
                        | X509KeyUsageFlags.DigitalSignature)) == 0)
                        problems.Add("its key usage has neither Digital Signature nor Non-Repudiation");
                    X509EnhancedKeyUsageExtension keyUsages = extension as X509EnhancedKeyUsageExtension;
                    if (keyUsages != null && keyUsages.EnhancedKeyUsages.Count > 0
                        && !allowsDocumentSigning(keyUsages.EnhancedKeyUsages))
                    {
                        List<string> usages = new List<string>();
                        var enumerator = keyUsages.EnhancedKeyUsages.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            Oid oid = enumerator.Current;
                            usages.Add(!string.IsNullOrEmpty(oid.FriendlyName)
                                ? oid.FriendlyName : oid.Value);
                        }
                        problems.Add("its extended key usage is only "
                            + string.Join(", ", usages.ToArray()));
                    }
                }
                if (problems.Count == 0)
                    return null;
                return "the certificate is not intended to sign documents"
                    + " (" + string.Join("; ", problems.ToArray()) + "). "
                    + "The validators can report the signatures created with it.";
            }
            catch
            {
                return null;
            }
        }

        // True when the Extended Key Usage list has at least one usage under which documents
        // may be signed.
        private static bool allowsDocumentSigning(OidCollection usages)
        {
            // Any one of these usages, including anyExtendedKeyUsage, allows signing documents.
            string[] allowed = new string[] { "2.5.29.37.0", "1.3.6.1.5.5.7.3.4",
                "1.3.6.1.5.5.7.3.2", "1.3.6.1.4.1.311.10.3.12", "1.3.6.1.5.5.7.3.36",
                "1.2.840.113583.1.1.5" };
            var enumerator = usages.GetEnumerator();
            while (enumerator.MoveNext())
            {
                Oid oid = enumerator.Current;
                if (Array.IndexOf(allowed, oid.Value) >= 0)
                    return true;
            }
            return false;
        }
        #endregion

        // The key provider is the smart card or USB token driver when the digital signature
        // key is stored on a token, or "Microsoft Software Key Storage Provider" for a
        // software key; it quickly shows whether a PIN prompt is expected.
        internal static string GetKeyProviderName(X509Certificate2 certificate)
        {
            try
            {
                if (certificate == null || !certificate.HasPrivateKey)
                    return null;
                uint providerSize = 0;
                if (!CertGetCertificateContextProperty(certificate.Handle,
                    CertKeyProvInfoPropId, IntPtr.Zero, ref providerSize) || providerSize == 0)
                    return null;
                // The first call returned the needed size; the second fills a buffer of that size.
                IntPtr buffer = Marshal.AllocHGlobal((int)providerSize);
                try
                {
                    if (!CertGetCertificateContextProperty(certificate.Handle,
                        CertKeyProvInfoPropId, buffer, ref providerSize))
                        return null;
                    // The property data starts with a pointer to the container name; the provider
                    // name pointer follows it, IntPtr.Size bytes in.
                    string provider = Marshal.PtrToStringUni(
                        Marshal.ReadIntPtr(buffer, IntPtr.Size));
                    return string.IsNullOrEmpty(provider) ? null : provider;
                }
                finally
                {
                    // The buffer is freed even when the second call fails and the method returns
                    // null.
                    Marshal.FreeHGlobal(buffer);
                }
            }
            catch
            {
                // Any interop failure is treated as an unknown provider rather than stopping the
                // certificate display.
                return null;
            }
        }

        // Shown in the certificate selection so a certificate whose validity period has
        // run out or not yet begun is recognized; selecting one fails with the message of
        // GetCertificateValidityError.
        internal static string GetCertificateValidityMarker(X509Certificate2 certificate)
        {
            DateTime now = DateTime.Now;
            if (certificate.NotAfter < now)
                return " - EXPIRED";
            if (certificate.NotBefore > now)
                return " - NOT VALID YET (valid from "
                    + certificate.NotBefore.ToShortDateString() + ")";
            return string.Empty;
        }

        internal static void CheckCertificateValidityPeriod(X509Certificate2 certificate)
        {
            string error = GetCertificateValidityError(certificate);
            if (error != null)
                throw new CertificateValidityException(error
                    + " Select a valid certificate in the Digital Certificate settings.");
        }

        // The container is written and checked in a temporary file in the destination
        // folder, which replaces the destination only after both steps succeed; a failing
        // run leaves the destination untouched. The temporary file is removed on any exit.
        internal static void WriteContainerSafely(Settings settings, bool usesSigningKey,
            string outputFile, Action<string> write, Action<string> verify)
        {
            // The temporary file is made in the destination folder so the final replace stays on
            // one volume; a missing folder is reported here, before the signer or the token is
            // touched.
            string outputFolder = Path.GetDirectoryName(Path.GetFullPath(outputFile));
            if (!Directory.Exists(outputFolder))
                throw new DirectoryNotFoundException("The destination folder does not exist: "
                    + outputFolder);

            // A PIN pair rejected earlier in this session is refused before any key operation, so
            // the token never sees that PIN again.
            string pinKey = usesSigningKey ? getPinKey(settings) : null;
            if (pinKey != null && rejectedPins.Contains(pinKey))
                throw new PinRejectedException(null);
            // The PIN is handed to the library only for the duration of this run.
            if (pinKey != null)
                DigitalCertificate.SmartCardPin = settings.SmartCardPIN;
            else
                DigitalCertificate.SmartCardPin = null;

            // A new GUID gives every run its own temporary name, so two runs writing the same
            // container do not share a file; the ".tmp" suffix keeps it apart from container
            // files.
            string signedFile = Path.Combine(outputFolder,
                Path.GetFileName(outputFile) + ".signing-" + Guid.NewGuid().ToString("N") + ".tmp");
            try
            {
                // The order is required: the container is verified before it replaces the
                // destination, so a container that fails verification never overwrites a good one.
                write(signedFile);
                verify(signedFile);
                replaceFile(signedFile, outputFile);
            }
            catch (Exception ex)
            {
                // A PIN that was not accepted is not tried again in this session, so the
                // token is not locked by repeated attempts.
                if (pinKey != null && IsPinError(ex))
                    rejectedPins.Add(pinKey);
                throw;
            }
            finally
            {
                // The PIN is cleared on every exit, including failures, so a later run without a
                // PIN cannot reuse it.
                DigitalCertificate.SmartCardPin = null;
                // A failed delete is ignored so that it does not hide the exception of the signing
                // run itself.
                try
                {
                    if (File.Exists(signedFile))
                        File.Delete(signedFile);
                }
                catch { }
            }
        }

        private static void replaceFile(string signedFile, string destinationFile)
        {
            // File.Replace needs an existing destination, so a new container is moved into place
            // instead.
            if (!File.Exists(destinationFile))
            {
                File.Move(signedFile, destinationFile);
                return;
            }
            try
            {
                // A null backup name means no backup copy of the old container is kept.
                File.Replace(signedFile, destinationFile, null);
            }
            catch (IOException)
            {
                // File.Replace is not supported by every file system (some network shares
                // among them), so the signed file is copied over the destination instead.
                File.Copy(signedFile, destinationFile, true);
            }
        }

        private static string getPinKey(Settings settings)
        {
            // Only a certificate store key with a configured PIN gets a key; a PFX file or an
            // empty PIN gives null, and then no rejection is recorded or checked.
            if (!settings.UseCertificatesFromMicrosoftStore || !settings.UseSmartCardPIN
                || string.IsNullOrEmpty(settings.SmartCardPIN))
                return null;
            // Only a hash of the thumbprint and the PIN is kept in memory. The "\n" separates the
            // two parts, so different pairs do not run together into the same text. A changed PIN
            // or another certificate gives another key and may be tried.
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(
                    settings.MicrosoftStoreDigitalCertificateThumbprint + "\n"
                    + settings.SmartCardPIN)));
            }
        }

        // True when the configured PIN was rejected during a signing run in this session.
        internal static bool IsPinRejected(Settings settings)
        {
            string key = getPinKey(settings);
            return key != null && rejectedPins.Contains(key);
        }

        // A PIN that the token rejected, raised by this run or read from a lower layer.
        internal static bool IsPinError(Exception ex)
        {
            // The whole InnerException chain is searched, because the library may wrap the token
            // error in its own exception.
            for (Exception current = ex; current != null; current = current.InnerException)
            {
                if (current is PinRejectedException)
                    return true;
                // 0x8010006B and 0x8010006C: the PIN is wrong or blocked
                if (current.HResult == unchecked((int)0x8010006B)
                    || current.HResult == unchecked((int)0x8010006C))
                    return true;
                // The message is matched as text because this condition is only recognized by its
                // wording.
                if (current.Message != null && current.Message.Contains(
                    "Bypassing PIN Exception"))
                    return true;
            }
            return false;
        }

        private static readonly byte[] activationData = System.Text.Encoding.ASCII
            .GetBytes("SIGNLIB-SERIAL-PLACEHOLDER").Select(b => (byte)(b ^ 0x5A)).ToArray();

        // Hashes of the certificate thumbprint and PIN pairs rejected during this session.
        private static HashSet<string> rejectedPins = new HashSet<string>();
    }
}
