using System;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace ASiCSigner.Tests
{
    /// <summary>ContainerVerification of containers changed after signing, through the signer that the program builds.</summary>
    public class VerificationTests
    {
        static string ReadEntry(ZipArchive zip, string name)
        {
            using (var reader = new StreamReader(zip.GetEntry(name).Open())) return reader.ReadToEnd();
        }

        [Fact]
        public void Verify_AnAddedOrRemovedFileOrAChangedSignatureMakesTheContainerNotValid()
        {
            using (var home = new TestHome())
            {
                var settings = new Settings(home.Config);
                settings.ReadConfiguration();
                using (ContainerSigner signer = Helper.BuildContainerSigner(settings, true))
                {
                    string original = home.Combine("a.asice");
                    signer.CreateContainer(new[] { home.WriteFile("a.txt", "a"), home.WriteFile("b.txt", "b") }, original);
                    Assert.True(signer.Verify(original).IsValid);

                    var changes = new Action<ZipArchive>[]
                    {
                        zip => { using (var writer = new StreamWriter(zip.CreateEntry("added.txt").Open())) writer.Write("added"); },
                        zip => zip.GetEntry("b.txt").Delete(),
                        zip =>
                        {
                            string xml = ReadEntry(zip, "META-INF/signatures1.xml");
                            zip.GetEntry("META-INF/signatures1.xml").Delete();
                            // This changes the year in the signed SigningTime from 20xx to 19xx,
                            // which breaks the digest of the signed properties.
                            using (var writer = new StreamWriter(zip.CreateEntry("META-INF/signatures1.xml").Open()))
                                writer.Write(xml.Replace("<xades:SigningTime>20", "<xades:SigningTime>19"));
                        },
                    };
                    foreach (var change in changes)
                    {
                        // Each change works on a fresh copy of the original, so the changes never
                        // add up.
                        var verification = signer.Verify(home.ChangedCopy(original, change));
                        Assert.False(verification.IsValid);
                        // The changed signature is still found and counted; it is reported as not
                        // valid.
                        Assert.Equal(1, verification.SignaturesCount);
                        Assert.Contains("not valid", verification.Error);
                    }

                    // A container with only CAdES signatures cannot be verified, and a ZIP without mimetype is not a container.
                    string cades = home.Combine("cades.asice");
                    // The copy keeps the original untouched. The two changes below are made in
                    // place, one after the other, on this copy.
                    File.Copy(original, cades);
                    // The empty .p7s entry leaves only a CAdES signature file.
                    TestHome.Change(cades, zip => { zip.GetEntry("META-INF/signatures1.xml").Delete(); zip.CreateEntry("META-INF/signature.p7s"); });
                    Assert.StartsWith("the container cannot be verified", signer.Verify(cades).Error);
                    // Once the mimetype is gone, reading fails before any signature is looked at.
                    TestHome.Change(cades, zip => zip.GetEntry("mimetype").Delete());
                    Assert.StartsWith("the container cannot be read", signer.Verify(cades).Error);
                }
            }
        }
    }
}
