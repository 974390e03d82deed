/*
 * Immutable holder for one archive entry's folder path, file name, modification time, revision,
 * author and description, all set once by the constructor and exposed through read-only
 * properties.
 */
using System;

internal class DocumentRecord
{
    public string FilePath { get; }
    public string FileName { get; }
    public DateTime LastModified { get; }
    public int Revision { get; }
    public string Author { get; }
    public string Description { get; }

    public DocumentRecord(string filePath, string fileName, DateTime lastModified, int revision,
        string author, string description)
    {
        FilePath = filePath;
        FileName = fileName;
        LastModified = lastModified;
        Revision = revision;
        Author = author;
        Description = description;
    }
}
