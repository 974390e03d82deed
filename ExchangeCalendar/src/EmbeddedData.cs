using System;
using System.IO;
using System.Reflection;

internal class EmbeddedData {
    public static int GetInt(int index) { return TableStore.Instance.Int32Values[index]; }
    public static long GetLong(int index) { return TableStore.Instance.Int64Values[index]; }
    public static float GetSingle(int index) { return TableStore.Instance.SingleValues[index]; }
    public static double GetDouble(int index) { return TableStore.Instance.DoubleValues[index]; }

    public static Array DeserializeArray(Byte[] data) {
        using (System.IO.MemoryStream stream = p.bg(new MemoryStream(data))) {
            return TableStore.ReadArray(stream);
        }
    }

    public static String DecodeString() {
        // Each character is XORed with 127 to produce the resource name.
        char[] chars = "\u0010.;0*".ToCharArray();
        for (int i = chars.Length - 1; i >= 0; i--) {
            chars[i] = (char)(chars[i] ^ 127);
        }
        return new String(chars);
    }

    private delegate String KeyProvider();

    private sealed class TableStore {
        private static readonly KeyProvider resourceName;
        public static readonly TableStore Instance;

        internal int[] Int32Values;
        internal Int64[] Int64Values;
        internal Single[] SingleValues;
        internal Double[] DoubleValues;

        /// <summary>
        /// resourceName must be assigned before Instance, because the TableStore constructor reads
        /// it to name the resource to open.
        /// </summary>
        static TableStore() {
            resourceName = new KeyProvider(DecodeString);
            Instance = new TableStore();
        }

        private TableStore() {
            Stream stream = p.bg(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName.Invoke()));
            ReadTables(stream);
        }

        private void ReadTables(Stream stream) {
            var reader = new BinaryReader(stream);

            // Each count is stored XORed with its own key. A stored value equal to the key gives
            // 0, and a zero or negative count leaves that table null, so the matching Get method
            // then throws.
            int count = reader.ReadInt32() ^ 2125045958;
            if (count > 0) {
                Int32Values = new Int32[count];
                // Fills from the last index down, so the first value in the stream lands at index
                // count - 1.
                while (--count >= 0) {
                    Int32Values[count] = reader.ReadInt32() ^ 779003180;
                }
            }

            // Sections are read in a fixed order: Int32, Int64, Single, then Double. Only the
            // integer values are masked.
            count = reader.ReadInt32() ^ 1001791852;
            if (count > 0) {
                Int64Values = new Int64[count];
                while (--count >= 0) {
                    Int64Values[count] = reader.ReadInt64() ^ 217037348L;
                }
            }

            count = reader.ReadInt32() ^ 705076290;
            if (count > 0) {
                SingleValues = new Single[count];
                while (--count >= 0) {
                    SingleValues[count] = reader.ReadSingle();
                }
            }

            count = reader.ReadInt32() ^ 804108024;
            if (count > 0) {
                DoubleValues = new Double[count];
                while (--count >= 0) {
                    DoubleValues[count] = reader.ReadDouble();
                }
            }
        }

        internal static Array ReadArray(Stream stream) {
            var reader = new BinaryReader(stream);

            // The header is read in order: type name, masked length, then element code.
            String typeName = reader.ReadString();
            int length = reader.ReadInt32() ^ 1984054401;
            byte code = reader.ReadByte();
            // The type name is resolved with throwOnError set, even for codes 1 and 2, so an
            // unknown name throws before any data is read.
            Type elementType = Type.GetType(typeName, true);

            if (code == 1) {
                Byte[] bytes = new Byte[length];
                reader.Read(bytes, 0, length);
                return bytes;
            }
            if (code == 2) {
                return reader.ReadChars(length);
            }

            Array array = Array.CreateInstance(elementType, length);
            FillArray(code, array, length, reader);
            return array;
        }

        /// <summary>
        /// Codes 3 to 13 pick the BinaryReader call. Any other code throws
        /// InvalidOperationException. SetValue throws if the boxed value does not fit elementType.
        /// </summary>
        private static void FillArray(byte code, Array array, int length, BinaryReader reader) {
            for (int index = 0; index < length; index++) {
                Object value;
                switch (code) {
                    case 3:
                        value = reader.ReadBoolean();
                        break;
                    case 4:
                        value = reader.ReadDouble();
                        break;
                    case 5:
                        value = reader.ReadInt16();
                        break;
                    case 6:
                        value = reader.ReadInt32();
                        break;
                    case 7:
                        value = reader.ReadInt64();
                        break;
                    case 8:
                        value = reader.ReadSByte();
                        break;
                    case 9:
                        value = reader.ReadSingle();
                        break;
                    case 10:
                        value = reader.ReadUInt16();
                        break;
                    case 11:
                        value = reader.ReadUInt32();
                        break;
                    case 12:
                        value = reader.ReadUInt64();
                        break;
                    case 13:
                        value = reader.ReadDecimal();
                        break;
                    default:
                        throw new System.InvalidOperationException();
                }
                array.SetValue(value, index);
            }
        }
    }
}
