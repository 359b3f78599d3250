using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace ASiCViewer
{
    /// <summary>Information of one XAdES signature in the container.</summary>
    public class SignerInformations
    {
        /// <summary>
        /// Written by the caller before Complete runs; SignedFiles, UnsignedFiles, ChangedFiles and
        /// MissingFiles below are filled the same way and are only read here for display.
        /// </summary>
        public string SignatureFile;                                // Signature file (META-INF/signatures*.xml)
        public bool SignatureValid;                                 // XAdES signature is properly signed
        public string SignatureError;                               // Problem validating the signature
        public X509Certificate2 Certificate;                        // Signing certificate
        public string CertificateError;                             // Problem finding the signing certificate
        public string SigningAlgorithm;                             // Signature algorithm
        public DateTime? SigningTime;                               // Date and time indicated in the signature
        public int CertificatesCount;                               // Certificates included in the signature (XAdES-B-LT and XAdES-B-LTA)
        public int OcspResponsesCount;                              // OCSP responses included in the signature (XAdES-B-LT and XAdES-B-LTA)
        public int CrlsCount;                                       // CRLs included in the signature (XAdES-B-LT and XAdES-B-LTA)
        public int CounterSignaturesCount;                          // Counter-signatures of this signature
        public string ProductionPlace;                              // Production place included in the signature
        public string SignaturePolicy;                              // Signature policy (XAdES-EPES)
        public List<TimestampDetails> SignatureTimestamps = new List<TimestampDetails>(); // Signature time stamps (XAdES-T)
        public List<TimestampDetails> ArchiveTimestamps = new List<TimestampDetails>();   // Archive time stamps (XAdES-B-LTA)
        public List<string> SignedFiles = new List<string>();       // Files of the container included in the signature
        public List<string> UnsignedFiles = new List<string>();     // Files of the container not included in the signature
        public List<string> ChangedFiles = new List<string>();      // Signed files changed after signing
        public List<string> MissingFiles = new List<string>();      // Signed files missing from the container
        public List<string> CommitmentTypes = new List<string>();   // Commitment types of the signature

        /// <summary>
        /// Set only by Complete and exposed through read-only getters, so they stay null until
        /// Complete has been called once after all the public fields are filled.
        /// </summary>
        private string subjectName, certificateIssuer, certificateValid, certificateStatusText, signatureFormat;

        /// <summary>Complete the information, after reading the container and the signature file.</summary>
        public void Complete()
        {
            // Complete must run after every public field is set, since the certificate text and
            // the format label are computed from them once and never refreshed.
            bool hasTimestamps, hasValidationData;

            // Without a certificate the signer cannot be named, so the certificate is reported as
            // not valid rather than unknown.
            if (Certificate == null)
            {
                subjectName = StringEN.noSigningCertificateName;
                certificateIssuer = SignerStatus.InformationUnknown;
                certificateValid = SignerStatus.CertificateStatusNotValid;
                certificateStatusText = StringEN.noSigningCertificate;
            }
            else
            {
                // The name lookup is guarded so a certificate with an unreadable subject still
                // yields a complete row instead of aborting the whole signature.
                try
                { subjectName = Certificate.GetNameInfo(X509NameType.SimpleName, false); }
                catch { subjectName = SignerStatus.InformationUnknown; }

                try
                { certificateIssuer = Certificate.GetNameInfo(X509NameType.SimpleName, true); }
                catch { certificateIssuer = SignerStatus.InformationUnknown; }

                // Validity is judged against the local clock, so the same signature can show as
                // valid today and not valid after the certificate's NotAfter date.
                certificateValid = isValid(Certificate, DateTime.Now);
                certificateStatusText = certificateValid;
                // A time stamp can only soften the message; certificateValid itself stays not
                // valid, so code comparing that property still sees the failure.
                if (certificateValid != SignerStatus.CertificateStatusValid)
                {
                    // The certificate has expired or has been revoked: if it was valid when the signature was time-stamped
                    // by an independent authority, this just says it could not be verified now.
                    foreach (TimestampDetails timestamp in SignatureTimestamps)
                    {
                        // All four checks must pass: a time stamp with an error, a broken token or
                        // unconfirmed coverage (CoversSignature false or null) cannot vouch for
                        // the certificate's validity at that time.
                        if (timestamp.Error == null && timestamp.TokenValid && timestamp.CoversSignature == true
                            && isValid(Certificate, timestamp.Time) == SignerStatus.CertificateStatusValid)
                        {
                            // The text is built by concatenation, giving "Certificate is not valid
                            // now, but it was valid when the signature was time-stamped";
                            // certificateWasValidAtTimestamp therefore starts with a space.
                            certificateStatusText = SignerStatus.CertificateStatusNotValid + StringEN.certificateWasValidAtTimestamp;
                            break;
                        }
                    }
                }
            }

            // Any time stamp counts here, even one with an error, so the level reflects what the
            // signature contains, not what was verified.
            hasTimestamps = SignatureTimestamps.Count > 0;
            // Example: 2 certificates, 0 OCSP responses and 1 CRL give 3, so validation data is
            // present.
            hasValidationData = CertificatesCount + OcspResponsesCount + CrlsCount > 0;
            // Levels are tested from highest to lowest; an archive time stamp alone is enough for
            // B-LTA, whatever else is present.
            if (ArchiveTimestamps.Count > 0)
                signatureFormat = "ASiC-E XAdES-B-LTA";
            else if (hasTimestamps && hasValidationData)
                signatureFormat = "ASiC-E XAdES-B-LT";
            else if (hasTimestamps)
                signatureFormat = "ASiC-E XAdES-B-T";
            else
                signatureFormat = "ASiC-E XAdES-B-B" + (hasValidationData ? StringEN.withValidationData : "");
        }

        // Check if the certificate is valid on the indicated date
        private string isValid(X509Certificate2 certificate, DateTime time)
        {
            // Only the validity period is compared; revocation is not looked at, so "valid" here
            // means within NotBefore..NotAfter on the given date.
            try
            {
                // The bounds are inclusive, so a time equal to NotAfter or NotBefore still counts
                // as valid.
                if (time > certificate.NotAfter)
                    return SignerStatus.CertificateStatusNotValid;
                if (time < certificate.NotBefore)
                    return SignerStatus.CertificateStatusNotValid;
                return SignerStatus.CertificateStatusValid;
            }
            catch
            {
                // Any failure while reading the dates is reported as not valid rather than thrown
                // to Complete.
                return SignerStatus.CertificateStatusNotValid;
            }
        }

        // Getters
        public string SubjectName { get { return subjectName; } }
        public string CertificateIssuer { get { return certificateIssuer; } }
        public string CertificateValid { get { return certificateValid; } }
        public string CertificateStatusText { get { return certificateStatusText; } }
        public string SignatureFormat { get { return signatureFormat; } }
    }

    /// <summary>
    /// Holds no data; its members pass the English strings through so callers compare against one
    /// fixed set of status texts.
    /// </summary>
    public struct SignerStatus
    {
        public static string FileIsSignedOK { get { return StringEN.SignerStatusFileIsSignedOK; } }
        public static string FileIsNotSignedOK { get { return StringEN.SignerStatusFileIsNotSignedOK; } }
        public static string CertificateStatusValid { get { return StringEN.SignerStatusCertificateStatusValid; } }
        public static string CertificateStatusNotValid { get { return StringEN.SignerStatusCertificateStatusNotValid; } }
        public static string InformationUnknown { get { return StringEN.SignerStatusInformationUnknown; } }
    }
}
