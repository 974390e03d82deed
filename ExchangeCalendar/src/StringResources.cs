/*
 * Looks up strings by integer id from a table loaded once from an embedded assembly resource. The
 * table is built on first use: DecodeXorString supplies the resource name, and the resource stream
 * is passed through p.bg. Each length-prefixed string is then read in order and keyed by a value
 * computed from its offset. Looking up an id that is not in the table throws KeyNotFoundException.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;

internal sealed class StringResources
{
	private delegate string StringResolver(int id);

	private sealed class StringTable
	{
		private static readonly StringResolver resolver = DecodeXorString;

		public static readonly StringTable Instance = new StringTable();

		private Dictionary<int, string> strings;

		static StringTable()
		{
		}

		private StringTable()
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			string resourceName = resolver(0);
			Stream stream = executingAssembly.GetManifestResourceStream(resourceName);
			Stream stream2 = p.bg(stream);
			BinaryReader binaryReader = new BinaryReader(stream2);
			strings = new Dictionary<int, string>();
			long length = stream2.Length;
			while (stream2.Position < length)
			{
				// The key is the position just read plus two, XORed with a constant, so ids depend
				// only on the resource layout; a repeated key would make Add throw.
				strings.Add(((int)stream2.Position + 2) ^ 27379, binaryReader.ReadString());
			}
		}

		public string GetString(int id)
		{
			return strings[id];
		}
	}

	public static string GetString(int id)
	{
		return StringTable.Instance.GetString(id);
	}

	public static string DecodeXorString(int key)
	{
		char[] array = "\u0013:98".ToCharArray();
		char[] array2 = array;
		int i = array2.Length;
		while (--i >= 0)
		{
			// Every character is XORed with the same value derived from key, so applying the
			// operation twice with one key restores the input.
			array2[i] ^= (char)(((479110770 - 479110588) << 1 >> 2) ^ key);
		}
		return new string(array2);
	}
}
