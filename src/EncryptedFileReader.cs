#region

using System.IO;

#endregion

/// <summary>
///     The encrypted file reader class.
/// </summary>
internal sealed class EncryptedFileReader : StreamReader
{
    #region Methods

    /// <summary>
    ///     Der verschlüsselte Datenstrom.
    /// </summary>
    /// <param name="mode">Welcher Zugriffsmodus.</param>
    /// <param name="name">Welche Datei.</param>
    internal EncryptedFileReader(AccessMode mode, string name) : base(new IsolatedFileStream(mode, name
        , FileMode.Open))
    {
    }

    #endregion
}
