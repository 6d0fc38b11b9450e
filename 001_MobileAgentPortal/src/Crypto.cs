/*
 * Turns strings into Base64 ciphertext and back along two paths. AgentCodeEncrypt hashes a fixed
 * password with MD5 into a 16-byte key and runs Bouncy Castle's Triple DES with PKCS7 padding.
 * Encrypt and Decrypt derive a 32-byte key from the caller's password, the shared salt and 1000
 * iterations, then run PCLCrypto's AES-CBC with PKCS7 padding. Both paths return an empty string
 * for null or blank input and for every exception they catch, so a failure and a blank input look
 * the same to the caller. BouncyCastleDecrypt, the one public way back from the Triple DES path,
 * catches nothing.
 */
using System;
using System.Text;

// 3rd party
using PCLCrypto;

// Bouncy Castle
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace MobileAgentPortal
{
    public static class Crypto
    {
        /// <summary>
        /// 32 bytes gives the AES path a 256-bit key.
        /// </summary>
        private const int DEFAULT_KEY_LENGTH = 32;
        /// <summary>
        /// Encrypt and PCLCryptoDecrypt must both use this count, or they derive different keys and
        /// decryption returns an empty string.
        /// </summary>
        private const int DEFAULT_NUM_ITERATIONS = 1000;
        /// <summary>
        /// Every derived key uses this salt on both the encrypt and decrypt side, so changing it
        /// leaves text encrypted earlier unreadable by Decrypt.
        /// </summary>
        private static readonly byte[] salt = System.Text.Encoding.UTF8.GetBytes("REPLACE_WITH_KEY_DERIVATION_SALT");

        //  This is set to Triple DES because this particular encryption algorithm was used for the old mainframe, for user sign in.
        public static string AgentCodeEncrypt(string textToEncrypt)
        {
            // Passing true means the key is always the 16-byte MD5 digest of the fixed password,
            // never its raw bytes.
            return AgentCodeEncrypt(textToEncrypt, true);
        }

        //  This is set to AES for our current codebase.
        public static string Encrypt(string textToEncrypt, string encryptionPassword)
        {
            // True routes the password through CreateDerivedKey rather than using its UTF-8 bytes
            // as the key.
            return Encrypt(textToEncrypt, encryptionPassword, SymmetricAlgorithm.AesCbcPkcs7, true);
        }


        /// <summary>
        /// Non-Base64 input gives an empty string, because the FormatException from
        /// Convert.FromBase64String is caught further down.
        /// </summary>
        public static string Decrypt(string encryptedText, string encryptionPassword)
        {
            return Decrypt(encryptedText, encryptionPassword, SymmetricAlgorithm.AesCbcPkcs7, true);
        }


        /// <summary>
        /// Currently 3DES is the only compatible method with old mainframe.
        /// 
        /// Uses DESEDE (via TripleDESCryptoServiceProvider in full .net compliant framework)
        /// Note: PCLCrypto supports 3DES via SymmetricAlgorithm.TripleDesEcbPkcs7,
        /// but it's NT implementation is in F#-based code (cannot reference directly by PCL.  
        /// 
        /// Decided to use BouncyCastle -- works 100%
        /// </summary>
        /// <param name="textToEncrypt"></param>
        /// <returns></returns>
        private static string AgentCodeEncrypt(string textToEncrypt, bool useHashing)
        {
            byte[] derivedKey = null;
            string encryptionPassword = "REPLACE_WITH_AGENT_CODE_KEY";

            // The hashed key is 16 bytes, which DESede takes as a two-key Triple DES key; the raw
            // branch would need a password of exactly 16 or 24 UTF-8 bytes.
            if (useHashing)
            {
                derivedKey = Crypto.CreateMD5Hash(encryptionPassword);
            }
            else
            {
                derivedKey = System.Text.Encoding.UTF8.GetBytes(encryptionPassword);
            }
            
            // The key is already final, so false is passed; the Triple DES case goes to Bouncy
            // Castle and that branch never reads the flag.
            return Crypto.Encrypt(textToEncrypt, derivedKey, SymmetricAlgorithm.TripleDesEcbPkcs7, false);
        }


        private static string Encrypt(string textToEncrypt, string encryptionPassword, SymmetricAlgorithm algorithm, bool useDerivedKey)
        {
            byte[] derivedKey = null;
            
            // The raw branch uses the password's UTF-8 bytes as they are, so their length must
            // already suit the algorithm, for example 32 bytes for AES-256.
            if (useDerivedKey)
                derivedKey = CreateDerivedKey(encryptionPassword, salt, DEFAULT_KEY_LENGTH, DEFAULT_NUM_ITERATIONS);
            else
                derivedKey = System.Text.Encoding.UTF8.GetBytes(encryptionPassword);

            return Encrypt(textToEncrypt, derivedKey, algorithm, useDerivedKey);
        }


        private static string Encrypt(string textToEncrypt, byte[] key, SymmetricAlgorithm algorithm, bool useDerivedKey)
        {
            // Starting empty means null or blank input and caught failures both return
            // string.Empty.
            string encryptedText = string.Empty;

            try
            {
                // The blank test trims, but the untrimmed text is encrypted, so " ab " keeps its
                // spaces.
                if (textToEncrypt != null && textToEncrypt.Trim().Length > 0)
                {
                    // Only Triple DES is handled by Bouncy Castle; every other algorithm value is
                    // handed to PCLCrypto.
                    switch(algorithm)
                    {
                        case SymmetricAlgorithm.TripleDesEcbPkcs7:
                        encryptedText = BouncyCastleEncrypt(textToEncrypt, key);
                        break;

                        default:
                        encryptedText = PCLCryptoEncrypt(textToEncrypt, key, algorithm, useDerivedKey);
                        break;
                    }
                }
            }
            catch (Exception)
            {
                encryptedText = string.Empty;
            }

            return encryptedText;
        }        

        /// <summary>
        /// There is no algorithm switch here, so text made by AgentCodeEncrypt is reversed only
        /// through BouncyCastleDecrypt.
        /// </summary>
        private static string Decrypt(string encryptedText, string encryptionPassword, SymmetricAlgorithm algorithm, bool useDerivedKey)
        {
            string unencryptedText = string.Empty;

            try
            {
                if (encryptedText != null && encryptedText.Trim().Length > 0)
                {
                    unencryptedText = PCLCryptoDecrypt(encryptedText, encryptionPassword, algorithm, useDerivedKey);
                }
            }
            catch (Exception)
            {
                unencryptedText = string.Empty;
            }

            return unencryptedText;
        }


        private static string PCLCryptoDecrypt(string encryptedText, string encryptionPassword, SymmetricAlgorithm algorithm, bool useDerivedKey)
        {
            string unencryptedText = string.Empty;

            try
            {
                if (encryptedText != null && encryptedText.Trim().Length > 0)
                {
                    byte[] derivedKey = null;

                    // This mirrors the key step in Encrypt's string overload, so the same password
                    // yields identical key bytes on both sides.
                    if (useDerivedKey)
                        derivedKey = CreateDerivedKey(encryptionPassword, salt, DEFAULT_KEY_LENGTH, DEFAULT_NUM_ITERATIONS);
                    else
                        derivedKey = System.Text.Encoding.UTF8.GetBytes(encryptionPassword);

                    var hasher = WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(algorithm);
                    var ck = hasher.CreateSymmetricKey(derivedKey);

                    // reference - http://stackoverflow.com/questions/16356308/for-the-wincrypt-decrypt-function-what-do-i-set-my-initial-vector-to
                    byte[] iv = null;   // "your initialization vector needs to be 0 when you call CryptDecrypt"

                    // The input must be the Base64 text produced by PCLCryptoEncrypt, and the IV
                    // must be the same null value that side uses.
                    var output = WinRTCrypto.CryptographicEngine.Decrypt(ck, Convert.FromBase64String(encryptedText), iv);
                    unencryptedText = System.Text.Encoding.UTF8.GetString(output, 0, output.Length);
                }
            }
            catch (Exception)
            {
                unencryptedText = string.Empty;
            }

            return unencryptedText;
        }


        private static string PCLCryptoEncrypt(string textToEncrypt, byte[] key, SymmetricAlgorithm algorithm, bool useDerivedKey)
        {
            string encryptedText = string.Empty;

            try
            {
                if (textToEncrypt != null && textToEncrypt.Trim().Length > 0)
                {
                    // The key arrives ready to use; any derivation has already happened in the
                    // caller.
                    var hasher = WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(algorithm);
                    var ck = hasher.CreateSymmetricKey(key);

                    // reference - http://stackoverflow.com/questions/16356308/for-the-wincrypt-decrypt-function-what-do-i-set-my-initial-vector-to
                    byte[] iv = null;   // "your initialization vector needs to be 0 when you call CryptDecrypt"

                    var bytes = WinRTCrypto.CryptographicEngine.Encrypt(ck, System.Text.Encoding.UTF8.GetBytes(textToEncrypt), iv);
                    // Example: a 5-byte text pads to one 16-byte AES block, which becomes 24
                    // Base64 characters.
                    encryptedText = Convert.ToBase64String(bytes);
                }
            }
            catch (Exception)
            {
                encryptedText = string.Empty;
            }

            return encryptedText;
        }

        // returns clear/unencrypted text
        public static string BouncyCastleDecrypt(string cipher, byte[] key)
        {
            // The key must be the same 16-byte MD5 key used for encryption; bad Base64 throws
            // FormatException straight to the caller.
            byte[] b = Crypto.BouncyCastleCrypto(false, Convert.FromBase64String(cipher), key);
            return System.Text.Encoding.UTF8.GetString(b, 0, b.Length);
        }

        // returns Base64 string of encrypted text
        private static string BouncyCastleEncrypt(string textToEncrypt, byte[] key)
        {
            // Example: a 5-byte text pads to one 8-byte block, which becomes 12 Base64 characters.
            return Convert.ToBase64String(BouncyCastleCrypto(true, System.Text.Encoding.UTF8.GetBytes(textToEncrypt), key));
        }

        private static byte[] BouncyCastleCrypto(bool forEncrypt, byte[] input, byte[] key)
        {
            byte[] output = null;

            try
            {
                // Null or empty input returns null, not an empty array.
                if (input != null && input.Length > 0)
                {
                    // The engine is not wrapped in a block mode, so each 8-byte block is processed
                    // on its own, which matches the TripleDesEcbPkcs7 case that routes here.
                    DesEdeEngine engine = new DesEdeEngine();
                    IBlockCipherPadding padding = new Pkcs7Padding();
                    PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(engine, padding);
                    cipher.Init(forEncrypt, new KeyParameter(key));
                    // When encrypting, the output length is the input length rounded up to a
                    // multiple of 8, and an exact multiple gains a whole padding block (8 bytes
                    // become 16); when decrypting, bad padding raises a CryptoException.
                    output = cipher.DoFinal(input);
                }

            }
            catch (CryptoException)
            {
                // Only CryptoException is caught here; any other exception goes up to the caller,
                // where Encrypt's catch turns it into an empty string.
                output = null;
            }

            return output;
        }


        /// <summary>
        /// The defaults equal the class constants, though both callers pass the constants
        /// explicitly.
        /// </summary>
        private static byte[] CreateDerivedKey(string password, byte[] salt, int keyLengthInBytes = DEFAULT_KEY_LENGTH, int iterations = DEFAULT_NUM_ITERATIONS)
        {
            return PCLCrypto.NetFxCrypto.DeriveBytes.GetBytes(password, salt, iterations, keyLengthInBytes);
        }


        private static byte[] CreateMD5Hash(string input)
        {
            byte[] hash = null;

            try
            {
                // Null or blank input gives a null hash.
                if (input != null && input.Trim().Length > 0)
                {
                    MD5Digest digest = new MD5Digest();
                    byte[] resBuf = null;

                    digest.Reset();


                    byte[] data = System.Text.Encoding.UTF8.GetBytes(input);
                    digest.BlockUpdate(data, 0, data.Length);
                    // An MD5 digest is 16 bytes.
                    resBuf = new byte[digest.GetDigestSize()];

                    // DoFinal returns the number of bytes it wrote; the hash is kept only when all
                    // 16 were written, otherwise null is returned.
                    if (digest.DoFinal(resBuf, 0) == resBuf.Length)
                        hash = resBuf;

                }
            }
            catch (Exception)
            {
                hash = null;
            }

            return hash;

            
        }

    }
}
