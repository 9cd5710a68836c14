// Stand-in for the missing decryption of the hidden string table. The placeholder table that the
// build writes (StringTable.targets) carries no key, so the bytes are handed back as they are.
internal static class CipherUtil
{
    internal static byte[] Decrypt(byte[] key, byte[] data)
    {
        return data;
    }
}
