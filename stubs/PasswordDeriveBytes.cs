// Stand-in for the framework's PasswordDeriveBytes, whose CryptDeriveKey needs CAPI and throws
// NotSupportedException under Mono. Only the members that StringCipher calls: the key is derived
// from the password and salt by hashing them, whatever algorithm names are asked for.
namespace System.Security.Cryptography
{
    internal sealed class PasswordDeriveBytes
    {
        private readonly byte[] _secret;

        public PasswordDeriveBytes(string password, byte[] salt)
        {
            var passwordBytes = Text.Encoding.UTF8.GetBytes(password);
            _secret = new byte[passwordBytes.Length + salt.Length];
            passwordBytes.CopyTo(_secret, 0);
            salt.CopyTo(_secret, passwordBytes.Length);
        }

        public byte[] CryptDeriveKey(string algname, string alghashname, int keySize, byte[] rgbIV)
        {
            var key = new byte[keySize / 8];
            var block = _secret;
            using (var sha = SHA256.Create())
            {
                for (var done = 0; done < key.Length; done += block.Length)
                {
                    block = sha.ComputeHash(block);
                    Array.Copy(block, 0, key, done, Math.Min(block.Length, key.Length - done));
                }
            }
            return key;
        }
    }
}
