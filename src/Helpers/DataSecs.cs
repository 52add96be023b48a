using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace CalraRa
{
    /// <summary>
    /// String encryption for stored credentials and the management login: AES-GCM under a key
    /// derived (SHA-256) from the secure string, as base64 of nonce, tag and cipher text.
    /// </summary>
    public static class DataSecs
    {
        public static SecureString ToSecureString(string value)
        {
            var secure = new SecureString();
            foreach (var c in value ?? "")
                secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }

        public static string EncryptString(string plainText, SecureString key)
        {
            var nonce = RandomNumberGenerator.GetBytes(AesGcm.NonceByteSizes.MaxSize);
            var plain = Encoding.UTF8.GetBytes(plainText ?? "");
            var cipher = new byte[plain.Length];
            var tag = new byte[AesGcm.TagByteSizes.MaxSize];
            using (var aes = new AesGcm(DeriveKey(key), tag.Length))
                aes.Encrypt(nonce, plain, cipher, tag);
            return Convert.ToBase64String(nonce.Concat(tag).Concat(cipher).ToArray());
        }

        /// <summary>Throws a CryptographicException when the key is not the one that encrypted it.</summary>
        public static string DecryptString(string cipherText, SecureString key)
        {
            var data = Convert.FromBase64String(cipherText);
            var nonce = data.AsSpan(0, AesGcm.NonceByteSizes.MaxSize);
            var tag = data.AsSpan(nonce.Length, AesGcm.TagByteSizes.MaxSize);
            var cipher = data.AsSpan(nonce.Length + tag.Length);
            var plain = new byte[cipher.Length];
            using (var aes = new AesGcm(DeriveKey(key), tag.Length))
                aes.Decrypt(nonce, cipher, tag, plain);
            return Encoding.UTF8.GetString(plain);
        }

        static byte[] DeriveKey(SecureString key)
        {
            var ptr = Marshal.SecureStringToGlobalAllocUnicode(key);
            try { return SHA256.HashData(Encoding.UTF8.GetBytes(Marshal.PtrToStringUni(ptr, key.Length))); }
            finally { Marshal.ZeroFreeGlobalAllocUnicode(ptr); }
        }
    }
}
