using System;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using Xunit;

namespace ASiCSigner.Tests
{
    /// <summary>The time-stamped levels, extend and the time stamp settings, through the built ASiC Signer.exe and the stand-in authority.</summary>
    public class TimeStampTests
    {
        static string Signature(string container, string entry = "META-INF/signatures1.xml")
        {
            using (var zip = ZipFile.OpenRead(container))
            using (var reader = new StreamReader(zip.GetEntry(entry).Open()))
                return reader.ReadToEnd();
        }

        static int Count(string xml, string element)
        {
            // Counts opening tags only: a lowercase prefix, the name, then a space or '>'.
            // "<xades:SignatureTimeStamp Id=...>" counts once. Its closing tag does not count,
            // because '/' is not in [a-z0-9]. A longer name such as "SignatureTimeStampX" does not
            // count either.
            return Regex.Matches(xml, "<[a-z0-9]+:" + element + "[ >]").Count;
        }

        [Fact]
        public void Create_TimeStampedLevelsHoldTheTimeStampsCertificatesAndRevocationDataAsked()
        {
            using (var home = new TestHome())
            using (var authority = new Authority(home.Folder, 600))
            {
                string file = home.WriteFile("a.txt", "a");
                // Level, revocation data, CRL size limit (KB) -> time stamps, certificates, OCSP responses, CRLs, archive time stamps
                var cases = new[]
                {
                    new object[] { "XAdES-T", "IncludeCrlAndOcsp", "1024", 1, 0, 0, 0, 0 },
                    new object[] { "XAdES-LT", "IncludeOcspOnly", "1024", 1, 2, 2, 0, 0 },
                    new object[] { "XAdES-LT", "IncludeCrl", "1024", 1, 2, 0, 2, 0 },
                    new object[] { "XAdES-LT", "IncludeCrlAndOcsp", "10", 1, 2, 2, 0, 0 },
                    new object[] { "XAdES-LTA", "None", "1024", 1, 2, 0, 0, 1 },
                };
                foreach (var test in cases)
                {
                    // Every case rewrites t.xml and t.asice, so create must succeed over an
                    // existing container.
                    string config = home.WriteConfig("t.xml", authority.Settings((string)test[0], "RevocationDataType", (string)test[1], "RevocationDataSize", (string)test[2]));
                    TestHome.AssertExit(0, home.Run("create", "t.asice", file, "/config:" + config), "The container was signed successfully");
                    TestHome.AssertExit(0, home.Run("verify", "t.asice"), "VALID     t.asice");
                    string xml = Signature(home.Combine("t.asice"));
                    // The case name is the assert message, so a failure names its row.
                    string name = string.Join(" ", test[0], test[1], test[2]);
                    Assert.True((int)test[3] == Count(xml, "SignatureTimeStamp"), name);
                    Assert.True((int)test[4] == Count(xml, "EncapsulatedX509Certificate"), name);
                    Assert.True((int)test[5] == Count(xml, "EncapsulatedOCSPValue"), name);
                    Assert.True((int)test[6] == Count(xml, "EncapsulatedCRLValue"), name);
                    Assert.True((int)test[7] == Count(xml, "ArchiveTimeStamp"), name);
                    // ASiC Viewer reads the same time stamps and validation data.
                    var viewer = ASiCViewer.ContainerReader.Open(home.Combine("t.asice"));
                    Assert.True(viewer.IsValid, name + ": " + viewer.Signers[0].SignatureError);
                    // Substring(6) drops "XAdES-", so "XAdES-LTA" gives "LTA" and the expected
                    // format "ASiC-E XAdES-B-LTA".
                    Assert.Equal("ASiC-E XAdES-B-" + ((string)test[0]).Substring(6), viewer.Signers[0].SignatureFormat);
                }
            }
        }

        [Fact]
        public void Extend_AddsAnArchiveTimeStampInPlaceAndToAnOutput_AndSkipsTheOtherContainersOfAFolder()
        {
            using (var home = new TestHome())
            using (var authority = new Authority(home.Folder))
            {
                string lta = home.WriteConfig("lta.xml", authority.Settings("XAdES-LTA"));
                Directory.CreateDirectory(home.Combine("c"));
                home.Run("create", "c/1.asice", home.WriteFile("1.txt", "1"), "/config:" + lta);
                home.Run("cosign", "c/1.asice", "/config:" + lta);
                home.Run("create", "c/2.asice", home.WriteFile("2.txt", "2"), "/config:" + home.Config);

                TestHome.AssertExit(0, home.Run("extend", "c/1.asice", "out.asice", "/config:" + lta), "The archive time-stamp was added to the container: out.asice");
                TestHome.AssertExit(0, home.Run("extend", "out.asice", "/config:" + lta), "The archive time-stamp was added");
                TestHome.AssertExit(0, home.Run("verify", "out.asice"), "(2 signature(s))");
                // signatures2.xml is the cosignature. Its 3 archive time stamps are 1 from
                // creation at LTA, 1 from the extend to out.asice and 1 from the in-place extend.
                Assert.Equal(3, Count(Signature(home.Combine("out.asice"), "META-INF/signatures2.xml"), "ArchiveTimeStamp"));
                // Only the two extends add validation data for the earlier time stamps, hence 2
                // and not 3.
                Assert.Equal(2, Count(Signature(home.Combine("out.asice"), "META-INF/signatures2.xml"), "TimeStampValidationData"));
                Assert.True(ASiCViewer.ContainerReader.Open(home.Combine("out.asice")).IsValid);

                var folder = home.Run("extend", "c", "/config:" + lta);
                // Skipping a container that has no LTA signature still ends with exit code 0.
                TestHome.AssertExit(0, folder, "SKIPPED 2.asice (no XAdES-B-LTA signature)");
                Assert.Contains("Processed: 1 of 2, skipped: 1", folder.Item2);
                // c/1.asice gets only the folder extend, because the first extend wrote to
                // out.asice. That makes 1 + 1 = 2.
                Assert.Equal(2, Count(Signature(home.Combine("c", "1.asice")), "ArchiveTimeStamp"));
            }
        }

        [Fact]
        public void TimeStampSettings_ReachTheRequest()
        {
            using (var home = new TestHome())
            using (var authority = new Authority(home.Folder))
            {
                string file = home.WriteFile("a.txt", "a");
                home.Run("create", "a.asice", file, "/config:" + home.Config);
                // The bytes are kept so the failed cosign can be shown to leave the container
                // unchanged.
                byte[] before = File.ReadAllBytes(home.Combine("a.asice"));

                // A wrong password: the server's reason, and the container is left as it was.
                string wrong = home.WriteConfig("wrong.xml", authority.Settings("XAdES-T", "TimeStampServerPassword", "wrong"));
                // A server refusal exits with 1, and an invalid URL below exits with 2.
                TestHome.AssertExit(1, home.Run("cosign", "a.asice", "/config:" + wrong), "answered 401 Unauthorized: The user name or the password is not correct.");
                Assert.Equal(before, File.ReadAllBytes(home.Combine("a.asice")));
                TestHome.AssertExit(1, home.Run("create", "b.asice", file, "/config:" + wrong), "401");
                // A failed create must not leave a partial container behind.
                Assert.False(File.Exists(home.Combine("b.asice")));

                // A requested policy comes back in the token.
                string policy = home.WriteConfig("policy.xml", authority.Settings("XAdES-T", "TimeStampRequiresPolicy", "True", "TimeStampPolicy", "1.3.6.1.4.1.4146.2.3", "TimeStampHashAlgorithm", "SHA512"));
                TestHome.AssertExit(0, home.Run("create", "p.asice", file, "/config:" + policy), "signed successfully");
                string token = Regex.Match(Signature(home.Combine("p.asice")), "<xades:EncapsulatedTimeStamp>([^<]*)<").Groups[1].Value;
                var info = new Org.BouncyCastle.Tsp.TimeStampToken(new Org.BouncyCastle.Cms.CmsSignedData(Convert.FromBase64String(token))).TimeStampInfo;
                Assert.Equal("1.3.6.1.4.1.4146.2.3", info.Policy);
                // This is the SHA-512 identifier, matching TimeStampHashAlgorithm SHA512.
                Assert.Equal("2.16.840.1.101.3.4.2.3", info.MessageImprintAlgOid);

                string ftp = home.WriteConfig("ftp.xml", authority.Settings("XAdES-T", "TimeStampServerURL", "ftp://127.0.0.1/tsa"));
                // An ftp URL is refused as a settings error before any request is sent.
                TestHome.AssertExit(2, home.Run("create", "f.asice", file, "/config:" + ftp), "the Time Stamp Server URL is not valid. Set it in the Time Stamp Settings.");
            }
        }

        [Fact]
        public void Verify_ATimeStampThatNoLongerMatchesMakesTheContainerNotValid()
        {
            using (var home = new TestHome())
            using (var authority = new Authority(home.Folder))
            {
                string config = home.WriteConfig("t.xml", authority.Settings("XAdES-T"));
                home.Run("create", "a.asice", home.WriteFile("a.txt", "a"), "/config:" + config);
                home.Run("create", "b.asice", home.WriteFile("b.txt", "b"), "/config:" + config);
                // The match keeps the trailing '<', and the replacement holds it too, so the
                // closing tag stays intact.
                string tokenOfB = Regex.Match(Signature(home.Combine("b.asice")), "<xades:EncapsulatedTimeStamp>[^<]*<").Value;
                // The token of b is valid in itself but stamps b's signature, not a's. Only the
                // mismatch can make a not valid.
                string xml = Regex.Replace(Signature(home.Combine("a.asice")), "<xades:EncapsulatedTimeStamp>[^<]*<", tokenOfB);
                using (var zip = ZipFile.Open(home.Combine("a.asice"), ZipArchiveMode.Update))
                {
                    // The entry is deleted and created again so that it holds exactly the new XML,
                    // with nothing left over from the old content.
                    zip.GetEntry("META-INF/signatures1.xml").Delete();
                    using (var writer = new StreamWriter(zip.CreateEntry("META-INF/signatures1.xml").Open())) writer.Write(xml);
                }
                // b still verifies, so the token moved into a is not damaged.
                TestHome.AssertExit(0, home.Run("verify", "b.asice"), "VALID");
                TestHome.AssertExit(1, home.Run("verify", "a.asice"), "NOT VALID");
            }
        }
    }
}
