using System.Text;
using System.IO.IsolatedStorage;
using System.IO;

/// <summary>
/// Ein IsolatedStorageFileStream für das Programm AlterVerwalter.
/// </summary>
internal sealed class IsolatedFileStream : IsolatedStorageFileStream
{
    /// <summary>
    /// Initialisiert einen neuer Standard-Festspeicher mit einem bestimmten Pfad, Modus und Store.
    /// </summary>
    /// <param name="Store">
    /// Der Standard-Store.
    /// </param>
    /// <param name="path">
    /// Der Pfad der gewünschten Datei.
    /// </param>
    /// <param name="mode">
    /// Der Modus der gewünschten Datei.
    /// </param>
    internal IsolatedFileStream(AccessMode Store, string path, FileMode mode)
        : base(path, mode, Store == AccessMode.CurrentUser ? IsolatedStorageFile.GetUserStoreForDomain() : IsolatedStorageFile.GetMachineStoreForDomain())
    {
    }


    /// <summary>
    /// Löscht alle vorhandenen Dateien.
    /// </summary>
    public static void ClearStorage()
    {
        // Clears the user store first, then the machine store. An exception in the first loop
        // leaves the machine store untouched.
        using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForDomain())
        {
            // Only file names matching the localized pattern are deleted, and directories stay in
            // place.
            foreach (string fileName in store.GetFileNames(Localizer.GetString(910207853)))
                store.DeleteFile(fileName);
        }

        using (IsolatedStorageFile store = IsolatedStorageFile.GetMachineStoreForDomain())
        {
            foreach (string fileName in store.GetFileNames(Localizer.GetString(910207853)))
                store.DeleteFile(fileName);
        }
    }
}
