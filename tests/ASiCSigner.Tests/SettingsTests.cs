using System.IO;
using Xunit;

namespace ASiCSigner.Tests
{
    /// <summary>Settings' reading of the values that are not valid, and of the encrypted ones.</summary>
    public class SettingsTests
    {
        [Fact]
        public void ReadConfiguration_InvalidValuesAreReportedAndReplacedByTheDefaults()
        {
            using (var home = new TestHome())
            {
                string file = home.WriteConfig("bad.xml", "PFXDigitalCertificatePassword", "secret", "TimeStampServerPassword", "tsa");
                string xml = File.ReadAllText(file)
                    .Replace("<HashAlgorithm>SHA256</HashAlgorithm>", "<HashAlgorithm>SHA-1</HashAlgorithm>")
                    .Replace("<UseSmartCardPIN>False</UseSmartCardPIN>", "<UseSmartCardPIN>maybe</UseSmartCardPIN>")
                    .Replace("<RevocationDataSize>1024</RevocationDataSize>", "<RevocationDataSize>5</RevocationDataSize>")
                    .Replace("<UseSignaturePolicy>False</UseSignaturePolicy>", "<UseSignaturePolicy>True</UseSignaturePolicy>")
                    .Replace("<SignaturePolicyIdentifier />", "<SignaturePolicyIdentifier>1.2..3</SignaturePolicyIdentifier>")
                    .Replace("<SmartCardPIN />", "<SmartCardPIN>1234</SmartCardPIN>");
                File.WriteAllText(file, xml);

                var settings = new Settings(file);
                settings.ReadConfiguration();
                string message = settings.GetInvalidValuesMessage();
                Assert.Contains("HashAlgorithm: SHA1 is not supported", message);
                Assert.Contains("UseSmartCardPIN: 'maybe' is not valid", message);
                Assert.Contains("RevocationDataSize: '5' is not valid", message);
                Assert.Contains("is not a valid OID", message);
                Assert.Contains("SmartCardPIN: the value cannot be decrypted", message);
                Assert.Equal(5, settings.InvalidValues.Count);
                Assert.Equal("SHA256", settings.HashAlgorithm);
                Assert.False(settings.UseSignaturePolicy);
                Assert.Equal(string.Empty, settings.SmartCardPIN);
                // The encrypted values written by the application are read back.
                Assert.Equal("secret", settings.PFXDigitalCertificatePassword);
                Assert.Equal("tsa", settings.TimeStampServerPassword);
                Assert.DoesNotContain("secret", xml);
            }
        }

        [Fact]
        public void SetConfigValue_ASettingThatWasReadGetsTheNewValue()
        {
            using (var home = new TestHome())
            {
                string file = home.WriteConfig("set.xml");
                var xmlConfig = new XMLConfig(file);
                xmlConfig.ReadConfiguration();
                xmlConfig.SetConfigValue("SourcePath", "new folder");
                xmlConfig.SaveConfigFile("saved");

                var settings = new Settings(file);
                settings.ReadConfiguration();
                Assert.Equal("new folder", settings.SourcePath);
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(file), "<SourcePath"));
            }
        }

        [Fact]
        public void ReadConfiguration_AForeignFileIsRefused()
        {
            using (var home = new TestHome())
            {
                var settings = new Settings(home.WriteFile("other.xml", "<?xml version=\"1.0\"?><settings/>"));
                Assert.Throws<InvalidDataException>(() => settings.ReadConfiguration());
            }
        }
    }
}
