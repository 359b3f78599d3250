/*
 * Holds the application's user-facing strings, defaults and option tables. Each table pairs a
 * fixed array of ids with display-name arrays at the same indexes. Parse methods turn free text
 * into the canonical id through a case-insensitive lookup and return null when nothing matches.
 * IndexOf methods map an id to a list position and fall back to the first entry. The predicates in
 * Operations and SignatureFormats compare with == against the constants, so they only recognize
 * ids in their exact casing, such as those returned by Parse.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ASiCSigner
{
    class Txt
    {
        #region Constants and configuration

        /// <summary>
        /// Declared as long, so it compares with long byte counts without conversion.
        /// </summary>
        internal const long MaxContainerInputSize = 1073741824; // 1 GiB
        /// <summary>
        /// Uses the file-dialog filter form of description, a bar, then patterns separated by
        /// semicolons, so both extensions appear under one entry.
        /// </summary>
        internal const string ContainerFileFilter = "ASiC-E containers (*.asice;*.sce)|*.asice;*.sce";
        internal const string ViewerExecutable = "ASiC Viewer.exe";

        /// <summary>
        /// Returns the stored element rather than the argument, so the result carries the table's
        /// casing: searching { "SHA256" } for "sha256" returns "SHA256". The first match wins, and
        /// no match returns null. A null value matches only a null element, and a null array throws
        /// when the loop starts.
        /// </summary>
        internal static string FindIgnoreCase(string[] values, string value)
        {
            foreach (string candidate in values)
            {
                if (string.Equals(candidate, value, StringComparison.OrdinalIgnoreCase))
                {
                    return candidate;
                }
            }
            return null;
        }

        #endregion

        #region Internal variables

        /// <summary>
        /// Evaluated once, when a static member of Txt is first used, so the path is fixed for the
        /// rest of the run.
        /// </summary>
        internal static string defaultConfigurationFile = Path.Combine(Application.UserAppDataPath, "configuration.xml");
        internal static string encryptionPassword = "ENCRYPTION_PASSWORD_PLACEHOLDER";
        internal static string webSite = "https://www.vendor.example";
        internal static string productWebPage = "https://www.vendor.example/asic-signer/";

        #endregion

        internal class MsgBox
        {
            internal static string warning = "Warning";
            internal static string error = "Error";
            internal static string information = "Information";
            internal static string registration = "Registration";
            /// <summary>
            /// Built when MsgBox is first used from the value productWebPage holds at that moment,
            /// so a later change to productWebPage does not reach this message.
            /// </summary>
            internal static string purchaseRegisteredVersion = "ASiC Signer has expired. Would you like to purchase the registered version from " + productWebPage + "?";
        }

        internal class MainForm
        {
            internal static string defaultHashAlgorithm = "SHA256";
            internal static string certificateInfoIsNotAvailable = "Digital certificate is not set. In order to sign files, select a digital certificate.";
            /// <summary>
            /// The {0} placeholder must be filled by a format call with at least one argument.
            /// </summary>
            internal static string certificateNotFound = "The digital certificate '{0}' was not found in the Windows certificate store. If it is on a token or smart card, insert it and try again.";
            internal static string selectedCertificateNotFound = "The selected digital certificate was not found in the Windows certificate store. If it is on a token or smart card, insert it and try again.";
        }

        internal class DigitalCertificates
        {
            internal static string defaultCertificateStoreCurrentUser = "Current User";
            internal static string certificateInfoIsNotAvailable = "Certificate information is not available.";
        }

        #region Option tables

        internal class CertificateStores
        {
            /// <summary>
            /// These ids are display strings that contain a space, unlike the other tables' ids.
            /// </summary>
            internal const string CurrentUser = "Current User";
            internal const string LocalMachine = "Local Machine";

            internal static string Parse(string value)
            {
                // Spaces are removed before comparing, so "current user", "CurrentUser" and
                // "Current  User" all return "Current User". A null value throws here.
                string normalized = value.Replace(" ", string.Empty);
                if (string.Equals(normalized, "CurrentUser", StringComparison.OrdinalIgnoreCase))
                {
                    return CurrentUser;
                }
                if (string.Equals(normalized, "LocalMachine", StringComparison.OrdinalIgnoreCase))
                {
                    return LocalMachine;
                }
                return null;
            }
        }

        internal class Operations
        {
            internal const string SignFiles = "SignFiles";
            internal const string SignFolder = "SignFolder";
            internal const string SignEachFile = "SignEachFile";
            internal const string CoSign = "CoSign";
            internal const string CoSignFolder = "CoSignFolder";
            internal const string Extend = "Extend";
            internal const string ExtendFolder = "ExtendFolder";

            /// <summary>
            /// Names[i] describes Ids[i], so a new operation must be added to both arrays at the
            /// same position.
            /// </summary>
            internal static readonly string[] Ids = new string[] { SignFiles, SignFolder, SignEachFile, CoSign, CoSignFolder, Extend, ExtendFolder };
            internal static readonly string[] Names = new string[] {
                "Sign files - one container with the selected files",
                "Sign a folder - one container with all its files (subfolders kept)",
                "Sign each file of a folder - one container for each file",
                "Co-sign a container - add a signature",
                "Co-sign all the containers of a folder",
                "Extend a XAdES-B-LTA container - add an archive time-stamp",
                "Extend all the XAdES-B-LTA containers of a folder"};

            /// <summary>
            /// An unknown, null or differently cased id gives 0, which selects SignFiles.
            /// </summary>
            internal static int IndexOf(string id)
            {
                int index = Array.IndexOf(Ids, id);
                return index >= 0 ? index : 0;
            }

            internal static string Parse(string value)
            {
                // Restores canonical casing: "cosign" gives "CoSign", and "co-sign" gives null.
                return FindIgnoreCase(Ids, value);
            }

            internal static bool HasFileListSource(string id)
            {
                // SignFiles is the only operation that takes a list of files.
                return id == SignFiles;
            }

            internal static bool HasFolderSource(string id)
            {
                return id == SignFolder || id == SignEachFile || id == CoSignFolder || id == ExtendFolder;
            }

            internal static bool HasFolderDestination(string id)
            {
                // SignFolder reads a folder but produces a single container, so it is the one
                // folder source without a folder destination.
                return id == SignEachFile || id == CoSignFolder || id == ExtendFolder;
            }

            internal static bool HasContainerSource(string id)
            {
                return id == CoSign || id == Extend;
            }

            internal static bool CreatesContainer(string id)
            {
                return id == SignFiles || id == SignFolder || id == SignEachFile;
            }

            internal static bool IsCoSign(string id)
            {
                return id == CoSign || id == CoSignFolder;
            }

            internal static bool IsExtend(string id)
            {
                return id == Extend || id == ExtendFolder;
            }

            internal static bool RequiresCertificate(string id)
            {
                // Anything that is not an extend operation counts as needing a certificate,
                // including an unknown id.
                return !IsExtend(id);
            }

            internal static bool CanUpdateInPlace(string id)
            {
                // True exactly for the operations that start from existing containers rather than
                // creating new ones.
                return IsCoSign(id) || IsExtend(id);
            }
        }

        internal class SignatureFormats
        {
            internal const string XadesB = "XAdES-B";
            internal const string XadesT = "XAdES-T";
            internal const string XadesLT = "XAdES-LT";
            internal const string XadesLTA = "XAdES-LTA";

            internal static readonly string[] Ids = new string[] { XadesB, XadesT, XadesLT, XadesLTA };
            /// <summary>
            /// baselineLevels[i] is the profile name for Ids[i], so the two arrays must keep the
            /// same order and length.
            /// </summary>
            private static readonly string[] baselineLevels = new string[] { "XAdES-B-B", "XAdES-B-T", "XAdES-B-LT", "XAdES-B-LTA" };
            internal static readonly string[] Names = new string[] {
                "ASiC-E XAdES-B-B - basic (recommended)",
                "ASiC-E XAdES-B-T - with time-stamp",
                "ASiC-E XAdES-B-LT - long term validation",
                "ASiC-E XAdES-B-LTA - long term archival"};

            internal static int IndexOf(string id)
            {
                int index = Array.IndexOf(Ids, id);
                return index >= 0 ? index : 0;
            }

            internal static string BaselineName(string id)
            {
                int index = Array.IndexOf(Ids, id);
                // "XAdES-LT" becomes "XAdES-B-LT", and an unknown id comes back unchanged rather
                // than as null.
                return index >= 0 ? baselineLevels[index] : id;
            }

            /// <summary>
            /// Accepts the short id as well as the baseline profile name.
            /// </summary>
            internal static string Parse(string value)
            {
                string id = FindIgnoreCase(Ids, value);
                if (id != null)
                {
                    return id;
                }
                // A value that matches neither table makes FindIgnoreCase return null,
                // Array.IndexOf then returns -1, and the method returns null. For example,
                // "xades-b-lta" is found at index 3 and maps to "XAdES-LTA".
                int index = Array.IndexOf(baselineLevels, FindIgnoreCase(baselineLevels, value));
                return index >= 0 ? Ids[index] : null;
            }

            internal static bool UsesTimeStamp(string id)
            {
                // Every format except XAdES-B needs a time-stamp.
                return id == XadesT || id == XadesLT || id == XadesLTA;
            }

            internal static bool UsesRevocationData(string id)
            {
                // Only the two levels above XAdES-T carry revocation data, so each of them also
                // uses a time-stamp.
                return id == XadesLT || id == XadesLTA;
            }
        }

        internal class HashAlgorithms
        {
            internal static readonly string[] Ids = new string[] { "SHA256", "SHA384", "SHA512" };

            internal static string Parse(string value)
            {
                // Hyphens are stripped first, so "sha-384" gives "SHA384". A null value throws
                // before the lookup.
                return FindIgnoreCase(Ids, value.Replace("-", string.Empty));
            }
        }

        internal class RevocationData
        {
            /// <summary>
            /// Names and ShortNames share these indexes. Names is the longer list text, and
            /// ShortNames is the brief label for the same choice.
            /// </summary>
            internal static readonly string[] Ids = new string[] { "IncludeOcspOnly", "IncludeCrl", "IncludeCrlAndOcsp", "None" };
            internal static readonly string[] Names = new string[] {
                "OCSP responses (CRL only when OCSP is not available)",
                "CRLs",
                "CRLs and OCSP responses",
                "No revocation data (only the certificates)"};
            internal static readonly string[] ShortNames = new string[] {
                "OCSP responses",
                "CRLs",
                "CRLs and OCSP responses",
                "none (only the certificates)"};
            /// <summary>
            /// Matches Ids[0], which is also the entry IndexOf falls back to for an unknown id.
            /// </summary>
            internal static string defaultId = "IncludeOcspOnly";

            internal static int IndexOf(string id)
            {
                int index = Array.IndexOf(Ids, id);
                return index >= 0 ? index : 0;
            }

            internal static string Parse(string value)
            {
                return FindIgnoreCase(Ids, value);
            }
        }

        internal class CommitmentTypes
        {
            /// <summary>
            /// Equal to Ids[0], so the explicit "no commitment" choice and the IndexOf fallback
            /// select the same entry.
            /// </summary>
            internal const string None = "None";

            internal static readonly string[] Ids = new string[] { "None", "ProofOfOrigin", "ProofOfReceipt", "ProofOfDelivery", "ProofOfSender", "ProofOfApproval", "ProofOfCreation" };
            internal static readonly string[] Names = new string[] {
                "None (no commitment is declared)",
                "Proof of origin - created, approved and sent the files",
                "Proof of receipt - received the files",
                "Proof of delivery - the files were delivered to a recipient",
                "Proof of sender - sent the files (not necessarily created them)",
                "Proof of approval - approved the content of the files",
                "Proof of creation - created the files (not necessarily approved them)"};
            internal static readonly string[] ShortNames = new string[] {
                "None",
                "Proof of origin",
                "Proof of receipt",
                "Proof of delivery",
                "Proof of sender",
                "Proof of approval",
                "Proof of creation"};

            internal static int IndexOf(string id)
            {
                int index = Array.IndexOf(Ids, id);
                return index >= 0 ? index : 0;
            }

            internal static string Parse(string value)
            {
                return FindIgnoreCase(Ids, value);
            }
        }

        internal class ContainerExtensions
        {
            internal const string Asice = ".asice";
            internal const string Sce = ".sce";
            internal static readonly string[] Ids = new string[] { Asice, Sce };

            internal static int IndexOf(string id)
            {
                int index = Array.IndexOf(Ids, id);
                return index >= 0 ? index : 0;
            }

            internal static string Parse(string value)
            {
                // A missing leading dot is added before the lookup, so "asice" and ".ASICE" both
                // give ".asice". A null value throws.
                return FindIgnoreCase(Ids, value.StartsWith(".") ? value : "." + value);
            }

            internal static bool IsContainer(string path)
            {
                // GetExtension returns only the last extension with its dot, so "report.pdf.sce"
                // gives ".sce". A path without an extension gives an empty string, which matches
                // neither constant.
                string extension = Path.GetExtension(path);
                return string.Equals(extension, Asice, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(extension, Sce, StringComparison.OrdinalIgnoreCase);
            }
        }

        internal class PolicyDigestAlgorithms
        {
            /// <summary>
            /// Unlike HashAlgorithms, this table also accepts SHA1. Its order sets the IndexOf
            /// fallback to SHA256.
            /// </summary>
            internal static readonly string[] Ids = new string[] { "SHA256", "SHA384", "SHA512", "SHA1" };

            internal static int IndexOf(string id)
            {
                int index = Array.IndexOf(Ids, id);
                return index >= 0 ? index : 0;
            }

            internal static string Parse(string value)
            {
                return FindIgnoreCase(Ids, value.Replace("-", string.Empty));
            }

            /// <summary>
            /// Lengths are in bytes: 20 for SHA-1 (160 bits), 48 for SHA-384 and 64 for SHA-512.
            /// The default of 32 covers SHA256 and any unrecognized id.
            /// </summary>
            internal static int DigestLength(string id)
            {
                switch (id)
                {
                    case "SHA1":
                        return 20;
                    case "SHA384":
                        return 48;
                    case "SHA512":
                        return 64;
                    default:
                        return 32;
                }
            }

            /// <summary>
            /// Uses the same fallback as DigestLength, so for any id, including an unknown one, the
            /// returned algorithm's hash size divided by 8 equals DigestLength(id). The caller gets
            /// a new disposable object on each call and must dispose it.
            /// </summary>
            internal static System.Security.Cryptography.HashAlgorithm Create(string id)
            {
                switch (id)
                {
                    case "SHA1":
                        return System.Security.Cryptography.SHA1.Create();
                    case "SHA384":
                        return System.Security.Cryptography.SHA384.Create();
                    case "SHA512":
                        return System.Security.Cryptography.SHA512.Create();
                    default:
                        return System.Security.Cryptography.SHA256.Create();
                }
            }
        }

        #endregion

        internal class TimeStamping
        {
            /// <summary>
            /// Time-stamp requests default to SHA256, the same value as the signing default in
            /// MainForm.
            /// </summary>
            internal static string defaultHashAlgorithm = "SHA256";
            internal static string defaultTsaServer = "https://ca.vendor.example/TSAServer.aspx";
        }
    }
}
