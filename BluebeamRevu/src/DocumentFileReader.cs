/*
 * Parses a binary archive into DocumentRecord objects: a fixed header is skipped, a record count
 * is read, and that many records follow, each read field by field in stream order.
 */
using System;
using System.IO;
using System.Linq;

internal static class DocumentFileReader
{
    public static DocumentRecord[] ReadDocuments(BinaryReader reader)
    {
        reader.ReadUInt32();
        reader.ReadInt64();
        var count = reader.ReadUInt32();

        // A count of zero yields an empty array; before each record an Int64 and a byte are read
        // and discarded.
        return Enumerable.Range(1, (int)count).Select(
            _ =>
            {
                reader.ReadInt64();
                reader.ReadByte();
                return ReadRecord(reader);
            }).ToArray();
    }

    private static DocumentRecord ReadRecord(BinaryReader reader)
    {
        var filePath = reader.ReadString();
        var fileName = reader.ReadString();
        // The stored Int64 is treated as DateTime ticks.
        var lastModified = new DateTime(reader.ReadInt64());
        var revision = reader.ReadInt32();
        var author = reader.ReadString();
        var description = reader.ReadString().Trim();
        return new DocumentRecord(filePath, fileName, lastModified, revision, author, description);
    }
}
