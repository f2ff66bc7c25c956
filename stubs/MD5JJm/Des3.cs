// Stand-in for MD5JJm.Des3: TripleDES in ECB mode, PKCS7 padding, UTF-8 text, Base64 cipher text.
// The 24-byte key is this stand-in's own; the portal stand-in decodes with the same class.
using System;
using System.Security.Cryptography;
using System.Text;

namespace MD5JJm
{
    public static class Des3
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("PortalStandInKey24Bytes!");

        public static string EncodeECB(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text ?? "");
            using (ICryptoTransform t = Create().CreateEncryptor())
            {
                return Convert.ToBase64String(t.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string DecodeECB(string text)
        {
            byte[] data = Convert.FromBase64String(text);
            using (ICryptoTransform t = Create().CreateDecryptor())
            {
                return Encoding.UTF8.GetString(t.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static TripleDES Create()
        {
            TripleDES des = TripleDES.Create();
            des.Key = Key;
            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.PKCS7;
            return des;
        }
    }
}
