// Stand-in for Titanium.Web.Proxy (not served here): root certificate and per-host certificates for TLS decryption.
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Titanium.Web.Proxy.Network
{
    public class CertificateManager
    {
        private readonly ConcurrentDictionary<string, X509Certificate2> cache = new ConcurrentDictionary<string, X509Certificate2>();

        public string RootCertificateName { get; set; } = "Program Proxy Root Certificate Authority";
        public string PfxFilePath { get; set; } = Path.Combine(AppContext.BaseDirectory, "rootCert.pfx");
        public string CertificateFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "crts");
        public X509Certificate2 RootCertificate { get; private set; }
        public bool SaveFakeCertificates { get; set; }

        internal bool UserTrustRoot;

        /// <summary>Loads the persisted root certificate, or creates a new one (and persists it when asked);
        /// with user trust on, it then goes into the current user's root store.</summary>
        public bool CreateRootCertificate(bool persistToFile = true)
        {
            if (RootCertificate != null) return true;
            if (persistToFile && File.Exists(PfxFilePath))
            {
                RootCertificate = X509CertificateLoader.LoadPkcs12FromFile(PfxFilePath, null, X509KeyStorageFlags.Exportable);
            }
            else
            {
                using RSA key = RSA.Create(2048);
                var request = new CertificateRequest($"CN={RootCertificateName}", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
                request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
                using X509Certificate2 created = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(10));
                byte[] pfx = created.Export(X509ContentType.Pfx);
                RootCertificate = X509CertificateLoader.LoadPkcs12(pfx, null, X509KeyStorageFlags.Exportable);
                if (persistToFile) File.WriteAllBytes(PfxFilePath, pfx);
            }
            if (UserTrustRoot) TrustRootCertificateAsAdmin(false);
            return true;
        }

        /// <summary>Adds the root certificate to the trusted root store (the machine's when asked); false where the store refuses.</summary>
        public bool TrustRootCertificateAsAdmin(bool machineTrusted = false)
        {
            if (RootCertificate == null) return false;
            try
            {
                using var store = new X509Store(StoreName.Root, machineTrusted ? StoreLocation.LocalMachine : StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadWrite);
                store.Add(X509CertificateLoader.LoadCertificate(RootCertificate.RawData));
                return true;
            }
            catch (Exception e) when (e is CryptographicException || e is PlatformNotSupportedException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>A certificate for the host, signed by the root certificate; kept in memory, and on disk when SaveFakeCertificates.</summary>
        internal X509Certificate2 GetCertificate(string host)
        {
            return cache.GetOrAdd(host, h =>
            {
                string file = Path.Combine(CertificateFolder, string.Concat(h.Split(Path.GetInvalidFileNameChars())) + ".pfx");
                if (SaveFakeCertificates && File.Exists(file))
                {
                    return X509CertificateLoader.LoadPkcs12FromFile(file, null, X509KeyStorageFlags.Exportable);
                }
                CreateRootCertificate(false);
                using RSA key = RSA.Create(2048);
                var request = new CertificateRequest($"CN={h}", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var san = new SubjectAlternativeNameBuilder();
                if (IPAddress.TryParse(h, out IPAddress ip)) san.AddIpAddress(ip); else san.AddDnsName(h);
                request.CertificateExtensions.Add(san.Build());
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
                request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                byte[] serial = RandomNumberGenerator.GetBytes(12);
                DateTimeOffset notAfter = DateTimeOffset.UtcNow.AddYears(1);
                if (notAfter > RootCertificate.NotAfter) notAfter = RootCertificate.NotAfter;
                using X509Certificate2 signed = request.Create(RootCertificate, DateTimeOffset.UtcNow.AddDays(-1), notAfter, serial);
                using X509Certificate2 withKey = signed.CopyWithPrivateKey(key);
                byte[] pfx = withKey.Export(X509ContentType.Pfx);
                if (SaveFakeCertificates)
                {
                    Directory.CreateDirectory(CertificateFolder);
                    File.WriteAllBytes(file, pfx);
                }
                return X509CertificateLoader.LoadPkcs12(pfx, null, X509KeyStorageFlags.Exportable);
            });
        }
    }
}
