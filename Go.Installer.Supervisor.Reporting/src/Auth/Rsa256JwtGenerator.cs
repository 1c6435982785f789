/*
 * Produces a compact JWT signed with RS256. The fixed header and the caller's payload are each
 * serialized to JSON, UTF-8 encoded and Base64 encoded. The "header.payload" string is then signed
 * with SHA-256 using the private key from a password-protected certificate file, and the three
 * parts are joined with dots.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Newtonsoft.Json;

namespace Go.Installer.Supervisor.Reporting.Auth
{
    internal class Rsa256JwtGenerator
    {
        /// <summary>
        /// A new anonymous object on each read, serialized as {"alg":"RS256","typ":"JWT"}.
        /// </summary>
        private static object Header { get { return new { alg = "RS256", typ = "JWT" }; } }

        /// <summary>
        /// OID string for SHA256, passed as the hash argument to SignData.
        /// </summary>
        private static object HashAlgorithm { get { return CryptoConfig.MapNameToOID("SHA256"); } }

        /// <summary>
        /// Throws ArgumentNullException for a null payload, key file or password before any
        /// encoding or key loading happens.
        /// </summary>
        internal string Generate(object payload, byte[] keyFile, string keyFilePassword)
        {
            if (payload == null) throw new ArgumentNullException("payload");
            if (keyFile == null) throw new ArgumentNullException("keyFile");
            if (keyFilePassword == null) throw new ArgumentNullException("keyFilePassword");

            var base64Header = Base64Encode(GetUtf8Bytes(Serialize(Header)));
            var base64Payload = Base64Encode(GetUtf8Bytes(Serialize(payload)));
            var base64Signature = CreateJwtSignature(base64Header, base64Payload, keyFile, keyFilePassword, HashAlgorithm);

            return base64Header + "." + base64Payload + "." + base64Signature;
        }

        private static string CreateJwtSignature(string base64Header, string base64Payload, byte[] keyFile, string keyFilePassword, object hashAlg)
        {
            // The signature covers the encoded header and payload exactly as they appear in the
            // returned token.
            var jwtBuffer = base64Header + "." + base64Payload;
            // Both the certificate and the provider are disposed as soon as the signature is
            // produced.
            using (var certificate = GetCertificate(keyFile, keyFilePassword))
            using (var cryptoProvider = GetCryptoProvider(certificate))
            {
                return Base64Encode(cryptoProvider.SignData(GetUtf8Bytes(jwtBuffer), hashAlg));
            }
        }

        private static RSACryptoServiceProvider GetCryptoProvider(X509Certificate2 cert)
        {
            // With PersistKeyInCsp false, the imported key is not kept in the key container once
            // the provider is disposed.
            var cspParameters = new CspParameters(24 /* CProvRsaAes */);
            var cryptoProvider = new RSACryptoServiceProvider(cspParameters) { PersistKeyInCsp = false };
            // Copies the certificate's private key, private parameters included, into this
            // provider through XML; this export needs the Exportable flag set in GetCertificate.
            cryptoProvider.FromXmlString(cert.PrivateKey.ToXmlString(true));

            return cryptoProvider;
        }

        private static X509Certificate2 GetCertificate(byte[] keyFile, string keyFilePassword)
        {
            // Exportable permits the ToXmlString(true) export above; MachineKeySet loads the key
            // into the machine key store rather than the user's.
            var keyStorageFlag = X509KeyStorageFlags.Exportable | X509KeyStorageFlags.MachineKeySet;
            return new X509Certificate2(keyFile, keyFilePassword, keyStorageFlag);
        }

        private static string Base64Encode(byte[] value)
        {
            return Convert.ToBase64String(value);
        }

        private static byte[] GetUtf8Bytes(string value)
        {
            return Encoding.UTF8.GetBytes(value);
        }

        private static string Serialize(object value) { return JsonConvert.SerializeObject(value); }
    }
}
