/*
 * Keeps a per-user activation state. The static constructor derives a storage file name from the
 * assembly GUID encrypted with the hardware id, then Load reads two encrypted lines from that
 * file: a registration code and a key. Evaluate decides whether the decrypted key is valid.
 * SaveEntry writes a new pair and then reloads, so the state and registration code always come
 * from the file's current contents. Reads and writes of the state go through _lock; the
 * registration code and the cached hardware id do not.
 */
using System;
using System.IO;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;

internal static class Licensing
{
    private static object _lock;
    private static LicenseStatus _state;
    private static String _fileName;
    private static char[] _checkChars;
    private static String _hardwareId;
    private static String _registrationCode;

    static Licensing()
    {
        _lock = new object();
        _state = LicenseStatus.Invalid;
        // The encrypted GUID is Base64 text, which can contain characters that file names reject;
        // splitting on those characters and concatenating the pieces drops them and leaves a
        // usable name.
        _fileName = String.Concat(StringCipher.Encrypt(((GuidAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(GuidAttribute), false)[0]).Value, GetHardwareId()).Split(Path.GetInvalidFileNameChars()));
        _checkChars = new[] { 'C', 'H', 'E', 'C', 'K', 'K', 'E', 'Y' };
        _hardwareId = null;
        Load();
    }

    internal static LicenseStatus GetState()
    {
        lock (_lock)
            return _state;
    }

    private static void SetState(LicenseStatus x)
    {
        lock (_lock)
            _state = x;
    }

    private static void Load()
    {
        try
        {
            using (EncryptedFileReader reader = new EncryptedFileReader(AccessMode.CurrentUser, _fileName))
            {
                // The second line's key includes the registration code, so the code must be
                // decrypted and stored before the key line is decrypted.
                SetRegistrationCode(StringCipher.Decrypt(reader.ReadLine(), GetHardwareId()));
                SetState(Evaluate(StringCipher.Decrypt(reader.ReadLine(), GetHardwareId() + GetRegistrationCode())));
            }
        }
        catch
        {
            // A missing file, a missing line, bad Base64 or a failed decryption all end here and
            // leave the state Invalid.
            SetState(LicenseStatus.Invalid);
        }
        // An invalid load never keeps a registration code, so GetRegistrationCode returns null
        // whenever IsActivated is false.
        if (GetState() == LicenseStatus.Invalid)
            SetRegistrationCode(null);
    }

    internal static void SaveEntry(String registrationCode, String key)
    {
        try
        {
            // Write failures are swallowed; the Load that follows reports whatever the file
            // actually holds.
            using (SecureFileWriter writer = new SecureFileWriter(AccessMode.CurrentUser, _fileName))
            {
                writer.WriteLine(StringCipher.Encrypt(registrationCode, GetHardwareId()));
                writer.WriteLine(StringCipher.Encrypt(key, GetHardwareId() + registrationCode));
            }
        }
        catch
        {
        }
        Load();
    }

    /// <summary>
    /// Compares the first eight characters of src with _checkChars, each shifted by 17: at even
    /// positions the check char must equal the source char plus 17, and at odd positions the source
    /// char minus 17. The result is Valid only when all eight match. A shorter src leaves the loop
    /// and gives Invalid, and characters past the eighth are ignored.
    /// </summary>
    private static LicenseStatus Evaluate(String src)
    {
        int idx = 0;
        while (idx < src.Length && idx < _checkChars.Length)
        {
            if (_checkChars[idx] != src[idx] + (idx % 2 == 0 ? 17 : -17))
                return LicenseStatus.Invalid;
            if (idx == _checkChars.Length - 1)
                return LicenseStatus.Valid;
            idx += 1;
        }
        return LicenseStatus.Invalid;
    }

    internal static String GetRegistrationCode()
    {
        return _registrationCode;
    }

    private static void SetRegistrationCode(String ins)
    {
        _registrationCode = ins;
    }

    /// <summary>
    /// Any state other than Invalid counts as activated.
    /// </summary>
    internal static bool IsActivated()
    {
        return !(GetState() == LicenseStatus.Invalid);
    }

    /// <summary>
    /// Queries a management class and keeps the named property of the last instance enumerated. Any
    /// failure leaves an empty string, which is cached just like a real result.
    /// </summary>
    internal static String GetHardwareId()
    {
        if (_hardwareId == null)
        {
            String ret = String.Empty;
            try
            {
                ManagementClass mc = new ManagementClass(Localizer.GetString(910206922));
                foreach (ManagementObject cel in mc.GetInstances())
                    ret = (String)cel[Localizer.GetString(910206884)];
            }
            catch
            {
            }
            _hardwareId = ret;
        }
        return _hardwareId;
    }
}
