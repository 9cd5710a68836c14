/*
 * Encrypts strings symmetrically with TripleDES. Both methods derive the key from the given
 * password string with PasswordDeriveBytes and use a fixed IV and salt, so the same text and
 * password always give the same Base64 output, and Decrypt with the same password reverses
 * Encrypt. Encrypt maps UTF-8 text to Base64, and Decrypt maps Base64 back to UTF-8 text.
 */
using System;

internal static class StringCipher
{
    internal static String Encrypt(String src, String key)
    {
        using (System.Security.Cryptography.TripleDESCryptoServiceProvider tp = new())
        {
            tp.IV = new byte[8];
            System.Security.Cryptography.PasswordDeriveBytes _Key = new(key, new byte[0]);
            // Derives a 128-bit key; the two algorithm names come from Localizer, and Decrypt must
            // use the same pair.
            tp.Key = _Key.CryptDeriveKey(Localizer.GetString(910208475), Localizer.GetString(910208429), 128, new byte[8]);
            using (System.IO.MemoryStream ms = new(src.Length * 2))
            {
                using (System.Security.Cryptography.CryptoStream cs = new(ms, tp.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
                {
                    var bk = System.Text.Encoding.UTF8.GetBytes(src);
                    cs.Write(bk, 0, bk.Length);
                    // FlushFinalBlock writes the padded last block into ms; reading ms before this
                    // call would miss the final bytes.
                    cs.FlushFinalBlock();
                    var ret = new byte[ms.Length];
                    // Rewinds the stream so Read copies the whole ciphertext from the start.
                    ms.Position = 0;
                    ms.Read(ret, 0, (int)ms.Length);
                    cs.Close();
                    return System.Convert.ToBase64String(ret);
                }
            }
        }
    }

    internal static System.String Decrypt(System.String src, System.String key)
    {
        using (System.Security.Cryptography.TripleDESCryptoServiceProvider tp = new())
        {
            tp.IV = new byte[8];
            System.Security.Cryptography.PasswordDeriveBytes _Key = new(key, new byte[0]);
            tp.Key = _Key.CryptDeriveKey(Localizer.GetString(910208475), Localizer.GetString(910208429), 128, new byte[8]);
            // Throws on text that is not valid Base64, and the decryptor may throw on a wrong
            // password; Load treats either outcome as an Invalid license.
            var bk = System.Convert.FromBase64String(src);
            using (System.IO.MemoryStream ms = new(src.Length))
            {
                using (System.Security.Cryptography.CryptoStream cs = new(ms, tp.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
                {
                    cs.Write(bk, 0, bk.Length);
                    cs.FlushFinalBlock();
                    var ret = new byte[ms.Length];
                    ms.Position = 0;
                    ms.Read(ret, 0, (int)ms.Length);
                    cs.Close();
                    return System.Text.Encoding.UTF8.GetString(ret);
                }
            }
        }
    }
}
