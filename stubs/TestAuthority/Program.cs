// Stand-in for the servers that cannot be reached here: an RFC 3161 time stamp authority, and the
// certificate authority behind the test certificates (its CA certificate, CRL and OCSP responder).
// It listens on 127.0.0.1 only. Every token, CRL and OCSP response is made for the request.
//
//   mono TestAuthority.exe --port 8090 --folder certs [--user NAME --password PASSWORD]
//                          [--pfx-password PASSWORD] [--revoked COUNT]
//
// It writes into the folder ca.cer (the CA certificate) and signer.pfx (a signing certificate
// issued by the CA, whose certificate names this server as its CA issuer, OCSP responder and CRL
// distribution point). With --user, time stamp requests need HTTP Basic authentication.
// --revoked lists that many revoked serial numbers in the CRL (a large CRL).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cmp;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;

namespace TestAuthority
{
    /// <summary>
    /// Builds a throwaway CA, a time stamping certificate and a signer certificate at start from
    /// the shared static keys and certificates, writes ca.cer and signer.pfx, then answers one HTTP
    /// request at a time: the CA certificate, a newly signed CRL, OCSP answers and RFC 3161 tokens.
    /// Each response is made when its request arrives.
    /// </summary>
    internal static class Program
    {
        private const string DefaultPolicy = "1.2.3.4.1";
        private static readonly SecureRandom random = new SecureRandom();
        private static AsymmetricCipherKeyPair caKeys, tsaKeys;
        private static X509Certificate caCertificate, tsaCertificate;
        private static readonly List<BigInteger> issued = new List<BigInteger>();
        private static string baseUrl, userName, password;
        private static int revokedCount;

        private static int Main(string[] args)
        {
            var options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2) options[args[i].TrimStart('-')] = args[i + 1];
            if (!options.ContainsKey("port") || !options.ContainsKey("folder"))
            {
                Console.WriteLine("Usage: TestAuthority.exe --port PORT --folder FOLDER [--user NAME --password PASSWORD] [--pfx-password PASSWORD] [--revoked COUNT]");
                return 2;
            }
            baseUrl = "http://127.0.0.1:" + options["port"] + "/";
            options.TryGetValue("user", out userName);
            options.TryGetValue("password", out password);
            string value;
            revokedCount = options.TryGetValue("revoked", out value) ? int.Parse(value) : 0;
            string pfxPassword = options.TryGetValue("pfx-password", out value) ? value : "secret";

            caKeys = newKeys();
            caCertificate = issue("CN=Test Root CA", caKeys.Public, null, null, new BasicConstraints(true), KeyUsage.KeyCertSign | KeyUsage.CrlSign, null);
            tsaKeys = newKeys();
            tsaCertificate = issue("CN=Test Time Stamp Authority", tsaKeys.Public, caCertificate, caKeys.Private, null, KeyUsage.DigitalSignature, KeyPurposeID.IdKPTimeStamping);
            AsymmetricCipherKeyPair signerKeys = newKeys();
            X509Certificate signerCertificate = issue("CN=Test Signer", signerKeys.Public, caCertificate, caKeys.Private, null, KeyUsage.DigitalSignature | KeyUsage.NonRepudiation, null);

            Directory.CreateDirectory(options["folder"]);
            File.WriteAllBytes(Path.Combine(options["folder"], "ca.cer"), caCertificate.GetEncoded());
            Pkcs12Store store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("Test Signer", new AsymmetricKeyEntry(signerKeys.Private), new[] { new X509CertificateEntry(signerCertificate), new X509CertificateEntry(caCertificate) });
            using (var stream = File.Create(Path.Combine(options["folder"], "signer.pfx"))) store.Save(stream, pfxPassword.ToCharArray(), random);

            var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            Console.WriteLine("Listening on " + baseUrl + " (time stamps: " + baseUrl + "tsa)");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    answer(context);
                }
                catch (Exception ex)
                {
                    send(context, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message));
                }
            }
        }

        private static AsymmetricCipherKeyPair newKeys()
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(random, 2048));
            return generator.GenerateKeyPair();
        }

        private static X509Certificate issue(string subject, AsymmetricKeyParameter publicKey, X509Certificate issuer, AsymmetricKeyParameter issuerKey,
            BasicConstraints constraints, int keyUsage, KeyPurposeID extendedKeyUsage)
        {
            var generator = new X509V3CertificateGenerator();
            BigInteger serial = new BigInteger(64, random).Add(BigInteger.One);
            issued.Add(serial);
            generator.SetSerialNumber(serial);
            generator.SetSubjectDN(new X509Name(subject));
            generator.SetIssuerDN(issuer == null ? new X509Name(subject) : issuer.SubjectDN);
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(2));
            generator.SetPublicKey(publicKey);
            if (constraints != null) generator.AddExtension(X509Extensions.BasicConstraints, true, constraints);
            generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(keyUsage));
            if (extendedKeyUsage != null) generator.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(extendedKeyUsage));
            if (issuer != null)
            {
                generator.AddExtension(X509Extensions.AuthorityInfoAccess, false, new AuthorityInformationAccess(new[] {
                    new AccessDescription(AccessDescription.IdADCAIssuers, new GeneralName(GeneralName.UniformResourceIdentifier, baseUrl + "ca.cer")),
                    new AccessDescription(AccessDescription.IdADOcsp, new GeneralName(GeneralName.UniformResourceIdentifier, baseUrl + "ocsp")) }));
                generator.AddExtension(X509Extensions.CrlDistributionPoints, false, new CrlDistPoint(new[] { new DistributionPoint(
                    new DistributionPointName(new GeneralNames(new GeneralName(GeneralName.UniformResourceIdentifier, baseUrl + "ca.crl"))), null, null) }));
            }
            return generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", issuerKey ?? caKeys.Private, random));
        }

        private static void answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            byte[] body;
            using (var memory = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }
            Console.WriteLine(context.Request.HttpMethod + " " + path);
            if (path == "/ca.cer")
                send(context, 200, "application/pkix-cert", caCertificate.GetEncoded());
            else if (path == "/ca.crl")
                send(context, 200, "application/pkix-crl", crl());
            else if (path == "/ocsp" && context.Request.HttpMethod == "POST")
                send(context, 200, "application/ocsp-response", ocsp(new OcspReq(body)));
            else if (path == "/tsa" && context.Request.HttpMethod == "POST")
            {
                if (userName != null && context.Request.Headers["Authorization"] != "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password)))
                {
                    context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"Test Time Stamp Authority\"");
                    send(context, 401, "text/plain", Encoding.UTF8.GetBytes("The user name or the password is not correct."));
                }
                else
                    send(context, 200, "application/timestamp-reply", timestamp(body));
            }
            else
                send(context, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
        }

        // A token for the request, with the policy it asks for (or the default one), its hash
        // algorithm and its nonce; a request that cannot be answered gets a rejection status.
        private static byte[] timestamp(byte[] body)
        {
            TimeStampRequest request;
            try
            {
                request = new TimeStampRequest(body);
            }
            catch (Exception)
            {
                return new TimeStampResponseGenerator(null, null).GenerateFailResponse(PkiStatus.Rejection, PkiFailureInfo.BadDataFormat, "The request cannot be read.").GetEncoded();
            }
            var tokenGenerator = new TimeStampTokenGenerator(tsaKeys.Private, tsaCertificate, TspAlgorithms.Sha256, request.ReqPolicy ?? DefaultPolicy);
            tokenGenerator.SetCertificates(X509StoreFactory.Create("Certificate/Collection", new X509CollectionStoreParameters(new ArrayList { tsaCertificate, caCertificate })));
            var responseGenerator = new TimeStampResponseGenerator(tokenGenerator, new ArrayList { TspAlgorithms.Sha256, TspAlgorithms.Sha384, TspAlgorithms.Sha512 });
            return responseGenerator.Generate(request, new BigInteger(64, random), DateTime.UtcNow).GetEncoded();
        }

        private static byte[] crl()
        {
            var generator = new X509V2CrlGenerator();
            generator.SetIssuerDN(caCertificate.SubjectDN);
            generator.SetThisUpdate(DateTime.UtcNow.AddMinutes(-1));
            generator.SetNextUpdate(DateTime.UtcNow.AddDays(1));
            // The revoked serials are counted up from 1000000 and are not taken from the issued
            // list, so a large CRL here only adds size.
            for (int i = 0; i < revokedCount; i++)
                generator.AddCrlEntry(BigInteger.ValueOf(1000000 + i), DateTime.UtcNow.AddDays(-30), CrlReason.Superseded);
            generator.AddExtension(X509Extensions.CrlNumber, false, new CrlNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks)));
            return generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", caKeys.Private, random)).GetEncoded();
        }

        // Good for the certificates that this authority issued, unknown for the others.
        private static byte[] ocsp(OcspReq request)
        {
            var generator = new BasicOcspRespGenerator(caKeys.Public);
            foreach (Req one in request.GetRequestList())
            {
                CertificateID id = one.GetCertID();
                // Every serial that issue() recorded, including the CA's and the time stamping
                // certificate's, is reported Good whatever the CRL holds; no certificate is ever
                // reported revoked, as a real responder would report one on its CRL.
                bool known = id.MatchesIssuer(caCertificate) && issued.Contains(id.SerialNumber);
                generator.AddResponse(id, known ? CertificateStatus.Good : new UnknownStatus());
            }
            X509Extension nonce = request.RequestExtensions == null ? null : request.RequestExtensions.GetExtension(OcspObjectIdentifiers.PkixOcspNonce);
            if (nonce != null)
                generator.SetResponseExtensions(new X509Extensions(new Dictionary<DerObjectIdentifier, X509Extension> { { OcspObjectIdentifiers.PkixOcspNonce, nonce } }));
            BasicOcspResp basic = generator.Generate("SHA256WITHRSA", caKeys.Private, new[] { caCertificate }, DateTime.UtcNow);
            return new OCSPRespGenerator().Generate(OCSPRespGenerator.Successful, basic).GetEncoded();
        }

        private static void send(HttpListenerContext context, int status, string contentType, byte[] data)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }
    }
}
