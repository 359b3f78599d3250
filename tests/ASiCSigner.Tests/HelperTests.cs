/*
 * Calls Helper directly, without running the program, to check its rules on container entry names,
 * folder paths, input size, writing through a temporary file, remembering a rejected PIN, and
 * certificate dates and usages. Certificate builds self-signed BouncyCastle certificates with
 * chosen dates and usages and hands them to Helper as X509Certificate2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Xunit;

namespace ASiCSigner.Tests
{
    /// <summary>The rules of Helper that the signing jobs rest on.</summary>
    public class HelperTests
    {
        [Fact]
        public void ContainerNames_ReservedTraversalAndDuplicateNamesAreRefused()
        {
            // Each name is refused for its own reason: the reserved names in any case (MIMETYPE,
            // META-INF, meta-inf/...), a parent segment, a leading slash, an empty segment and a
            // dot segment.
            foreach (string name in new[] { "MIMETYPE", "META-INF", "meta-inf/a.xml", "a/../b.txt", "/a.txt", "a//b.txt", "./a.txt" })
                Assert.Throws<ArgumentException>(() => Helper.CheckContainerName(name));
            // A plain name in a subfolder passes without throwing.
            Helper.CheckContainerName("annexes/annex1.pdf");
            // Names are compared ignoring case, so Report.pdf and report.PDF count as the same
            // entry.
            Assert.Throws<ArgumentException>(() => Helper.CheckDuplicateNames(new[] { "Report.pdf", "a.txt", "report.PDF" }));
            // a.pdf and A.txt share the base name a when case is ignored, so both keep their
            // extension; b.txt has no clash and becomes b.asice.
            Assert.Equal(new[] { "a.pdf.asice", "A.txt.asice", "b.asice" }, Helper.GetEachContainerNames(new[] { new FileInfo("a.pdf"), new FileInfo("A.txt"), new FileInfo("b.txt") }, ".asice"));
        }

        [Fact]
        public void Paths_InsideAFolderIsNotASiblingWithTheSamePrefix()
        {
            string root = Path.Combine(Path.GetTempPath(), "docs");
            Assert.True(Helper.IsInsideFolder(Path.Combine(root, "sub", "a.asice"), root));
            Assert.True(Helper.IsInsideFolder(root + Path.DirectorySeparatorChar, root));
            // The path of docs2 begins with the text of docs but is not inside it, so a plain
            // prefix test would get this case wrong.
            Assert.False(Helper.IsInsideFolder(root + "2" + Path.DirectorySeparatorChar + "a.asice", root));
            Assert.Equal("sub/a.txt", Helper.GetContainerName(root, Path.Combine(root, "sub", "a.txt")));
            // A file outside the root gets only its file name as the entry name.
            Assert.Equal("a.txt", Helper.GetContainerName(root, Path.Combine(root + "2", "a.txt")));
        }

        [Fact]
        public void InputSize_MoreThanOneGigabyteIsRefused()
        {
            using (var home = new TestHome())
            {
                string file = home.Combine("large.bin");
                // SetLength gives the file a length one byte over Txt.MaxContainerInputSize
                // without a write loop.
                using (var stream = File.Create(file)) stream.SetLength(Txt.MaxContainerInputSize + 1);
                var error = Assert.Throws<ArgumentException>(() => Helper.CheckInputSize(new[] { new FileInfo(file) }));
                Assert.Contains("the maximum is 1 GB", error.Message);
                // The small PFX of the home passes the same check without throwing.
                Helper.CheckInputSize(new[] { new FileInfo(home.Pfx) });
            }
        }

        [Fact]
        public void WriteContainerSafely_AFailedCheckLeavesTheDestinationUnchanged()
        {
            using (var home = new TestHome())
            {
                string destination = home.WriteFile("out.asice", "the old container");
                var settings = new Settings(home.Config);
                // The writer fills the temporary file and the check then throws, so the
                // destination must keep the old content.
                Assert.Throws<SignatureVerificationException>(() => Helper.WriteContainerSafely(settings, true, destination,
                    temporary => File.WriteAllText(temporary, "the new container"),
                    temporary => { throw new SignatureVerificationException("not valid"); }));
                Assert.Equal("the old container", File.ReadAllText(destination));
                // No other file starting with out.asice is left behind by the failed write.
                Assert.Equal(new[] { destination }, Directory.GetFiles(home.Folder, "out.asice*"));

                // With a check that does not throw, the temporary file's content replaces the
                // destination.
                Helper.WriteContainerSafely(settings, true, destination, temporary => File.WriteAllText(temporary, "the new container"), temporary => { });
                Assert.Equal("the new container", File.ReadAllText(destination));
            }
        }

        [Fact]
        public void PinMemory_ARejectedPinIsNotTriedAgain()
        {
            using (var home = new TestHome())
            {
                // A new random thumbprint gives a certificate and PIN pair that starts unmarked,
                // as the first assert checks.
                var settings = new Settings(home.Config) { UseCertificatesFromMicrosoftStore = true, UseSmartCardPIN = true, SmartCardPIN = "1234", MicrosoftStoreDigitalCertificateThumbprint = "AB" + Guid.NewGuid().ToString("N") };
                // Helper takes this error code as a PIN rejection, as the asserts after it show.
                var rejected = new System.Security.Cryptography.CryptographicException(unchecked((int)0x8010006B));
                string destination = home.Combine("out.asice");
                int writes = 0;
                Assert.False(Helper.IsPinRejected(settings));
                Assert.Throws<System.Security.Cryptography.CryptographicException>(() => Helper.WriteContainerSafely(settings, true, destination, temporary => { writes++; throw rejected; }, temporary => { }));
                Assert.True(Helper.IsPinRejected(settings));
                // The second call throws PinRejectedException before running the writer, so writes
                // stays at 1 and the card is not given the same PIN again.
                Assert.Throws<PinRejectedException>(() => Helper.WriteContainerSafely(settings, true, destination, temporary => writes++, temporary => { }));
                Assert.Equal(1, writes);

                // Another PIN is another pair, and may be tried.
                settings.SmartCardPIN = "4321";
                Assert.False(Helper.IsPinRejected(settings));
                // IsPinError finds a PinRejectedException inside a wrapping exception.
                Assert.True(Helper.IsPinError(new Exception("wrapped", new PinRejectedException(null))));
                Assert.False(Helper.IsPinError(new Exception("Another error")));
            }
        }

        /// <summary>
        /// Self-signed with the subject as issuer, a serial from the clock's ticks, key usage
        /// marked critical, and extended key usage added as non-critical only when at least one
        /// purpose is given.
        /// </summary>
        internal static X509Certificate2 Certificate(DateTime notBefore, DateTime notAfter, int keyUsage, params KeyPurposeID[] extendedKeyUsages)
        {
            var random = new SecureRandom();
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(random, 1024));
            AsymmetricCipherKeyPair pair = keys.GenerateKeyPair();
            var generator = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.Now.Ticks));
            generator.SetIssuerDN(new X509Name("CN=Usage Test"));
            generator.SetSubjectDN(new X509Name("CN=Usage Test"));
            generator.SetNotBefore(notBefore);
            generator.SetNotAfter(notAfter);
            generator.SetPublicKey(pair.Public);
            generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(keyUsage));
            if (extendedKeyUsages.Length > 0) generator.AddExtension(X509Extensions.ExtendedKeyUsage, false, new ExtendedKeyUsage(extendedKeyUsages));
            return new X509Certificate2(generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private, random)).GetEncoded());
        }

        [Fact]
        public void Certificates_ValidityPeriodAndUsageAreChecked()
        {
            DateTime now = DateTime.UtcNow;
            var expired = Certificate(now.AddYears(-2), now.AddDays(-1), KeyUsage.DigitalSignature);
            // notAfter a day in the past makes the certificate expired;
            // CheckCertificateValidityPeriod turns the same error into an exception.
            Assert.Contains("expired on", Helper.GetCertificateValidityError(expired));
            Assert.Throws<CertificateValidityException>(() => Helper.CheckCertificateValidityPeriod(expired));
            // notBefore two days ahead gives the not-yet-valid message.
            Assert.Contains("is valid only from", Helper.GetCertificateValidityError(Certificate(now.AddDays(2), now.AddYears(1), KeyUsage.DigitalSignature)));

            var signing = Certificate(now.AddDays(-1), now.AddYears(1), KeyUsage.NonRepudiation, KeyPurposeID.IdKPEmailProtection);
            // Non-Repudiation alone, with email protection as extended key usage, gives neither an
            // error nor a warning.
            Assert.Null(Helper.GetCertificateValidityError(signing));
            Assert.Null(Helper.GetCertificateUsageWarning(signing));
            // Key Encipherment without either signing bit draws the key usage warning.
            Assert.Contains("neither Digital Signature nor Non-Repudiation", Helper.GetCertificateUsageWarning(Certificate(now.AddDays(-1), now.AddYears(1), KeyUsage.KeyEncipherment)));
            // Digital Signature is present, but server authentication as the only extended key
            // usage still draws a warning.
            Assert.Contains("its extended key usage is only", Helper.GetCertificateUsageWarning(Certificate(now.AddDays(-1), now.AddYears(1), KeyUsage.DigitalSignature, KeyPurposeID.IdKPServerAuth)));
        }
    }
}
