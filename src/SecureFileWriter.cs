/*
 * A StreamWriter over an IsolatedFileStream opened with FileMode.Create, so each writer replaces
 * the named file's contents.
 */
using System.IO;

internal sealed class SecureFileWriter : StreamWriter
{
    internal SecureFileWriter(AccessMode mode, string fileName) : base(new IsolatedFileStream(mode, fileName, FileMode.Create))
    {
    }
}
