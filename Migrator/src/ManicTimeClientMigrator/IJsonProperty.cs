/*
 * Declares an interface of three string-to-string methods, plus a mutable two-integer struct.
 */
namespace ManicTimeClientMigrator
{
  internal interface IJsonProperty
  {
    string Key(string key);

    string Name(string name);

    string Title(string title);
  }

  internal struct IntPair
  {
    public int First;
    public int Second;
  }
}
