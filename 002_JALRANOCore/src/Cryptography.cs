/*
 * Turns strings into Base64 ciphertext and back with two separate, non-interchangeable schemes,
 * and hashes files. Encrypt and Decrypt encode text with Encoding.Default and use TripleDES in ECB
 * mode, keyed by the MD5 hash of the key bytes. DesEncrypt and DesDecrypt encode with UTF-8 and
 * use DES with the key bytes as given and a fixed IV. GetFileMD5 returns a file's MD5 as hex text.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace JALRANO.Core
{
    /// <summary>
    /// Holds no state; every useful member is static.
    /// </summary>
    public class Cryptography
    {
        public Cryptography()
        {

        }

        public static String Encrypt(String original, String key)
        {
            var b1 = Encoding.Default.GetBytes(original);
            var b2 = Encoding.Default.GetBytes(key);
            // PKCS7 padding (the provider default) rounds the ciphertext up to whole 8-byte
            // blocks. For example, a 5-byte input gives 8 bytes, which Base64 encodes as 12
            // characters.
            return Convert.ToBase64String(Encrypt(b1, b2));
        }

        public static String Decrypt(String encrypted, String key)
        {
            var b1 = Convert.FromBase64String(encrypted);
            var b2 = Encoding.Default.GetBytes(key);
            // The key string and the text encoding must match those used by Encrypt. With a
            // different key the padding check usually throws rather than returning wrong text.
            return Encoding.Default.GetString(Decrypt(b1, b2));
        }

        private static Byte[] MakeMD(Byte[] original)
        {
            // An MD5 digest is always 16 bytes, which is a valid TripleDES key size, so a key
            // string of any length is accepted.
            var csp = new MD5CryptoServiceProvider();
            return csp.ComputeHash(original);
        }

        /// <summary>
        /// 得到文件的MD5码。
        /// </summary>
        public static string GetFileMD5(string path)
        {
            try
            {
                // A missing file returns an empty string. Any other failure returns the exception
                // text instead of throwing, so callers must tell a 32-character hex hash apart
                // from an error message.
                if (File.Exists(path))
                {
                    var md5Csp = new MD5CryptoServiceProvider();
                    var fs = new FileStream(@path, FileMode.Open, FileAccess.Read, FileShare.Read);
                    var md5bytes = md5Csp.ComputeHash(fs);
                    fs.Dispose();
                    // BitConverter gives uppercase pairs such as "AB-CD"; removing the hyphens
                    // leaves 32 hex characters.
                    return BitConverter.ToString(md5bytes).Replace("-", "");
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }


        public static Byte[] Encrypt(Byte[] original, Byte[] key)
        {
            var csp = new TripleDESCryptoServiceProvider
            {
                Key = MakeMD(key),
                Mode = CipherMode.ECB
            };
            var ctrans = csp.CreateEncryptor();
            var len = original.Length;
            return ctrans.TransformFinalBlock(original, 0, len);
        }

        public static Byte[] Decrypt(Byte[] encrypted, Byte[] key)
        {
            var csp = new TripleDESCryptoServiceProvider
            {
                Key = MakeMD(key),
                Mode = CipherMode.ECB
            };
            var ctrans = csp.CreateDecryptor();
            var len = encrypted.Length;
            return ctrans.TransformFinalBlock(encrypted, 0, len);
        }

        /// <summary>
        /// 加密数据
        /// </summary>
        /// <param name="inputString">明文</param>
        /// <param name="encryptKey">密钥</param>
        /// <returns>返回密文</returns>
        public static string DesEncrypt(string inputString, string encryptKey)
        {
            byte[] rgbIV = new Byte[8] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };
            // The UTF-8 key bytes go to DES unchanged, so CreateEncryptor needs them to be exactly
            // 8 bytes; for example, an ASCII key of 8 characters works.
            var key = System.Text.Encoding.UTF8.GetBytes(encryptKey);
            var DCSP = new DESCryptoServiceProvider();

            byte[] inputByteArray = System.Text.Encoding.UTF8.GetBytes(inputString);
            using (MemoryStream mStream = new MemoryStream())
            {
                using (CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateEncryptor(key, rgbIV), CryptoStreamMode.Write))
                {
                    cStream.Write(inputByteArray, 0, inputByteArray.Length);
                    // FlushFinalBlock writes the padded last block into the memory stream; ToArray
                    // would miss it without this call.
                    cStream.FlushFinalBlock();
                    return Convert.ToBase64String(mStream.ToArray());
                }
            }
        }

        /// <summary>  
        /// 解密  
        /// </summary>  
        /// <param name="inputString">密文</param>  
        /// <param name="decryptKey">密钥</param>  
        /// <returns>返回明文</returns>  
        public static string DesDecrypt(string inputString, string decryptKey)
        {
            byte[] rgbIV = new Byte[8] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };
            byte[] key = System.Text.Encoding.UTF8.GetBytes(decryptKey);
            byte[] encryptedData = new Byte[inputString.Length];
            DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();

            encryptedData = Convert.FromBase64String(inputString);
            using (MemoryStream mStream = new MemoryStream())
            {
                using (CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(key, rgbIV), CryptoStreamMode.Write))
                {
                    cStream.Write(encryptedData, 0, encryptedData.Length);
                    // The IV and key rules must match DesEncrypt, or the padding check fails and
                    // throws.
                    cStream.FlushFinalBlock();
                    return System.Text.Encoding.UTF8.GetString(mStream.ToArray());
                }
            }
        }
    }
}
