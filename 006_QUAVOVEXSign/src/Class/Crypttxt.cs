/*
 * Decrypts a DES-encrypted, Base64-encoded configuration file and loads its key/value pairs into
 * the shared Global.configData.dic_configData. It also offers the matching encrypt and decrypt
 * routines. Both constructors set up one DESCryptoServiceProvider with the fixed key, so text
 * produced by DESCrypt is what the file constructor's DESDeCrypt call expects. After decryption
 * the file constructor accepts two plain-text layouts. It adds only keys that are not already
 * present, so earlier entries win over later ones.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace QUAVOVEX.Sign.Class
{
    class Crypttxt : IDisposable
    {
        private bool disposedValue;

        private DESCryptoServiceProvider des;
        /// <summary>
        /// DES takes an 8-byte key and IV, so this string must encode to exactly 8 UTF-8 bytes or
        /// the Key and IV setters throw.
        /// </summary>
        private string key = "CHANGEME";

        private string port;
        private string sid;
        private string id;
        private string pw;
        private string path;
        private string hosname;
        private string ip;
        private string ic;
        private string aa;
        private string logo;
        private string _filestr = "C:\\Program Files (x86)\\QUAVOVEX\\QUAVOVEX.Sign\\";
        public Crypttxt()
        {
            des = new DESCryptoServiceProvider();
            // The same bytes serve as key and IV, and every encryptor and decryptor made from this
            // instance uses both.
            des.Key = Encoding.UTF8.GetBytes(key);
            des.IV = Encoding.UTF8.GetBytes(key);

        }

        public Crypttxt(string tar_file)
        {
            des = new DESCryptoServiceProvider();
            des.Key = Encoding.UTF8.GetBytes(key);
            des.IV = Encoding.UTF8.GetBytes(key);

            string data = File.ReadAllText(tar_file);
            data = DESDeCrypt(data);

            // Splitting on the Add( call text decides the layout. Fewer than 3 pieces means the
            // text holds at most one such call, so it is treated as comma-separated "key":value
            // pairs instead of a list of Add statements.
            string[] callStack = data.Split(new string[] { "Global.configData.dic_configData.Add(" }, StringSplitOptions.None);
            if (callStack.Length < 3)
            {
                // For "a":"1","b":"2" this gives "a":"1" and "b":"2". Each is then split at the
                // quote-colon into key a and value 1, with the quotes stripped. A value that holds
                // a comma is cut at that comma.
                callStack = data.Split(new string[] { "," }, StringSplitOptions.None);
                foreach (var item in callStack)
                {
                    // Single-character and blank pieces are skipped. A remaining piece with no
                    // quote-colon has no temp[1] and throws IndexOutOfRangeException.
                    if (item.Length == 1 || item.Trim() == "")
                        continue;
                    String[] temp = item.Split(new string[] { "\":" }, StringSplitOptions.None);
                    // The ContainsKey guard keeps the first value for a repeated key, where a
                    // plain Add would throw ArgumentException.
                    if (!Global.configData.dic_configData.ContainsKey(temp[0].Replace("\"", "").Trim()))
                        Global.configData.dic_configData.Add(temp[0].Replace("\"", "").Trim(), temp[1].Replace("\"", "").Trim());
                }

            }
            else
            {

                foreach (var item in callStack)
                {
                    if (item.Length == 1 || item.Trim() == "")
                        continue;
                    // Each piece looks like "k", "v"); so the first comma separates key from
                    // value, and everything from ");" onward is dropped. "k", "v"); yields key k
                    // and value v.
                    String[] temp = item.Split(',');
                    if (!Global.configData.dic_configData.ContainsKey(temp[0].Replace("\"", "").Trim()))
                        Global.configData.dic_configData.Add(temp[0].Replace("\"", "").Trim(), temp[1].Replace("\"", "").Split(new string[] { ");" }, StringSplitOptions.None)[0].Trim());
                }

            }

        }

        /// <summary>
        /// DES 암호화
        /// </summary>
        /// <param name="str">암호화 대상 문자열</param>
        /// <returns>암호화된문자열</returns>
        public string DESCrypt(string str)
        {
            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(str);

            // One TransformFinalBlock call encrypts the whole buffer and adds the provider's
            // default PKCS7 padding in CBC mode. A 5-byte string pads to 8 bytes and comes out as
            // 12 Base64 characters.
            ICryptoTransform transform = des.CreateEncryptor();
            byte[] b =
                transform.TransformFinalBlock(buffer, 0, buffer.Length);
            return Convert.ToBase64String(b);

        }

        /// <summary>
        /// DES 복호화
        /// </summary>
        /// <param name="str">복호화 대상 문자열</param>
        /// <returns>복호화된문자열</returns>
        public string DESDeCrypt(string str)
        {
            // This is the inverse of DESCrypt. Input that is not valid Base64 throws
            // FormatException, and ciphertext made under a different key typically fails the
            // padding check with CryptographicException.
            byte[] buffer = Convert.FromBase64String(str);
            ICryptoTransform transform = des.CreateDecryptor();
            byte[] b =
                transform.TransformFinalBlock(buffer, 0, buffer.Length);
            return Encoding.UTF8.GetString(b);
        }

        /// <summary>
        /// Only records that disposal happened, so repeat calls do nothing. The disposing branch
        /// releases nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
