using System;
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// The folders of a LIST reply ("* LIST (\HasNoChildren) "/" INBOX"), in the server's order;
    /// a folder whose name starts with another's name and separator is that folder's child.
    /// </summary>
    internal class FolderListResponse
    {
        private readonly ImapResponse _response;
        private readonly string _keyword;

        public FolderListResponse(ImapResponse response) : this(response, "LIST")
        {
        }

        internal FolderListResponse(ImapResponse response, string keyword)
        {
            _response = response;
            _keyword = "* " + keyword + " ";
        }

        public List<FolderInfo> GetFolders()
        {
            var folders = new List<FolderInfo>();
            foreach (string line in _response.Lines)
            {
                if (line.StartsWith(_keyword, StringComparison.OrdinalIgnoreCase))
                    folders.Add(FolderInfo.FromResponse(line.Substring(_keyword.Length)));
            }

            foreach (FolderInfo folder in folders)
            {
                FolderInfo parent = folders.Find(x => x != folder && folder.SeparatorCharacter != null
                    && folder.Name.StartsWith(x.Name + folder.SeparatorCharacter, StringComparison.Ordinal)
                    && folder.Name.IndexOf(folder.SeparatorCharacter.Value, x.Name.Length + 1) < 0);
                if (parent != null)
                    parent.AddChild(folder);
            }
            return folders;
        }
    }
}
