using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Common.Cipher
{
    /// <summary>
    /// This class uses a symmetric key algorithm (Rijndael/AES) to encrypt and 
    /// decrypt strings.
    /// </summary>
    public class StringCipher
    {
        private static StringCipher instance;

        /// <summary>
        /// Used as the Rijndael block size, not the key size, so the IV must be 32 bytes. Encrypt
        /// and Decrypt must keep the same value or earlier text will no longer decrypt.
        /// </summary>
        private const int Keysize = 256;

        // This constant determines the number of iterations for the password bytes generation function.
        private const int DerivationIterations = 1000;

        public StringCipher()
        {

        }

        /// <summary>
        /// Lazily creates one shared instance. The class keeps no per-call state, so any instance
        /// behaves the same.
        /// </summary>
        public static StringCipher GetInstance()
        {
            if(instance == null)
            {
                instance = new StringCipher();
            }
            return instance;
        }

        /// <summary>
        /// Encrypts a string using the supplied key. Encoding is done using RFC2898
        /// </summary>
        /// <param name="plainText">The text to encrypt.</param>
        /// <param name="passPhrase">The key to encrypt with.</param>
        /// <returns>Returns an encrypted string</returns>
        public string Encrypt(string plainText, string passPhrase)
        {
            try
            {
                // Salt and IV is randomly generated each time, but is preprended to encrypted cipher text
                // so that the same Salt and IV values can be used when decrypting.  
                var saltStringBytes = Generate256BitsOfRandomEntropy();
                var ivStringBytes = Generate256BitsOfRandomEntropy();
                var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            
                try
                {
					var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations);
					// 32 bytes gives a 256-bit key. The salt is random per call, so the same text
					// and passphrase never produce the same output twice.
					var keyBytes = password.GetBytes(32);
					using (var symmetricKey = new RijndaelManaged())
					{
						symmetricKey.BlockSize = Keysize;
						symmetricKey.Mode = CipherMode.CBC;
						symmetricKey.Padding = PaddingMode.PKCS7;
						using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, ivStringBytes))
						{
							using (var memoryStream = new MemoryStream())
							{
								using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
								{
									cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
									cryptoStream.FlushFinalBlock();
									// Output layout is [32 salt][32 IV][cipher text], the order
									// Decrypt splits on. For example, 5 plain bytes pad to one
									// 32-byte block, giving 96 bytes and 128 Base64 characters.
									var cipherTextBytes = saltStringBytes;
									cipherTextBytes = cipherTextBytes.Concat(ivStringBytes).ToArray();
									cipherTextBytes = cipherTextBytes.Concat(memoryStream.ToArray()).ToArray();
									memoryStream.Close();
									cryptoStream.Close();
									return Convert.ToBase64String(cipherTextBytes);
								}
							}
						}
					}
                }
                catch (System.Exception)
                {
                    // Any failure returns an empty string instead of throwing, so callers see
                    // failure and empty input the same way.
                    return string.Empty;
                }

            }
            catch (System.Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Decrypts a string using the supplied key. Encoding is done using RFC2898
        /// </summary>
        /// <param name="cipherText">The text to decrypt.</param>
        /// <param name="passPhrase">The key to decrypt with.</param>
        /// <returns>Returns a decrypted string</returns>
        public string Decrypt(string cipherText, string passPhrase)
        {
            try
            {
                // Get the complete stream of bytes that represent:
                // [32 bytes of Salt] + [32 bytes of IV] + [n bytes of CipherText]
                var cipherTextBytesWithSaltAndIv = Convert.FromBase64String(cipherText);
                // Get the saltbytes by extracting the first 32 bytes from the supplied cipherText bytes.
                var saltStringBytes = cipherTextBytesWithSaltAndIv.Take(32).ToArray();
                // Get the IV bytes by extracting the next 32 bytes from the supplied cipherText bytes.
                var ivStringBytes = cipherTextBytesWithSaltAndIv.Skip(32).Take(32).ToArray();
                // Get the actual cipher text bytes by removing the first 64 bytes from the cipherText string.
                var cipherTextBytes = cipherTextBytesWithSaltAndIv.Skip(64).Take(cipherTextBytesWithSaltAndIv.Length - 64).ToArray();

                try
                {
					var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations);
					var keyBytes = password.GetBytes(32);
					using (var symmetricKey = new RijndaelManaged())
					{
						symmetricKey.BlockSize = Keysize;
						symmetricKey.Mode = CipherMode.CBC;
						symmetricKey.Padding = PaddingMode.PKCS7;

						using (var decryptor = symmetricKey.CreateDecryptor(keyBytes, ivStringBytes))
						{
							using (var memoryStream = new MemoryStream(cipherTextBytes))
							{
								using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
								{
									// With PKCS7 padding the plain text is never longer than the
									// cipher text, so this buffer size is enough.
									var plainTextBytes = new byte[cipherTextBytes.Length];
									var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
									memoryStream.Close();
									cryptoStream.Close();
									return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
								}
							}
						}
					}
                }
                catch (System.Exception)
                {
                    return string.Empty;
                }
            }
            catch (System.Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Supplies both the salt and the IV, which is why each is 32 bytes.
        /// </summary>
        private byte[] Generate256BitsOfRandomEntropy()
        {
            var randomBytes = new byte[32];
            var rngCsp = new RNGCryptoServiceProvider();
            rngCsp.GetBytes(randomBytes);
            return randomBytes;
        }
    }
}
