using System;
using System.IO;
using System.IO.Compression;
using ASiCViewer;
using Org.BouncyCastle.Asn1.X509;
using Xunit;

namespace ASiCSigner.Tests
{
    /// <summary>ASiC Viewer's reading and verifying of containers made by ASiC Signer.</summary>
    public class ViewerTests
    {
        // A B-B container with a.txt and b.txt, signed with the commitment, place and policy of the configuration.
        static string Sign(TestHome home, string name)
        {
            var settings = new Settings(home.WriteConfig("properties.xml", "UseCertificatesFromMicrosoftStore", "False", "PFXFileDigitalCertificatePath", home.Pfx, "PFXDigitalCertificatePassword", "secret",
                "CommitmentType", "ProofOfApproval", "ProductionPlaceCity", "Cluj", "ProductionPlaceCountryName", "RO",
                "UseSignaturePolicy", "True", "SignaturePolicyIdentifier", "1.2.3.4", "SignaturePolicyDigestValue", Convert.ToBase64String(new byte[32]), "SignaturePolicyUrl", "https://policy.example/p.pdf"));
            settings.ReadConfiguration();
            string container = home.Combine(name);
            using (ContainerSigner signer = Helper.BuildContainerSigner(settings, true))
                signer.CreateContainer(new[] { home.WriteFile("a.txt", "a"), home.WriteFile("b.txt", "b") }, container);
            return container;
        }

        [Fact]
        public void Open_AContainerWithTwoSignaturesIsValidAndShowsTheirProperties()
        {
            using (var home = new TestHome())
            {
                string container = Sign(home, "a.asice");
                // The cosignature uses home.Config, which sets no commitment type, so the second
                // signer has none.
                home.Run("cosign", "a.asice", "/config:" + home.Config);

                ContainerReader reader = ContainerReader.Open(container);
                Assert.True(reader.IsValid, reader.Status);
                Assert.Equal("VALID - 2 signature(s); every signature covers all the files of the container (2)", reader.Status);
                Assert.Equal(2, reader.Signers.Count);
                SignerInformations first = reader.Signers[0];
                Assert.Equal("Test Signer", first.SubjectName);
                Assert.Equal("ASiC-E XAdES-B-B", first.SignatureFormat);
                Assert.Equal(SignerStatus.CertificateStatusValid, first.CertificateStatusText);
                Assert.Equal(new[] { "Proof of approval" }, first.CommitmentTypes);
                Assert.Equal("Cluj, RO", first.ProductionPlace);
                // The policy is shown as "urn:oid:" plus the identifier, with the URL in brackets.
                Assert.Equal("urn:oid:1.2.3.4 (https://policy.example/p.pdf)", first.SignaturePolicy);
                Assert.Equal("RSA-SHA256", first.SigningAlgorithm);
                Assert.Empty(reader.Signers[1].CommitmentTypes);
                string report = FrmViewer.Report(reader);
                Assert.Contains("Commitment type: Proof of approval", report);
                Assert.Contains("Signed files: all the files of the container (2)", report);
            }
        }

        [Fact]
        public void Open_AChangedUnsignedOrMissingFileMakesTheContainerNotValid()
        {
            using (var home = new TestHome())
            {
                string original = Sign(home, "a.asice");
                // "changed" is longer than the old "a", so writing over the existing entry
                // replaces all of its content.
                ContainerReader changed = ContainerReader.Open(home.ChangedCopy(original, zip => { using (var writer = new StreamWriter(zip.GetEntry("a.txt").Open())) writer.Write("changed"); }));
                ContainerReader unsigned = ContainerReader.Open(home.ChangedCopy(original, zip => { using (var writer = new StreamWriter(zip.CreateEntry("c.txt").Open())) writer.Write("c"); }));
                ContainerReader missing = ContainerReader.Open(home.ChangedCopy(original, zip => zip.GetEntry("b.txt").Delete()));
                foreach (ContainerReader reader in new[] { changed, unsigned, missing })
                {
                    Assert.False(reader.IsValid);
                    Assert.StartsWith(StringEN.containerNotValidStatus, reader.Status);
                }
                Assert.Equal(new[] { "a.txt" }, changed.Signers[0].ChangedFiles);
                Assert.Equal(new[] { "c.txt" }, unsigned.Signers[0].UnsignedFiles);
                // The signature over a and b still verifies. The container fails only because
                // c.txt is not covered.
                Assert.True(unsigned.Signers[0].SignatureValid);
                Assert.Equal(StringEN.signatureDoesNotCoverAllFiles, unsigned.Signers[0].SignatureError);
                Assert.Equal(new[] { "b.txt" }, missing.Signers[0].MissingFiles);
                Assert.Contains(StringEN.signatureFilesMissing + "b.txt", missing.Signers[0].SignatureError);

                // A file that is not a ZIP gives a status rather than an exception.
                Assert.StartsWith(StringEN.containerNotValidStatus + StringEN.notZipFile, ContainerReader.Open(home.WriteFile("x.asice", "not a zip")).Status);
                // This is done last because it changes the original in place, and the copies above
                // were taken from it.
                TestHome.Change(original, zip => zip.GetEntry("mimetype").Delete());
                Assert.Equal(StringEN.notAsicContainer + StringEN.noMimeType, ContainerReader.Open(original).Error);
            }
        }

        [Fact]
        public void Open_AnUnreadableTimeStampIsReportedAndTheSignatureIsNotValid()
        {
            using (var home = new TestHome())
            {
                string original = Sign(home, "a.asice");
                SignerInformations signer = ContainerReader.Open(home.ChangedCopy(original, zip =>
                {
                    string xml;
                    using (var reader = new StreamReader(zip.GetEntry("META-INF/signatures1.xml").Open())) xml = reader.ReadToEnd();
                    zip.GetEntry("META-INF/signatures1.xml").Delete();
                    using (var writer = new StreamWriter(zip.CreateEntry("META-INF/signatures1.xml").Open()))
                        writer.Write(xml.Replace("</xades:SignedProperties>", "</xades:SignedProperties><xades:UnsignedProperties><xades:UnsignedSignatureProperties><xades:SignatureTimeStamp>"
                            + "<xades:EncapsulatedTimeStamp>AAAA</xades:EncapsulatedTimeStamp></xades:SignatureTimeStamp></xades:UnsignedSignatureProperties></xades:UnsignedProperties>"));
                })).Signers[0];
                Assert.Single(signer.SignatureTimestamps);
                Assert.StartsWith(StringEN.timestampNotReadable, signer.SignatureTimestamps[0].Error);
                Assert.False(signer.SignatureValid);
                // The format counts as B-T once the time stamp element is there, even though the
                // token cannot be read.
                Assert.Equal("ASiC-E XAdES-B-T", signer.SignatureFormat);
            }
        }

        [Fact]
        public void Complete_ACertificateExpiredNowButValidAtTheTimeStamp()
        {
            DateTime now = DateTime.Now;
            // The certificate ran from two years ago until yesterday. The time stamp ten days ago
            // lies inside that span. With one CRL and the time stamp, the format is LT.
            var signer = new SignerInformations { Certificate = HelperTests.Certificate(now.AddYears(-2), now.AddDays(-1), KeyUsage.DigitalSignature), CrlsCount = 1 };
            signer.SignatureTimestamps.Add(new TimestampDetails { TokenValid = true, CoversSignature = true, Time = now.AddDays(-10) });
            signer.Complete();
            Assert.Equal(SignerStatus.CertificateStatusNotValid, signer.CertificateValid);
            Assert.Equal(SignerStatus.CertificateStatusNotValid + StringEN.certificateWasValidAtTimestamp, signer.CertificateStatusText);
            Assert.Equal("ASiC-E XAdES-B-LT", signer.SignatureFormat);

            // A time stamp that does not match the signature cannot vouch for the certificate.
            var notCovered = new SignerInformations { Certificate = signer.Certificate };
            // CoversSignature null means the stamp is not known to match the signature. The status
            // then carries no "valid at time stamp" note.
            notCovered.SignatureTimestamps.Add(new TimestampDetails { TokenValid = true, CoversSignature = null, Time = now.AddDays(-10) });
            notCovered.Complete();
            Assert.Equal(SignerStatus.CertificateStatusNotValid, notCovered.CertificateStatusText);
        }
    }
}
