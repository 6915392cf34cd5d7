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

			System.Collections.Generic.List<ParsedItem> structures = new ItemParser(root).Parse();

			foreach (ParsedItem personal in structures[0].Children)
			{
				namespaces.Personal.Add(this.CreateInfo(personal));
			}

			foreach (ParsedItem others in structures[1].Children)
			{
				namespaces.Others.Add(this.CreateInfo(others));
			}

			foreach (ParsedItem shared in structures[2].Children)
			{
				namespaces.Shared.Add(this.CreateInfo(shared));
			}

            return namespaces;
		}

		NamespaceInfo CreateInfo(ParsedItem ns)
		{
			string prefix = ns.Children[0].Value;
			if(!this.Utf8Enabled)
			{
				prefix = new ModifiedUtf7Decoder().Decode(prefix);
			}

			string dt = ns.Children[1].Value;
			char? delimiter = dt == null ? (char?)null : dt[0];

			return new NamespaceInfo(prefix, delimiter);
		}

    }
}
