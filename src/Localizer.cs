/*
 * Returns strings by integer index, decoding them from an embedded resource the first time each is
 * asked for and caching the result. The first lookup opens the resource and reads a header that
 * chooses the key scheme. It also reads the calling assembly's public key token. Every later
 * lookup seeks to an offset derived from the index, decodes a record and stores it. Once 332
 * strings are cached, the reader and key state are released.
 */
#region

using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

#endregion

/// <summary>
///     The localizer class.
/// </summary>
internal static class Localizer
{
    #region Static fields

    /// <summary>
    ///     The cache of decrypted strings.
    /// </summary>
    private static readonly Dictionary<int, string> _strings = new Dictionary<int, string>(332);

    /// <summary>
    ///     The reader of the string resource.
    /// </summary>
    private static BinaryReader _reader;

    /// <summary>
    ///     The shared key.
    /// </summary>
    private static byte[] _data;

    /// <summary>
    ///     The key length.
    /// </summary>
    private static short _length;

    /// <summary>
    ///     The can verify.
    /// </summary>
    private static bool _canVerify;

    /// <summary>
    ///     The public key token of the calling assembly.
    /// </summary>
    private static byte[] _ByteArray;

    #endregion

    #region Static methods

    /// <summary>
    ///     The decrypts ressource string
    /// </summary>
    /// <param name="index">The index.</param>
    /// <returns>The ressource string.</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static string GetString(int index)
    {
        var l_Dictionary = _strings;
        string l_value;
        // Cache hits return straight away, so each index is decoded only once; the Synchronized
        // attribute keeps the cache and the shared reader consistent across threads.
        if (l_Dictionary.TryGetValue(index, out l_value))
        {
            return l_value;
        }

        if (_reader == null)
        {
            var l_Executing = Assembly.GetExecutingAssembly();
            var l_Calling = Assembly.GetCallingAssembly();
            _canVerify = false;

            {
                _reader = new BinaryReader(
                    l_Executing
                        .GetManifestResourceStream("\u2004\u2003\u2006\u2008\u2004\u2000\u2009\u200A\u2003\u2007\u2002\u200B\u200B\u200B"));
                // The header decides the key scheme: a decoded zero means keys are stored per
                // record with a fixed length (or a per-record length when that value is -1), and
                // any other value is the length of one shared key read now.
                var l_ver = (short) (_reader.ReadInt16() ^ 20023);
                if (l_ver == 0)
                    _length = (short) (_reader.ReadInt16() ^ -2138);
                else
                    _data = _reader.ReadBytes(l_ver);
            }

            // The token is taken from the assembly that called GetString; an empty token is
            // treated like no token.
            _ByteArray = l_Calling.GetName().GetPublicKeyToken();

            if (_ByteArray != null && _ByteArray.Length == 0)
            {
                _ByteArray = null;
            }
        }

        // The index is mapped to a byte offset in the resource by XOR with a fixed constant, so
        // callers must pass indexes that were encoded with the same constant.
        var l_Adr = index ^ 910209388;
        _reader.BaseStream.Position = l_Adr;

        byte[] l_Key = null;
        if (_data != null)
        {
            l_Key = _data;
        }
        else
        {
            {
                short l_len;
                if (_length == -1)
                {
                    l_len = (short) (_reader.ReadInt16() ^ 7202 ^ l_Adr);
                }
                else
                {
                    l_len = _length;
                }

                // A length of zero leaves the key null.
                if (l_len != 0)
                {
                    l_Key = _reader.ReadBytes(l_len);
                }
            }
        }

        var l_Data = _reader.ReadInt32() ^ l_Adr ^ 1243038339;
        // The top bit of the decoded length marks a record stored as one byte per character; for
        // example, 0x80000005 means five single-byte characters.
        var isChar = ((l_Data & int.MinValue) != 0);
        if (isChar)
        {
            l_Data &= int.MaxValue;
        }

        var l_Bytes = CipherUtil.Decrypt(l_Key, _reader.ReadBytes(l_Data));
        // While _canVerify is false, this runs only when a token is present. Each byte is XORed
        // with a token byte rotated left by three bits, cycling through eight token bytes; for
        // example, 0x81 becomes 0x0C.
        if ((_ByteArray != null) != _canVerify)
        {
            for (var l_I = 0; l_I < l_Data; ++l_I)
            {
                var b1 = _ByteArray[l_I & 7];
                b1 = (byte) ((b1 << 3) | (b1 >> 5));
                l_Bytes[l_I] = (byte) (l_Bytes[l_I] ^ b1);
            }
        }

        if (isChar && !_canVerify)
        {
            var l_Chars = new char[l_Data];
            for (var l_I = 0; l_I < l_Data; ++l_I)
            {
                l_Chars[l_I] = (char) l_Bytes[l_I];
            }

            l_value = new string(l_Chars);
        }
        else
        {
            // Records without the flag are read as UTF-16.
            l_value = Encoding.Unicode.GetString(l_Bytes, 0, l_Bytes.Length);
        }

        if (_canVerify)
        {
            l_value = ((index + l_Data) ^ 936568).ToString("X");
        }

        l_value = string.Intern(l_value);

        l_Dictionary.Add(index, l_value);
        // Reaching the dictionary's initial capacity frees the reader; a later cache miss would
        // reopen it, because _reader is null again.
        if (l_Dictionary.Count == 332)
        {
            {
                _reader.Close();
                _reader = null;
                _ByteArray = null;
                _data = null;
            }
        }

        return l_value;
    }

    #endregion
}
