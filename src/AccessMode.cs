/// <summary>
/// Where the program's private files are kept: the user's isolated storage.
/// </summary>
internal enum AccessMode
{
    CurrentUser
}
