/*
 * Encrypts and decrypts strings with Rijndael in CBC mode with PKCS7 padding, turning text into
 * UTF-8 bytes and the ciphertext into Base64. DorlerioEncrypt takes its key from the caller's
 * string, or from a built-in default when that string is empty, and prefixes the output with a
 * marker naming the key mode. DorlerioDecrypt reads that marker to rebuild the same key through
 * CreateCryptoKey. Both methods share the static key and IV fields, so text can only be decrypted
 * with the same key string, and in private mode only on a machine whose first network interface
 * reports the same address.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace DORLERIO.eForm
{
    public class DORLERIOCrypto
    {
        /// <summary>
        /// Used whenever the key argument is null or empty; at 16 bytes it gives a 128-bit key.
        /// </summary>
        protected static Byte[] defaultKey = new Byte[]
        {
           0x52,0x45,0x50,0x4c,0x41,0x43,0x45,0x5f,0x57,0x49,0x54,0x48,0x5f,0x4b,0x45,0x59
        };

        /// <summary>
        /// Shared by both methods, so each encryption and its decryption use the same IV.
        /// </summary>
        protected static Byte[] IV = new Byte[16];
        /// <summary>
        /// Private mode always yields 16 bytes: each even position is ANDed with the address byte
        /// at the same index, since addIdx advances with idx; positions past the key's length stay
        /// zero. For example, with key "ab" and a first address byte of 0x0F, the key starts 0x01,
        /// 0x62, then all zeros.
        /// </summary>
        private static Byte[] CreateCryptoKey(string key,bool IsPrivateCryptoKey)
        {
            if (IsPrivateCryptoKey)
            {
                var keyBytes=System.Text.Encoding.UTF8.GetBytes(key);
                var addrBytes = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Select(n => n.GetPhysicalAddress().GetAddressBytes()).FirstOrDefault() ?? new Byte[0];
                Byte[] bkey = new Byte[16];
                int addIdx = 0;
                for (int idx = 0; idx < keyBytes.Length && idx < bkey.Length; idx++)
                {
                    if (idx % 2==0 && addIdx<addrBytes.Length)
                    {
                        bkey[idx] = (Byte)( keyBytes[idx].GetHashCode() & addrBytes[addIdx]);
                    }
                    else 
                    {
                        bkey[idx] = keyBytes[idx];
                    }
                    addIdx++;
                }
                return bkey;
            }
            else 
            {
                // The Key setter throws unless these bytes number 16, 24 or 32.
                return System.Text.Encoding.UTF8.GetBytes(key);
            }
        }

        public static string DorlerioEncrypt(string Input,string key,bool IsPrivateCryptoKey=false)
        {
            // Create a new instance of the RijndaelManaged 
            // class.  This generates a new key and initialization  
            // vector (IV). 
            RijndaelManaged myRijndael = new RijndaelManaged();
            // The Key assignment below resets KeySize to the real key length.
            myRijndael.KeySize = 256;
            myRijndael.BlockSize = 128;
            myRijndael.Mode = CipherMode.CBC;
            myRijndael.Padding = PaddingMode.PKCS7;

            if (String.IsNullOrEmpty(key))
            {
                myRijndael.Key = DORLERIOCrypto.defaultKey;
            }
            else 
            {
                myRijndael.Key =CreateCryptoKey(key,IsPrivateCryptoKey);
            }
            myRijndael.IV = IV;
            var encryptor=myRijndael.CreateEncryptor(myRijndael.Key, myRijndael.IV);
            byte[] encrypted=null;
            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    Byte[] inputBytes=System.Text.Encoding.UTF8.GetBytes(Input);
                    csEncrypt.Write(inputBytes, 0, inputBytes.Length);

                }
                // ToArray runs only after the CryptoStream is disposed, because disposal writes
                // the final padded block.
                encrypted = msEncrypt.ToArray();
            }
            // The prefix tells DorlerioDecrypt which derivation to repeat; an empty key adds none.
            string keyflag = String.Empty;
            if (String.IsNullOrEmpty(key))
            {
                keyflag = "";
            }
            else if (IsPrivateCryptoKey)
            {
                keyflag = "CPPRIVATE_";
            }
            else
            {
                keyflag = "CPPUBLIC_";
            }

            return keyflag + Convert.ToBase64String(encrypted); 
        }

        public static string DorlerioDecrypt(string Input,string key)
        {
            // Create a new instance of the RijndaelManaged 
            // class.  This generates a new key and initialization  
            // vector (IV). 
            RijndaelManaged myRijndael = new RijndaelManaged();
            myRijndael.KeySize = 256;
            myRijndael.BlockSize = 128;
            myRijndael.Mode = CipherMode.CBC;
            myRijndael.Padding = PaddingMode.PKCS7;

            // With a non-empty key, Input must have at least 9 characters or Substring throws; any
            // input without the public prefix is decrypted as private.
            if (String.IsNullOrEmpty(key))
            {
                myRijndael.Key = DORLERIOCrypto.defaultKey;
            }
            else if (Input.Substring(0, 9) == "CPPUBLIC_")
            {
                myRijndael.Key = CreateCryptoKey(key, false);
                Input = Input.Replace("CPPUBLIC_", "");
            }
            else
            {
                myRijndael.Key = CreateCryptoKey(key, true);
                Input = Input.Replace("CPPRIVATE_", "");
            }

            myRijndael.IV = IV;
            var decryptor = myRijndael.CreateDecryptor();

            byte[] decrypted=null;

            using (MemoryStream msDecrypt = new MemoryStream())
            {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Write))
                {
                    byte[] inputBytes=System.Convert.FromBase64String(Input);
                    csDecrypt.Write(inputBytes, 0, inputBytes.Length);
                }
                // Disposal above has already flushed the last block and checked its padding, so a
                // wrong key normally throws there.
                decrypted = msDecrypt.ToArray();
            }
            return System.Text.Encoding.UTF8.GetString(decrypted);

        }
    }
}
