using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace ASiCSigner.Tests
{
    /// <summary>
    /// The stand-in time stamp and certificate authority (TestAuthority.exe), started on a free port of 127.0.0.1 with
    /// a user name and password for its time stamps, and stopped after the test. Its signer.pfx (password "secret")
    /// names it as CA issuer, OCSP responder and CRL distribution point.
    /// </summary>
    public sealed class Authority : IDisposable
    {
        public const string UserName = "tsa-user";
        public const string Password = "tsa-password";
        public readonly string Url;
        public readonly string Pfx;
        readonly Process process;

        public Authority(string folder, int revoked = 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/tsa";
            Pfx = Path.Combine(folder, "authority", "signer.pfx");
            process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestAuthority.exe") + "\" --port " + port
                + " --folder \"" + Path.GetDirectoryName(Pfx) + "\" --user " + UserName + " --password " + Password + " --revoked " + revoked)
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            string line = process.StandardOutput.ReadLine();
            if (line == null || !line.StartsWith("Listening"))
            {
                Dispose();
                throw new InvalidOperationException("The test authority did not start: " + line);
            }
            new System.Threading.Thread(() => process.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
        }

        /// <summary>The name and value pairs of a configuration that signs with the authority's certificate and time stamps.</summary>
        public string[] Settings(string signatureFormat, params string[] more)
        {
            var values = new[] { "UseCertificatesFromMicrosoftStore", "False", "PFXFileDigitalCertificatePath", Pfx, "PFXDigitalCertificatePassword", "secret", "SignatureFormat", signatureFormat, "TimeStampServerURL", Url,
                "TimeStampRequiresAuthentication", "True", "TimeStampUserName", UserName, "TimeStampServerPassword", Password };
            var all = new string[values.Length + more.Length];
            values.CopyTo(all, 0);
            more.CopyTo(all, values.Length);
            return all;
        }

        public void Dispose()
        {
            try
            {
                process.Kill();
            }
            catch
            {
            }
        }
    }
}
