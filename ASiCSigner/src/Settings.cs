/*
 * Loads, validates and saves the signer's settings, kept as public fields whose initializers are
 * the defaults. The constructor only records the file path, writing a default file if none exists;
 * ReadConfiguration must be called to load the values through XMLConfig. Each value passes through
 * a typed reader that returns the field's current value when the entry is missing, empty or
 * rejected, and adds a message to InvalidValues when it is rejected. SaveConfiguration writes
 * every field back with explanatory comments, and the PIN and passwords are stored encrypted with
 * Encrypt and read back with Decrypt.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Security.Cryptography;

namespace ASiCSigner
{
    class Settings
    {
        /// <summary>
        /// ReadConfiguration forces this to false when GetSignaturePolicyError rejects the policy
        /// fields, so after a read a true value means the four policy fields passed that check.
        /// </summary>
        public bool UseSignaturePolicy = false;
        public bool UseSmartCardPIN = false;
        public bool TimeStampRequiresAuthentication = false;
        /// <summary>
        /// Cleared together with TimeStampPolicy when the policy is required but is not an OID that
        /// isValidOid accepts.
        /// </summary>
        public bool TimeStampRequiresPolicy = false;
        /// <summary>
        /// One message per rejected value. It is cleared only after the file loads successfully in
        /// ReadConfiguration and is joined by GetInvalidValuesMessage.
        /// </summary>
        public System.Collections.Generic.List<string> InvalidValues = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Used by ReadConfiguration and by the parameterless SaveConfiguration; saving to another
        /// path does not change it.
        /// </summary>
        private string _configurationFile;

        /// <summary>
        /// These initializers serve twice: they are the values written to a new file, and, because
        /// ReadConfiguration passes each field's current value as the default, they are the
        /// fallback for missing or invalid entries on the first read.
        /// </summary>
        public string Operation = "SignFiles";
        public string SourcePath = string.Empty;
        public string DestinationPath = string.Empty;
        public string HashAlgorithm = Txt.MainForm.defaultHashAlgorithm;
        public string SignatureFormat = "XAdES-B";
        public string ContainerExtension = ".asice";
        public string CommitmentType = "None";
        public string ProductionPlaceCity = string.Empty;
        public string ProductionPlaceStreetAddress = string.Empty;
        public string ProductionPlaceStateOrProvince = string.Empty;
        public string ProductionPlacePostalCode = string.Empty;
        public string ProductionPlaceCountryName = string.Empty;

        public string SignaturePolicyIdentifier = string.Empty;
        public string SignaturePolicyDigestAlgorithm = "SHA256";
        public string SignaturePolicyDigestValue = string.Empty;
        public string SignaturePolicyUrl = string.Empty;

        public bool UseCertificatesFromMicrosoftStore = true;
        public string CertificateStore = "Current User";
        public string MicrosoftStoreDigitalCertificateThumbprint = string.Empty;
        public string MicrosoftStoreDigitalCertificateName = string.Empty;
        /// <summary>
        /// Held in clear text in memory; only the saved file contains the encrypted form.
        /// </summary>
        public string SmartCardPIN = string.Empty;
        public string PFXFileDigitalCertificatePath = string.Empty;
        public string PFXDigitalCertificatePassword = string.Empty;
        public string RevocationDataType = Txt.RevocationData.defaultId;
        /// <summary>
        /// Although it is a decimal, it is read through readInteger with the range 10 to 1000000,
        /// and the saved comment describes it as kilobytes.
        /// </summary>
        public decimal RevocationDataSize = new decimal(1024);

        public string TimeStampServerURL = Txt.TimeStamping.defaultTsaServer;
        public string TimeStampUserName = string.Empty;
        public string TimeStampServerPassword = string.Empty;
        public string TimeStampPolicy = string.Empty;
        public bool TimeStampUseNonce = true;
        public string TimeStampHashAlgorithm = Txt.TimeStamping.defaultHashAlgorithm;

        /// <summary>
        /// Does not read the file. When the file is missing it saves the defaults, so a following
        /// ReadConfiguration finds a file to load.
        /// </summary>
        public Settings(string configFile)
        {
            _configurationFile = configFile;

            if (!File.Exists(configFile))
            {
                this.SaveConfiguration();
            }
        }

        // Moves a damaged configuration file and creates a new one with the default settings.
        // Returns the path of the moved file.
        internal static string ResetDamagedConfiguration(string configFile)
        {
            // The damaged file is kept next to the original. If a .bad file already exists, a
            // timestamp to the second is appended instead, so the earlier copy is not overwritten.
            var badFile = configFile + ".bad";

            if (File.Exists(badFile))
            {
                badFile = configFile + ".bad-" + DateTime.Now.ToString("yyyyMMdd-HHmmss");
            }

            File.Move(configFile, badFile);
            // Because the file was just moved away, the constructor writes a fresh default file;
            // the instance itself is not kept.
            new Settings(configFile);

            return badFile;
        }

        internal string GetInvalidValuesMessage()
        {
            // Returns an empty string when there are no messages.
            return String.Join(Environment.NewLine, InvalidValues.ToArray());
        }

        private void addInvalidValue(string name, string value, string validValues)
        {
            // E.g. name "Operation", value "Foo", validValues "A, B" gives "Operation: 'Foo' is
            // not valid (valid values: A, B).".
            InvalidValues.Add(name + ": '" + value + "' is not valid (valid values: " + validValues + ").");
        }

        private static string readText(XMLConfig xmlConfig, string name, string defaultValue)
        {
            string value;
            // Does no validation. Unlike the other readers, an element that is present but empty
            // returns the empty string rather than the default.
            return (xmlConfig.TryGetConfigValue(name, out value) ? value : defaultValue);
        }

        private bool readBool(XMLConfig xmlConfig, string name, bool defaultValue)
        {
            string value;
            // Missing and empty entries both silently keep the default; only a non-empty value
            // that fails to parse produces a message.
            if (!xmlConfig.TryGetConfigValue(name, out value) || value.Length == 0)
            {
                return defaultValue;
            }

            bool result;
            // Boolean.TryParse accepts "True" or "false" in any case, but not "1" or "yes".
            if (Boolean.TryParse(value, out result))
            {
                return result;
            }

            addInvalidValue(name, value, "True, False");
            return defaultValue;
        }

        /// <summary>
        /// The parse delegate returns the canonical form of a recognised value, or null; the
        /// canonical form is what gets stored, so a different spelling in the file is normalised on
        /// the next save.
        /// </summary>
        private string readChoice(XMLConfig xmlConfig, string name, string defaultValue, Func<string, string> parse, string[] validValues)
        {
            string value;
            if (!xmlConfig.TryGetConfigValue(name, out value) || value.Length == 0)
            {
                return defaultValue;
            }

            // A null result means the value is not recognised, and the message lists validValues
            // joined with commas.
            var parsed = parse(value);
            if (parsed != null)
            {
                return parsed;
            }

            addInvalidValue(name, value, String.Join(", ", validValues));
            return defaultValue;
        }

        /// <summary>
        /// Works like readChoice with the hash algorithm list, but gives a specific message for
        /// SHA1.
        /// </summary>
        private string readHashAlgorithm(XMLConfig xmlConfig, string name, string defaultValue)
        {
            string value;
            if (!xmlConfig.TryGetConfigValue(name, out value) || value.Length == 0)
            {
                return defaultValue;
            }

            var parsed = Txt.HashAlgorithms.Parse(value);
            if (parsed != null)
            {
                return parsed;
            }

            // SHA1 is refused explicitly, so the message explains why instead of saying 'not valid'.
            if (String.Equals(value.Replace("-", String.Empty), "SHA1", StringComparison.OrdinalIgnoreCase))
            {
                // Dashes are removed before the comparison, so "SHA-1", "sha1" and "Sha-1" all get
                // this explanation instead of the generic message.
                InvalidValues.Add(name + ": SHA1 is not supported for the signatures because it is not secure " +
                    "(valid values: " + String.Join(", ", Txt.HashAlgorithms.Ids) + ").");
            }
            else
            {
                addInvalidValue(name, value, String.Join(", ", Txt.HashAlgorithms.Ids));
            }

            return defaultValue;
        }

        /// <summary>
        /// Parses with the invariant culture and NumberStyles.Integer, which allows surrounding
        /// whitespace and a leading sign but no thousands separators. Overflow and out-of-range
        /// values both fail. E.g. "5" with a range of 10 to 1000000 gives the message "an integer
        /// number from 10 to 1000000" and keeps the default.
        /// </summary>
        private int readInteger(XMLConfig xmlConfig, string name, int defaultValue, int minimum, int maximum)
        {
            string value;
            if (!xmlConfig.TryGetConfigValue(name, out value) || value.Length == 0)
            {
                return defaultValue;
            }

            int result;
            if (Int32.TryParse(value, System.Globalization.NumberStyles.Integer,
                System.Globalization.CultureInfo.InvariantCulture, out result) && result >= minimum && result <= maximum)
            {
                return result;
            }

            addInvalidValue(name, value, "an integer number from " + minimum + " to " + maximum);
            return defaultValue;
        }

        /// <summary>
        /// Any exception from Decrypt, such as malformed Base64 or a padding error, is turned into
        /// a message and the default, so one bad secret does not stop the rest of the read.
        /// </summary>
        private string readEncrypted(XMLConfig xmlConfig, string name, string defaultValue)
        {
            string value;
            if (!xmlConfig.TryGetConfigValue(name, out value) || value.Length == 0)
            {
                return defaultValue;
            }

            try
            {
                return Decrypt(value);
            }
            catch (Exception)
            {
                // The PIN and the passwords are stored encrypted; a configuration which is not encrypted, or was
                // encrypted differently, cannot be decrypted. Keep the default instead of stopping the application.
                InvalidValues.Add(name + ": the value cannot be decrypted. It must be set with the application, " +
                    "which saves it encrypted.");
                return defaultValue;
            }
        }

        /// <summary>
        /// Drops every character that is not an ASCII letter, digit or whitespace, then removes
        /// spaces, trims and uppercases. E.g. "ab cd:12" gives "ABCD12".
        /// </summary>
        private static string cleanThumbprint(string thumbprint)
        {
            Regex rgx = new Regex("[^a-zA-Z0-9\\s]");
            return rgx.Replace(thumbprint, "").Replace(" ", "").Trim().ToUpper();
        }

        /// <summary>
        /// Relies on the DerObjectIdentifier constructor rejecting a malformed identifier by
        /// throwing; any exception counts as not valid.
        /// </summary>
        private static bool isValidOid(string oid)
        {
            try
            {
                new Org.BouncyCastle.Asn1.DerObjectIdentifier(oid);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Checks the explicit signature policy configuration. Returns null when the configuration is valid;
        // otherwise the reason why it is not.
        internal static string GetSignaturePolicyError(string identifier, string digestAlgorithm, string digestValue, string url)
        {
            // A null identifier is treated as empty, and surrounding whitespace is ignored.
            identifier = (identifier ?? string.Empty).Trim();
            if (identifier.Length == 0)
            {
                return "the policy identifier is not set.";
            }

            // The identifier may be given as a URI-reference "urn:oid:1.2.3.4".
            var oid = identifier.StartsWith("urn:oid:", StringComparison.OrdinalIgnoreCase) ? identifier.Substring(8) : identifier;
            if (Regex.IsMatch(oid, "^[0-9.]+$"))
            {
                if (!isValidOid(oid))
                {
                    return "the policy identifier '" + identifier + "' is not a valid OID.";
                }
            }
            // A text identifier is used too, as an absolute URI ('urn' or 'http').
            else if (!Uri.IsWellFormedUriString(identifier, UriKind.Absolute))
            {
                return "the policy identifier '" + identifier + "' is not an OID (e.g. 1.2.3.4) or an absolute URI.";
            }

            // Parse returns the canonical algorithm name or null, and the canonical name is what
            // DigestLength is asked about.
            var hashAlgorithm = Txt.PolicyDigestAlgorithms.Parse(digestAlgorithm ?? string.Empty);
            if (hashAlgorithm == null)
            {
                return "the digest algorithm '" + digestAlgorithm + "' is not valid (valid values: " +
                    String.Join(", ", Txt.PolicyDigestAlgorithms.Ids) + ").";
            }

            byte[] digest;
            try
            {
                // The value is trimmed first. A null or empty value decodes to zero bytes and is
                // judged by the length check below.
                digest = Convert.FromBase64String((digestValue ?? string.Empty).Trim());
            }
            catch (FormatException)
            {
                return "the digest value of the policy document is not a Base64 value.";
            }

            // The decoded length must match the algorithm exactly. E.g. a 44-character Base64
            // value ending in one '=' decodes to 32 bytes, which is the size of a SHA256 digest.
            if (digest.Length != Txt.PolicyDigestAlgorithms.DigestLength(hashAlgorithm))
            {
                return "the digest value of the policy document has " + digest.Length + " bytes; a " + hashAlgorithm +
                    " digest has " + Txt.PolicyDigestAlgorithms.DigestLength(hashAlgorithm) + " bytes.";
            }

            // The URL is optional. It is checked after trimming, but the message quotes it as
            // given.
            if (!String.IsNullOrEmpty(url) && !Uri.IsWellFormedUriString(url.Trim(), UriKind.Absolute))
            {
                return "the URL of the policy document '" + url + "' is not an absolute URL.";
            }

            // A null result means the configuration is usable; any other result is a sentence
            // ending in a period that callers append to.
            return null;
        }

        /// <summary>
        /// Loading errors from XMLConfig.ReadConfiguration, such as malformed XML or a wrong root
        /// element, propagate before any field or message changes. Callers can then use
        /// ResetDamagedConfiguration.
        /// </summary>
        public void ReadConfiguration()
        {
            XMLConfig xmlConfig = new XMLConfig(this._configurationFile);
            xmlConfig.ReadConfiguration();
            // Cleared only after a successful load, so messages from the previous read remain if
            // loading throws.
            InvalidValues.Clear();

            this.Operation = readChoice(xmlConfig, "Operation", this.Operation, Txt.Operations.Parse, Txt.Operations.Ids);
            this.SourcePath = readText(xmlConfig, "SourcePath", this.SourcePath);
            this.DestinationPath = readText(xmlConfig, "DestinationPath", this.DestinationPath);
            this.HashAlgorithm = readHashAlgorithm(xmlConfig, "HashAlgorithm", this.HashAlgorithm);
            this.SignatureFormat = readChoice(xmlConfig, "SignatureFormat", this.SignatureFormat, Txt.SignatureFormats.Parse, Txt.SignatureFormats.Ids);

            this.ContainerExtension = readChoice(xmlConfig, "ContainerExtension", this.ContainerExtension, Txt.ContainerExtensions.Parse, Txt.ContainerExtensions.Ids);
            this.CommitmentType = readChoice(xmlConfig, "CommitmentType", this.CommitmentType, Txt.CommitmentTypes.Parse, Txt.CommitmentTypes.Ids);
            this.ProductionPlaceCity = readText(xmlConfig, "ProductionPlaceCity", this.ProductionPlaceCity);
            this.ProductionPlaceStreetAddress = readText(xmlConfig, "ProductionPlaceStreetAddress", this.ProductionPlaceStreetAddress);
            this.ProductionPlaceStateOrProvince = readText(xmlConfig, "ProductionPlaceStateOrProvince", this.ProductionPlaceStateOrProvince);
            this.ProductionPlacePostalCode = readText(xmlConfig, "ProductionPlacePostalCode", this.ProductionPlacePostalCode);
            this.ProductionPlaceCountryName = readText(xmlConfig, "ProductionPlaceCountryName", this.ProductionPlaceCountryName);

            this.UseSignaturePolicy = readBool(xmlConfig, "UseSignaturePolicy", this.UseSignaturePolicy);
            this.SignaturePolicyIdentifier = readText(xmlConfig, "SignaturePolicyIdentifier", this.SignaturePolicyIdentifier);
            this.SignaturePolicyDigestAlgorithm = readChoice(xmlConfig, "SignaturePolicyDigestAlgorithm", this.SignaturePolicyDigestAlgorithm,
                Txt.PolicyDigestAlgorithms.Parse, Txt.PolicyDigestAlgorithms.Ids);
            this.SignaturePolicyDigestValue = readText(xmlConfig, "SignaturePolicyDigestValue", this.SignaturePolicyDigestValue);
            this.SignaturePolicyUrl = readText(xmlConfig, "SignaturePolicyUrl", this.SignaturePolicyUrl);

            // This cross-field check has to come after all four policy fields are read. On failure
            // only the flag is turned off; the values themselves are kept and are saved back
            // unchanged.
            if (this.UseSignaturePolicy)
            {
                var policyError = GetSignaturePolicyError(this.SignaturePolicyIdentifier, this.SignaturePolicyDigestAlgorithm,
                    this.SignaturePolicyDigestValue, this.SignaturePolicyUrl);
                if (policyError != null)
                {
                    InvalidValues.Add("Signature policy: " + policyError + " The signature policy is not used.");
                    this.UseSignaturePolicy = false;
                }
            }

            this.UseCertificatesFromMicrosoftStore = readBool(xmlConfig, "UseCertificatesFromMicrosoftStore", this.UseCertificatesFromMicrosoftStore);
            // The valid values are listed here directly rather than taken from
            // Txt.CertificateStores.
            this.CertificateStore = readChoice(xmlConfig, "CertificateStore", this.CertificateStore, Txt.CertificateStores.Parse,
                new[] { "Current User", "Local Machine" });
            // The default passes through cleanThumbprint as well, so the field is always in its
            // cleaned form after a read.
            this.MicrosoftStoreDigitalCertificateThumbprint = cleanThumbprint(readText(
                xmlConfig, "MicrosoftStoreDigitalCertificateThumbprint", this.MicrosoftStoreDigitalCertificateThumbprint));
            this.MicrosoftStoreDigitalCertificateName = readText(xmlConfig, "MicrosoftStoreDigitalCertificateName", this.MicrosoftStoreDigitalCertificateName);

            this.UseSmartCardPIN = readBool(xmlConfig, "UseSmartCardPIN", this.UseSmartCardPIN);
            this.SmartCardPIN = readEncrypted(xmlConfig, "SmartCardPIN", this.SmartCardPIN);
            this.PFXFileDigitalCertificatePath = readText(xmlConfig, "PFXFileDigitalCertificatePath", this.PFXFileDigitalCertificatePath);
            this.PFXDigitalCertificatePassword = readEncrypted(xmlConfig, "PFXDigitalCertificatePassword", this.PFXDigitalCertificatePassword);
            this.RevocationDataType = readChoice(xmlConfig, "RevocationDataType", this.RevocationDataType, Txt.RevocationData.Parse, Txt.RevocationData.Ids);
            // The decimal default is cast to int for the reader; with the initial 1024 the result
            // is 1024 when the entry is missing or invalid.
            this.RevocationDataSize = readInteger(xmlConfig, "RevocationDataSize", (int)this.RevocationDataSize, 10, 1000000);

            this.TimeStampServerURL = readText(xmlConfig, "TimeStampServerURL", this.TimeStampServerURL);
            this.TimeStampRequiresAuthentication = readBool(xmlConfig, "TimeStampRequiresAuthentication", this.TimeStampRequiresAuthentication);
            this.TimeStampUserName = readText(xmlConfig, "TimeStampUserName", this.TimeStampUserName);
            this.TimeStampServerPassword = readEncrypted(xmlConfig, "TimeStampServerPassword", this.TimeStampServerPassword);
            this.TimeStampRequiresPolicy = readBool(xmlConfig, "TimeStampRequiresPolicy", this.TimeStampRequiresPolicy);
            this.TimeStampPolicy = readText(xmlConfig, "TimeStampPolicy", this.TimeStampPolicy);
            this.TimeStampUseNonce = readBool(xmlConfig, "TimeStampUseNonce", this.TimeStampUseNonce);
            this.TimeStampHashAlgorithm = readHashAlgorithm(xmlConfig, "TimeStampHashAlgorithm", this.TimeStampHashAlgorithm);

            // Checked only after both fields are read, and only when a policy is required. E.g. a
            // policy of "abc" adds a message, turns the requirement off and empties the policy, so
            // the next save stores the corrected state.
            if (this.TimeStampRequiresPolicy && !isValidOid(this.TimeStampPolicy))
            {
                addInvalidValue("TimeStampPolicy", this.TimeStampPolicy, "an OID, e.g. 1.2.3.4.5");
                this.TimeStampRequiresPolicy = false;
                this.TimeStampPolicy = string.Empty;
            }
        }

        /// <summary>
        /// Writes to the path given to the constructor.
        /// </summary>
        public void SaveConfiguration()
        {
            try
            {
                this.SaveConfiguration(this._configurationFile);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Entries are written in the order of these calls. A third argument becomes an XML comment
        /// placed before its element, and a path other than the configuration file writes a copy
        /// without changing which file is read later.
        /// </summary>
        public void SaveConfiguration(string path)
        {
            try
            {
                XMLConfig xmlConfig = new XMLConfig(path);

                // Save the values manually into the XML file...it will have descriptive comments as nodes...
                xmlConfig.SetConfigValue("Operation", this.Operation,
                    "Operation of the interface: " + String.Join(", ", Txt.Operations.Ids) + ".");
                xmlConfig.SetConfigValue("SourcePath", this.SourcePath, "The source folder of the folder operations.");
                xmlConfig.SetConfigValue("DestinationPath", this.DestinationPath, "The destination folder of the folder operations.");
                xmlConfig.SetConfigValue("SignatureFormat", this.SignatureFormat,
                    "Signature level of the XAdES signatures of the ASiC-E containers: XAdES-B, XAdES-T, XAdES-LT or XAdES-LTA. " +
                    "XAdES-T, XAdES-LT and XAdES-LTA require a time stamp server.");
                xmlConfig.SetConfigValue("HashAlgorithm", this.HashAlgorithm,
                    "Algorithm used for digital signature creation: SHA256, SHA384 or SHA512.");
                xmlConfig.SetConfigValue("ContainerExtension", this.ContainerExtension, "The extension of the new containers: .asice or .sce.");
                xmlConfig.SetConfigValue("CommitmentType", this.CommitmentType,
                    "Commitment type declared by the signer: " + String.Join(", ", Txt.CommitmentTypes.Ids) + ".");
                // This single comment introduces all five production place entries; the four that
                // follow are added without comments.
                xmlConfig.SetConfigValue("ProductionPlaceCity", this.ProductionPlaceCity,
                    "The place where the signatures are created (all the values are optional; the country should be an ISO 3166 code, e.g. RO).");
                xmlConfig.SetConfigValue("ProductionPlaceStreetAddress", this.ProductionPlaceStreetAddress);
                xmlConfig.SetConfigValue("ProductionPlaceStateOrProvince", this.ProductionPlaceStateOrProvince);
                xmlConfig.SetConfigValue("ProductionPlacePostalCode", this.ProductionPlacePostalCode);
                xmlConfig.SetConfigValue("ProductionPlaceCountryName", this.ProductionPlaceCountryName);

                // Bool.ToString gives "True" or "False", which readBool parses back.
                xmlConfig.SetConfigValue("UseSignaturePolicy", this.UseSignaturePolicy.ToString(),
                    "Explicit signature policy: identifier (OID or URI), digest algorithm of the policy document " +
                    "(SHA256, SHA384, SHA512, SHA1), digest value (Base64) and URL (optional).");
                xmlConfig.SetConfigValue("SignaturePolicyIdentifier", this.SignaturePolicyIdentifier);
                xmlConfig.SetConfigValue("SignaturePolicyDigestAlgorithm", this.SignaturePolicyDigestAlgorithm);
                xmlConfig.SetConfigValue("SignaturePolicyDigestValue", this.SignaturePolicyDigestValue);
                xmlConfig.SetConfigValue("SignaturePolicyUrl", this.SignaturePolicyUrl);

                xmlConfig.SetConfigValue("UseCertificatesFromMicrosoftStore", this.UseCertificatesFromMicrosoftStore.ToString(),
                    "The certificate is loaded from Microsoft Certificate Store.");
                xmlConfig.SetConfigValue("CertificateStore", this.CertificateStore, "Current User or Local Machine");
                xmlConfig.SetConfigValue("MicrosoftStoreDigitalCertificateThumbprint", this.MicrosoftStoreDigitalCertificateThumbprint,
                    "The certificate is loaded using the certificate Thumbprint - unique.");
                xmlConfig.SetConfigValue("MicrosoftStoreDigitalCertificateName", this.MicrosoftStoreDigitalCertificateName,
                    "The name of the certificate, shown when the certificate is not found (e.g. the token is not inserted).");
                xmlConfig.SetConfigValue("UseSmartCardPIN", this.UseSmartCardPIN.ToString(), "To bypass the Smart Card PIN dialog.");
                // Encrypt returns an empty string for an empty PIN, so an unset PIN is saved as an
                // empty element and reads back as the default.
                xmlConfig.SetConfigValue("SmartCardPIN", this.Encrypt(this.SmartCardPIN));
                xmlConfig.SetConfigValue("PFXFileDigitalCertificatePath", this.PFXFileDigitalCertificatePath, "The certificate is loaded from a PFX file.");
                xmlConfig.SetConfigValue("PFXDigitalCertificatePassword", this.Encrypt(this.PFXDigitalCertificatePassword));
                xmlConfig.SetConfigValue("RevocationDataType", this.RevocationDataType,
                    "Revocation data included on the XAdES-B-LT and XAdES-B-LTA signatures and with the archive time-stamps: " +
                    "IncludeOcspOnly, IncludeCrl, IncludeCrlAndOcsp or None.");
                // Written with the invariant culture, so the default 1024 is saved as "1024",
                // which readInteger accepts on the next read.
                xmlConfig.SetConfigValue("RevocationDataSize", this.RevocationDataSize.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    "RevocationDataSize - maximum size of a CRL, in kilobytes");

                xmlConfig.SetConfigValue("TimeStampServerURL", this.TimeStampServerURL);
                xmlConfig.SetConfigValue("TimeStampRequiresAuthentication", this.TimeStampRequiresAuthentication.ToString());
                xmlConfig.SetConfigValue("TimeStampUserName", this.TimeStampUserName);
                xmlConfig.SetConfigValue("TimeStampServerPassword", this.Encrypt(this.TimeStampServerPassword));
                xmlConfig.SetConfigValue("TimeStampRequiresPolicy", this.TimeStampRequiresPolicy.ToString());
                xmlConfig.SetConfigValue("TimeStampPolicy", this.TimeStampPolicy);
                xmlConfig.SetConfigValue("TimeStampUseNonce", this.TimeStampUseNonce.ToString());
                xmlConfig.SetConfigValue("TimeStampHashAlgorithm", this.TimeStampHashAlgorithm);

                // The argument becomes the comment placed before the root element.
                xmlConfig.SaveConfigFile("ASiC Signer Configuration");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Must mirror Encrypt exactly: the same password and salt, the key taken first and then
        /// the IV from the same derivation, and UTF-16 text. Changing either method alone makes
        /// every stored secret unreadable, and readEncrypted would report each one.
        /// </summary>
        private string Decrypt(string cipherText)
        {
            try
            {
                PasswordDeriveBytes pderiverBytes = new PasswordDeriveBytes(Txt.encryptionPassword, new byte[] { 0x00, 0x00 });
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                MemoryStream ms = new MemoryStream();
                AesCryptoServiceProvider AES = new AesCryptoServiceProvider();
                AES.Key = pderiverBytes.GetBytes(32);
                // The IV is the next 16 bytes of the same derivation, so the order of these two
                // calls fixes both values.
                AES.IV = pderiverBytes.GetBytes(16);
                CryptoStream cs = new CryptoStream(ms, AES.CreateDecryptor(), CryptoStreamMode.Write);
                cs.Write(cipherBytes, 0, cipherBytes.Length);
                // Closing the stream flushes the final block and removes the padding; the output
                // is only complete after this call, and MemoryStream.ToArray still works on the
                // closed stream.
                cs.Close();
                return System.Text.Encoding.Unicode.GetString(ms.ToArray());
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// An empty value is stored as an empty string rather than encrypted, which keeps unset
        /// secrets empty in the file.
        /// </summary>
        private string Encrypt(string clearText)
        {
            try
            {
                if (clearText == string.Empty)
                {
                    return String.Empty;
                }
                else
                {
                    PasswordDeriveBytes pderiverBytes = new PasswordDeriveBytes(Txt.encryptionPassword, new byte[] { 0x00, 0x00 });
                    // UTF-16 matches the decoding in Decrypt. E.g. "1234" becomes 8 bytes, is
                    // padded to one 16-byte AES block and is saved as a 24-character Base64
                    // string.
                    byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(clearText);
                    MemoryStream ms = new MemoryStream();
                    AesCryptoServiceProvider AES = new AesCryptoServiceProvider();
                    AES.Key = pderiverBytes.GetBytes(32);
                    AES.IV = pderiverBytes.GetBytes(16);
                    CryptoStream cs = new CryptoStream(ms, AES.CreateEncryptor(), CryptoStreamMode.Write);
                    cs.Write(clearBytes, 0, clearBytes.Length);
                    cs.Close();
                    // Base64 turns the binary ciphertext into text that can be stored as an XML
                    // element value.
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
