/*
 * Each test runs the program's commands in a fresh TestHome with its configuration, checks the
 * exit code and a piece of the output with TestHome.AssertExit, and looks into the produced ZIP
 * containers through Entries. As the asserts show, exit code 0 marks success, 1 a container that
 * is not valid or not co-signed, and 2 a wrong command line.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace ASiCSigner.Tests
{
    /// <summary>The command-line jobs, run as users run them: the built ASiC Signer.exe under mono, in a fresh home.</summary>
    public class CommandLineTests
    {
        /// <summary>
        /// Names come in the archive's stored order, so an Equal on this array checks the order of
        /// the entries as well as the names.
        /// </summary>
        static string[] Entries(string container)
        {
            using (var zip = ZipFile.OpenRead(container))
                return zip.Entries.Select(e => e.FullName).ToArray();
        }

        [Fact]
        public void Help_PrintsUsage_AndAWrongCommandEndsWith2()
        {
            using (var home = new TestHome())
            {
                TestHome.AssertExit(0, home.Run("--help"), "Usage:");
                TestHome.AssertExit(2, home.Run("sign", "a.txt"), "Unknown command: sign");
                // The input file is written first, so the failure can only come from the output's
                // .zip extension.
                TestHome.AssertExit(2, home.Run("create", "out.zip", home.WriteFile("a.txt", "a"), "/config:" + home.Config), "must have the extension .asice or .sce");
                TestHome.AssertExit(2, home.Run("create", "out.asice", "a.txt", "/config:" + home.Combine("missing.xml")), "Specified configuration file not exists");
            }
        }

        [Fact]
        public void Create_SignsTheFilesInOneValidContainer()
        {
            using (var home = new TestHome())
            {
                TestHome.AssertExit(0, home.Run("create", "out.asice", home.WriteFile("a.txt", "a"), home.WriteFile("b c.txt", "b"), "/config:" + home.Config), "The container was signed successfully (2 file(s))");
                // The mimetype entry comes first, then the signed files under their own names (the
                // space in "b c.txt" kept), then the signature under META-INF.
                Assert.Equal(new[] { "mimetype", "a.txt", "b c.txt", "META-INF/signatures1.xml" }, Entries(home.Combine("out.asice")));
                TestHome.AssertExit(0, home.Run("verify", "out.asice"), "VALID     out.asice (1 signature(s))");
            }
        }

        [Fact]
        public void CreateFolder_KeepsTheSubfolders()
        {
            using (var home = new TestHome())
            {
                home.WriteFile("docs/a.txt", "a");
                home.WriteFile("docs/annexes/b.txt", "b");
                TestHome.AssertExit(0, home.Run("create-folder", "docs", "docs.asice", "/config:" + home.Config), "(2 file(s) of the folder)");
                // The entry keeps its path relative to the given folder, with a forward slash.
                Assert.Contains("annexes/b.txt", Entries(home.Combine("docs.asice")));
                TestHome.AssertExit(0, home.Run("verify", "docs.asice"), "VALID");
            }
        }

        [Fact]
        public void CreateEach_MakesOneContainerForEachFile()
        {
            using (var home = new TestHome())
            {
                home.WriteFile("in/report.pdf", "1");
                home.WriteFile("in/report.txt", "2");
                home.WriteFile("in/notes.txt", "3");
                Directory.CreateDirectory(home.Combine("out"));
                TestHome.AssertExit(0, home.Run("create-each", "in", "out", "/config:" + home.Config), "Processed: 3 of 3");
                // report.pdf and report.txt would both become report.asice, so both keep their
                // extensions; notes.txt has no clash and drops its extension.
                Assert.Equal(new[] { "notes.asice", "report.pdf.asice", "report.txt.asice" }, Directory.GetFiles(home.Combine("out")).Select(Path.GetFileName).OrderBy(n => n).ToArray());
            }
        }

        [Fact]
        public void CoSign_AddsASignatureInPlaceAndToAnOutput()
        {
            using (var home = new TestHome())
            {
                home.Run("create", "a.asice", home.WriteFile("a.txt", "a"), "/config:" + home.Config);
                // With an output name the original a.asice keeps 1 signature and b.asice gets 2;
                // the next in-place cosign makes 3, so the third signature file is
                // signatures3.xml.
                TestHome.AssertExit(0, home.Run("cosign", "a.asice", "b.asice", "/config:" + home.Config), "The signature was added to the container: b.asice");
                TestHome.AssertExit(0, home.Run("cosign", "b.asice", "/config:" + home.Config), "The signature was added");
                TestHome.AssertExit(0, home.Run("verify", "a.asice"), "(1 signature(s))");
                TestHome.AssertExit(0, home.Run("verify", "b.asice"), "(3 signature(s))");
                Assert.Contains("META-INF/signatures3.xml", Entries(home.Combine("b.asice")));
            }
        }

        [Fact]
        public void CoSignAndVerify_AFolderOfContainers()
        {
            using (var home = new TestHome())
            {
                Directory.CreateDirectory(home.Combine("c"));
                home.Run("create", "c/1.asice", home.WriteFile("1.txt", "1"), "/config:" + home.Config);
                home.Run("create", "c/2.sce", home.WriteFile("2.txt", "2"), "/config:" + home.Config);
                // A folder argument co-signs both the .asice and the .sce container in it.
                TestHome.AssertExit(0, home.Run("cosign", "c", "/config:" + home.Config), "Processed: 2 of 2");
                var verify = home.Run("verify", "c");
                TestHome.AssertExit(0, verify, "1.asice (2 signature(s))");
                Assert.Contains("2.sce (2 signature(s))", verify.Item2);
            }
        }

        [Fact]
        public void Verify_AChangedContainerIsNotValid_AndIsNotCoSigned()
        {
            using (var home = new TestHome())
            {
                home.Run("create", "a.asice", home.WriteFile("a.txt", "a"), "/config:" + home.Config);
                // Rewriting a.txt in place leaves the signature in META-INF covering the old
                // content, which is what makes the container not valid.
                using (var zip = ZipFile.Open(home.Combine("a.asice"), ZipArchiveMode.Update))
                using (var writer = new StreamWriter(zip.GetEntry("a.txt").Open()))
                    writer.Write("changed");
                byte[] changed = File.ReadAllBytes(home.Combine("a.asice"));

                TestHome.AssertExit(1, home.Run("verify", "a.asice"), "NOT VALID a.asice");
                TestHome.AssertExit(1, home.Run("cosign", "a.asice", "/config:" + home.Config), "The container is not co-signed");
                // The refused cosign leaves the container byte for byte as it was.
                Assert.Equal(changed, File.ReadAllBytes(home.Combine("a.asice")));
                // A file with the right extension that is not a ZIP still ends with exit code 1
                // and NOT VALID.
                TestHome.AssertExit(1, home.Run("verify", home.WriteFile("plain.asice", "not a zip")), "NOT VALID");
            }
        }
    }
}
