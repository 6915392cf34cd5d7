/*
 * Names the folder attributes an IMAP LIST reply can carry: Gmail-style X attributes, the
 * special-use attributes that mark role folders such as Sent or Trash, and the hierarchy and
 * selection attributes. FolderInfo checks a folder's attributes against these instances.
 */
using Limilabs.Mail;

namespace Limilabs.Client.IMAP
{
    public class FolderFlag : BasicConstant
    {

        public static FolderFlag XInbox = new FolderFlag("\\XInbox");
        public static FolderFlag XAllMail = new FolderFlag("\\XAllMail");
        public static FolderFlag XImportant = new FolderFlag("\\XImportant");
        public static FolderFlag XSpam = new FolderFlag("\\XSpam");
        public static FolderFlag XStarred = new FolderFlag("\\XStarred");

        public static FolderFlag All = new FolderFlag("\\All");
        public static FolderFlag Archive = new FolderFlag("\\Archive");
        public static FolderFlag Drafts = new FolderFlag("\\Drafts");
        public static FolderFlag Flagged = new FolderFlag("\\Flagged");
        public static FolderFlag Junk = new FolderFlag("\\Junk");
        public static FolderFlag Sent = new FolderFlag("\\Sent");
        public static FolderFlag Trash = new FolderFlag("\\Trash");

        public static FolderFlag HasChildren = new FolderFlag("\\HasChildren");
        public static FolderFlag HasNoChildren = new FolderFlag("\\HasNoChildren");
        public static FolderFlag NoInferiors = new FolderFlag("\\NoInferiors");
        public static FolderFlag NoSelect = new FolderFlag("\\NoSelect");
        public static FolderFlag Marked = new FolderFlag("\\Marked");
        public static FolderFlag Unmarked = new FolderFlag("\\Unmarked");


        /// <summary>
        /// Internal, so new flags can only be created within this assembly, as
        /// FolderInfo.FromResponse does for each attribute a server lists.
        /// </summary>
        internal FolderFlag(string flag) : base(flag) { }
    }
}
