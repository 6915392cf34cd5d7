using System;
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Picks the usual folders out of one folder list by their special-use flags. Each property
    /// stays null when no folder carries a matching flag or, for Inbox, a matching name.
    /// </summary>
    public class CommonFolders
    {
        private readonly List<FolderInfo> allFolders;

        /// <summary>
        /// Create common folder object
        /// </summary>
        /// <param name="folders">List of all folders</param>
        public CommonFolders(List<FolderInfo> folders)
        {
            this.allFolders = folders;

            // Tries the flag first, then the exact name "INBOX", then a case-insensitive name, so
            // a server that sends no inbox flag still yields an inbox. The last lookup calls
            // ToLower on every folder name it reaches.
            Inbox = FindFolderByFlag(FolderFlag.XInbox) ?? folders.Find(folder => folder.Name == "INBOX") ?? folders.Find(folder => folder.Name.ToLower() == "inbox");
            // Where two flags are tried, the standard flag comes before the X-prefixed one. When
            // several folders match, the first in list order wins.
            AllMail = FindFolderByFlag(FolderFlag.All) ?? FindFolderByFlag(FolderFlag.XAllMail);
            Drafts = FindFolderByFlag(FolderFlag.Drafts);
            Important = FindFolderByFlag(FolderFlag.Flagged) ?? FindFolderByFlag(FolderFlag.XImportant);
            Sent = FindFolderByFlag(FolderFlag.Sent);
            Spam = FindFolderByFlag(FolderFlag.Junk) ?? FindFolderByFlag(FolderFlag.XSpam);
            Starred = FindFolderByFlag(FolderFlag.XStarred);
            Trash = FindFolderByFlag(FolderFlag.Trash);
            Archive = FindFolderByFlag(FolderFlag.Archive);
        }

        /// <summary>
        /// Inbox folder
        /// </summary>
        public FolderInfo Inbox { get;private set; }

        /// <summary>
        /// Gmail: All mail
        /// </summary>
        public FolderInfo AllMail { get; private set; }

        /// <summary>
        /// Drafts
        /// </summary>
        public FolderInfo Drafts { get; private set; }

        /// <summary>
        /// Gmail: Important
        /// </summary>
        public FolderInfo Important { get; private set; }

        /// <summary>
        /// Sent folder
        /// </summary>
        public FolderInfo Sent { get; private set; }

        /// <summary>
        /// Gmail: Spam
        /// </summary>
        public FolderInfo Spam { get; private set; }

        /// <summary>
        /// Gmail: Starred
        /// </summary>
        public FolderInfo Starred { get; private set; }

        /// <summary>
        /// Trash
        /// </summary>
        public FolderInfo Trash { get; private set; }

        public FolderInfo Archive { get; private set; }

        /// <summary>
        /// List of all folders
        /// </summary>
        public List<FolderInfo> GetAll()
        {
            // Returns the list given to the constructor, so changes made through it show here.
            return allFolders;
        }

        /// <summary>
        /// Find the first folder handeling the flag
        /// </summary>
        public FolderInfo FindFolderByFlag(string flag)
        {
            // Builds a new FolderFlag from the text, so a match depends on FolderFlag equality
            // comparing the flag text.
            return FindFolderByFlag(new FolderFlag(flag));
        }
        
        internal FolderInfo FindFolderByFlag(FolderFlag flag)
        {
            return allFolders.Find(item => item.Flags.Contains(flag));
        }
    }
}
