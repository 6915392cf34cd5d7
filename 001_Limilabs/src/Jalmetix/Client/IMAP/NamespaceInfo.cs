/*
 * A name and an optional separator character describing one server namespace, set once by the
 * internal constructor and read-only from outside.
 */
namespace Limilabs.Client.IMAP
{
	/// <summary>
	/// Holds the high-level information about server folders
	/// </summary>
	public class NamespaceInfo
	{
	    private string name;
	    /// <summary>
	    /// Null when the constructor was given no separator.
	    /// </summary>
	    private char? separatorCharacter;

		internal NamespaceInfo(string name, char? separatorChar)
		{
			Name = name;
			SeparatorCharacter = separatorChar;
		}

		public string Name
		{
		    get { return name; }
		    private set { name = value; }
		}

		public char? SeparatorCharacter
		{
		    get { return separatorCharacter; }
		    private set { separatorCharacter = value; }
		}
	}
}
