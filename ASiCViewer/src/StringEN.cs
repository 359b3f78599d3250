/*
 * Holds the English texts the viewer shows, from window labels and column headers to error
 * messages, report phrases and file dialog filters, as static fields that other code reads by
 * name. Some entries are whole sentences. Others are fragments that start or end with a space,
 * bracket, dash or colon so they can be joined to other text. Some carry {0} and {1} placeholders
 * for composite formatting. SignerStatus in SignerInformations.cs wraps five of them in
 * properties, so the status texts that Complete stores and compares come from here.
 */
namespace ASiCViewer
{
    /// <summary>
    /// The fields are static and not readonly, so an assignment at run time changes the text for
    /// every later reader. This includes the SignerStatus properties, which read the field on each
    /// call rather than keeping their own value.
    /// </summary>
    class StringEN
    {
        internal static string formViewer = "ASiC Viewer";
        internal static string labelSource = "ASiC-E container:";
        internal static string labelNoFileSelected = "<no container selected>";
        internal static string groupBoxFiles = "Signed files in the container";
        internal static string groupBoxSigners = "Signatures";
        internal static string labelSigners = "Signer:";
        internal static string buttonShowCertificate = "Show Certificate";
        internal static string buttonOpenFile = "Open";
        internal static string buttonSaveFile = "Save As...";
        internal static string buttonExtractAll = "Extract All...";
        internal static string buttonSaveReport = "Save Report...";
        internal static string buttonAbout = "About...";
        internal static string buttonQuit = "Quit";

        internal static string toolStripStatusLabel = "ASiC Viewer";
        internal static string toolStripSelectedFile = "Selected container: ";
        internal static string toolStripNotSigned = "Not signed: ";

        internal static string listViewSignedFilePropertiesIssuer = "Issuer name";
        internal static string listViewSignedFilePropertiesSubjectName = "Subject name";
        internal static string listViewSignedFilePropertiesSigningDate = "Signing date";
        internal static string listViewSignedFilePropertiesSigningAlgorithm = "Signature algorithm";
        internal static string listViewSignedFilePropertiesCertificateStatus = "Certificate status";
        internal static string listViewSignedFilePropertiesSignatureFormat = "Signature format";
        internal static string listViewSignedFilePropertiesSignatureIntegrity = "Signature integrity";
        internal static string listViewSignedFilePropertiesSignedFiles = "Signed files";
        internal static string listViewSignedFilePropertiesTimestamp = "Signature time stamp";
        internal static string listViewSignedFilePropertiesArchiveTimestamp = "Archive time stamps";
        internal static string listViewSignedFilePropertiesValidationData = "Validation data";
        internal static string listViewSignedFilePropertiesCounterSignatures = "Counter-signatures";
        internal static string listViewSignedFilePropertiesCommitmentType = "Commitment type";
        internal static string listViewSignedFilePropertiesProductionPlace = "Production place";
        internal static string listViewSignedFilePropertiesSignaturePolicy = "Signature policy";
        internal static string listViewSignedFilePropertiesSignatureFile = "Signature file";

        internal static string columnFileName = "Name";
        internal static string columnFileSize = "Size";
        internal static string columnFileType = "Type";

        internal static string fileNotFound = "The file does not exist: ";
        internal static string fileNotInContainer = "The container has no file named ";
        /// <summary>
        /// Ends with an open bracket, and noMimeType ends with the matching close bracket; joined,
        /// they read "The file is not an ASiC-E container (the mimetype entry is missing)", so edit
        /// the two together.
        /// </summary>
        internal static string notAsicContainer = "The file is not an ASiC-E container (";
        internal static string noMimeType = "the mimetype entry is missing)";
        internal static string notZipFile = "The file is not a valid ZIP (ASiC-E) container: ";
        internal static string asicSNotSupported = "The file is an ASiC-S container: only the ASiC-E containers are supported.";
        internal static string containerNotSigned = "The container has no XAdES signatures.";
        internal static string containerNotValid = "At least one signature is not valid, or the container has files that are not signed by all the signatures.";
        /// <summary>
        /// The placeholders are filled by composite formatting: with 2 and 5 the text reads "VALID
        /// - 2 signature(s); every signature covers all the files of the container (5)". A
        /// placeholder index with no matching argument makes string.Format throw a FormatException.
        /// </summary>
        internal static string containerValid = "VALID - {0} signature(s); every signature covers all the files of the container ({1})";
        /// <summary>
        /// The trailing dash and space set off whatever text is appended after the status word.
        /// </summary>
        internal static string containerNotValidStatus = "NOT VALID - ";
        internal static string containerCades = "The container has CAdES signatures (*.p7s), which are not supported: only the XAdES signatures are verified.";
        internal static string signatureFileNotReadable = "The signature file cannot be read: ";
        /// <summary>
        /// These start in lower case and the last two end with a colon and space, so they read as
        /// clauses inside a longer message with file names following.
        /// </summary>
        internal static string signatureDoesNotCoverAllFiles = "the signature does not cover all the files of the container";
        internal static string signatureFilesChanged = "changed after signing: ";
        internal static string signatureFilesMissing = "signed files missing from the container: ";

        internal static string listViewSignedFilePropertiesChangedFiles = "Changed files";
        internal static string allFilesSigned = "all the files of the container ({0})";
        /// <summary>
        /// With 3 and 5 this gives "3 of 5 file(s); not signed: ", and the trailing space leaves
        /// room for the appended names.
        /// </summary>
        internal static string filesNotSigned = "{0} of {1} file(s); not signed: ";

        internal static string policyImplied = "Implied by the context";
        internal static string certificateNotFound = "The signing certificate cannot be found on the signature.";
        /// <summary>
        /// Complete stores this as the certificate status text when Certificate is null, alongside
        /// noSigningCertificateName as the subject name.
        /// </summary>
        internal static string noSigningCertificate = "The signature does not contain the certificate of the signer: the signer cannot be identified";
        /// <summary>
        /// The angle brackets keep this apart from a real subject name taken from a certificate.
        /// </summary>
        internal static string noSigningCertificateName = "<no signing certificate>";
        internal static string counterSignaturesNotVerified = " (not verified)";
        internal static string signingTimeDeclared = " (declared by the signer)";
        /// <summary>
        /// Complete appends this to "ASiC-E XAdES-B-B" when certificates, OCSP responses or CRLs
        /// are counted but no time stamp is present, giving "ASiC-E XAdES-B-B (with validation
        /// data)".
        /// </summary>
        internal static string withValidationData = " (with validation data)";
        /// <summary>
        /// Complete appends this to the not-valid status text, producing "Certificate is not valid
        /// now, but it was valid when the signature was time-stamped", so it must begin with its
        /// own space.
        /// </summary>
        internal static string certificateWasValidAtTimestamp = " now, but it was valid when the signature was time-stamped";
        /// <summary>
        /// These begin with " - " because they are appended after a time stamp's own description.
        /// </summary>
        internal static string timestampTsa = " - by ";
        internal static string timestampAltered = " - the time stamp is altered";
        internal static string timestampCoversSignature = " - matches the signature";
        internal static string timestampDoesNotCoverSignature = " - does NOT match the signature";
        internal static string timestampNotReadable = "The time stamp cannot be read: ";
        internal static string timestampCoverageNotVerified = " - it cannot be verified that it matches the signature: ";
        internal static string archiveTimestampLast = ", last: ";
        /// <summary>
        /// Each noun is kept in separate singular and plural forms.
        /// </summary>
        internal static string validationCertificate = "certificate";
        internal static string validationCertificates = "certificates";
        internal static string validationOcspResponse = "OCSP response";
        internal static string validationOcspResponses = "OCSP responses";
        internal static string validationCrl = "CRL";
        internal static string validationCrls = "CRLs";

        internal static string MessageBoxError = "Error";
        internal static string MessageBoxWarning = "Warning";
        internal static string MessageBoxInformation = "Information";

        internal static string MessageBoxFileSaved = "The file was saved successfully.";
        /// <summary>
        /// The \r\n puts the folder path on its own line below the count.
        /// </summary>
        internal static string MessageBoxFilesExtracted = "{0} file(s) were extracted in the folder:\r\n{1}";
        internal static string MessageBoxReportSaved = "The report was saved successfully.";
        /// <summary>
        /// {0} takes the number of files that will be replaced.
        /// </summary>
        internal static string MessageBoxOverwrite = "{0} file(s) already exist in the folder and will be replaced. Would you like to continue?";
        internal static string MessageBoxOpenNotValid = "The container is not valid: the file may have been changed after it was signed. Would you like to open it anyway?";

        internal static string SignerStatusFileIsSignedOK = "The signature is valid";
        internal static string SignerStatusFileIsNotSignedOK = "The signature is not valid";
        /// <summary>
        /// Complete decides validity by comparing strings against this text. If it ever matched the
        /// not-valid text below, an expired certificate would count as valid and the time stamp
        /// check would be skipped.
        /// </summary>
        internal static string SignerStatusCertificateStatusValid = "Certificate is valid";
        internal static string SignerStatusCertificateStatusNotValid = "Certificate is not valid";
        internal static string SignerStatusInformationUnknown = "Information unknown";

        internal static string LinkGalnoLixDotCom = "https://www.vendor.example";

        internal static string openContainerTitle = "Select the ASiC-E container";
        /// <summary>
        /// Entries come in pairs of display text and pattern separated by bars, with several
        /// patterns joined by semicolons; an odd number of parts breaks the pairing.
        /// </summary>
        internal static string openContainerFilter = "ASiC-E containers (*.asice;*.sce)|*.asice;*.sce|All files (*.*)|*.*";
        internal static string saveFileTitle = "Save the signed file";
        internal static string extractAllDescription = "Select the folder where the signed files are extracted";
        internal static string saveReportTitle = "Save the verification report";
        internal static string saveReportFilter = "Text files (*.txt)|*.txt";
    }
}
