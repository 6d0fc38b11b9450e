// Stand-in for PCLCrypto (not served by any registry): the members Crypto.cs calls, handed on to
// System.Security.Cryptography.
using System.Security.Cryptography;

namespace PCLCrypto
{
    /// <summary>
    /// This stub has only two of PCLCrypto's algorithms, and CryptographicKey.Create treats any
    /// value other than TripleDesEcbPkcs7 as AES in CBC mode.
    /// </summary>
    public enum SymmetricAlgorithm
    {
        AesCbcPkcs7,
        TripleDesEcbPkcs7
    }

    public static class WinRTCrypto
    {
        public static readonly SymmetricKeyAlgorithmProvider SymmetricKeyAlgorithmProvider = new SymmetricKeyAlgorithmProvider();
        public static readonly CryptographicEngine CryptographicEngine = new CryptographicEngine();
    }

    public static class NetFxCrypto
    {
        public static readonly DeriveBytes DeriveBytes = new DeriveBytes();
    }

    public class SymmetricKeyAlgorithmProvider
    {
        public SymmetricKeyAlgorithm OpenAlgorithm(SymmetricAlgorithm algorithm)
        {
            return new SymmetricKeyAlgorithm(algorithm);
        }
    }

    public class SymmetricKeyAlgorithm
    {
        private readonly SymmetricAlgorithm _algorithm;

        public SymmetricKeyAlgorithm(SymmetricAlgorithm algorithm)
        {
            _algorithm = algorithm;
        }

        public CryptographicKey CreateSymmetricKey(byte[] keyMaterial)
        {
            return new CryptographicKey(_algorithm, keyMaterial);
        }
    }

    public class CryptographicKey
    {
        public CryptographicKey(SymmetricAlgorithm algorithm, byte[] key)
        {
            Algorithm = algorithm;
            Key = key;
        }

        public SymmetricAlgorithm Algorithm { get; }
        public byte[] Key { get; }

        internal System.Security.Cryptography.SymmetricAlgorithm Create(byte[] iv)
        {
            System.Security.Cryptography.SymmetricAlgorithm cipher;
            if (Algorithm == SymmetricAlgorithm.TripleDesEcbPkcs7)
            {
                cipher = TripleDES.Create();
                cipher.Mode = CipherMode.ECB;
            }
            else
            {
                cipher = Aes.Create();
                cipher.Mode = CipherMode.CBC;
            }
            cipher.Padding = PaddingMode.PKCS7;
            cipher.Key = Key;
            // A null IV means zeros, as with WinRT's CryptographicEngine.
            cipher.IV = iv ?? new byte[cipher.BlockSize / 8];
            return cipher;
        }
    }

    public class CryptographicEngine
    {
        public byte[] Encrypt(CryptographicKey key, byte[] data, byte[] iv)
        {
            using (var cipher = key.Create(iv))
            using (var transform = cipher.CreateEncryptor())
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public byte[] Decrypt(CryptographicKey key, byte[] data, byte[] iv)
        {
            using (var cipher = key.Create(iv))
            using (var transform = cipher.CreateDecryptor())
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }

    public class DeriveBytes
    {
        public byte[] GetBytes(string password, byte[] salt, int iterations, int countBytes)
        {
            return Rfc2898DeriveBytes.Pbkdf2(password, salt, iterations, HashAlgorithmName.SHA1, countBytes);
        }
    }
}
