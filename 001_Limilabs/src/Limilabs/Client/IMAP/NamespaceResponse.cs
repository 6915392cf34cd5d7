/*
 * Builds a Namespaces object from the last namespace data line of a response and returns an empty
 * one when no such line exists. The parsed items are read by position: the first holds the
 * personal namespaces, the second the other users' namespaces and the third the shared ones.
 */
namespace Limilabs.Client.IMAP
{
    class NamespaceResponse : UntaggedResponse
    {
        public NamespaceResponse(ImapResponse response) : base(response)
        {
        }

		public Namespaces GetNamespaces()
		{
			Namespaces namespaces = new Namespaces();

			ResponseLine root = this.GetLastData(ResponseKeyword.Create(Strings.Get(@"")));
			if (root == null) return namespaces;

			System.Collections.Generic.List<TokenPart> structures = new ItemParser(root).Parse();

			foreach (TokenPart personal in structures[0].GetParts())
			{
				namespaces.Personal.Add(this.CreateInfo(personal));
			}

			foreach (TokenPart others in structures[1].GetParts())
			{
				namespaces.Others.Add(this.CreateInfo(others));
			}

			foreach (TokenPart shared in structures[2].GetParts())
			{
				namespaces.Shared.Add(this.CreateInfo(shared));
			}

            return namespaces;
		}

		/// <summary>
		/// The prefix is decoded with StringParser unless UTF-8 is enabled. The delimiter is the
		/// first character of the second string, or null when that string is missing.
		/// </summary>
		NamespaceInfo CreateInfo(TokenPart ns)
		{
			string prefix = ns.GetString(0);
			if(!this.Utf8Enabled)
			{
				prefix = new StringParser().Parse(prefix);
			}

			string dt = ns.GetString(1);
			char? delimiter = dt == null ? (char?)null : dt[0];

			return new NamespaceInfo(prefix, delimiter);
		}

    }
}
