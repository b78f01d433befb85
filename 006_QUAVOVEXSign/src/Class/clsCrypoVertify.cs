/*
 * Writes data to a file encrypted with AES-CBC under the configured key, and turns images into
 * JPEG bytes for that call. The file holds the random IV followed by the ciphertext, so decryption
 * reads the first 16 bytes as the IV.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace QUAVOVEX.Sign.Class
{
    /* 이미지 암호화 저장 (ENC = "2", 32자리 ENCKEY) */
    public class clsCrypoVertify
    {
        /// <summary>
        /// data 를 AES-256(CBC, ENCKEY)으로 암호화해 path 에 쓴다. 파일 앞 16바이트는 IV.
        /// </summary>
        public void EncFunc(string path, byte[] data)
        {
            using (Aes aes = Aes.Create())
            {
                // AES accepts only 16-, 24- or 32-byte keys. A 32-character ASCII key gives
                // AES-256, and other lengths make this assignment throw.
                aes.Key = Encoding.UTF8.GetBytes(MainViewer.StaticClss.ENCKEY.Trim());
                // A fresh IV for each file, so the same image encrypts differently every time.
                aes.GenerateIV();
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    // The IV is written in the clear before the ciphertext.
                    fs.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cs = new CryptoStream(fs, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        // Disposing the CryptoStream writes the final padded block. Closing fs
                        // first would truncate the ciphertext.
                        cs.Write(data, 0, data.Length);
                    }
                }
            }
        }

        public byte[] imageToByteArray(Image image)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Re-encoding as JPEG is lossy, whatever the source image format.
                image.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }
    }
}
