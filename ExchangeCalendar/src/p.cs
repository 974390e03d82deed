using System;
using System.IO;

/// <summary>
/// The step that turns an embedded table's resource stream into a readable stream, shared by
/// StringResources and EmbeddedData. The hidden tables are not shipped with these sources, so
/// there is nothing to read.
/// </summary>
internal static class p
{
	public static MemoryStream bg(Stream stream)
	{
		throw new NotSupportedException("The hidden resource table is not shipped with these sources.");
	}
}
