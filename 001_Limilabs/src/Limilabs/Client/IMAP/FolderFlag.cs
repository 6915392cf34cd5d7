using System;
using Limilabs.Mail;

namespace Limilabs.Client.IMAP
{
    [Serializable]
    public class FolderFlag : BasicConstant
    {
        internal FolderFlag(string flag) : base(flag) { }

        /// <summary>
        /// Gmail folder.
        /// </summary>
        public static FolderFlag XInbox = new FolderFlag("X-GM-LABELS");
        /// <summary>
        /// Gmail folder.
        /// </summary>
        public static FolderFlag XAllMail = new FolderFlag("X-GM-LABELS");
        /// <summary>
        /// Gmail folder.
        /// </summary>
        public static FolderFlag XImportant = new FolderFlag("X-GM-LABELS");
        /// <summary>
        /// Gmail folder.
        /// </summary>
        public static FolderFlag XSpam = new FolderFlag(StringCipher.Decrypt("RASHdF+RUkPJTaM6S+opxw=="));
        /// <summary>
        /// Gmail folder.
        /// </summary>
        public static FolderFlag XStarred = new FolderFlag(StringCipher.Decrypt("OolQaUfyjCnVHYgazahaFg=="));
        /// <summary>
        /// Gmail folder.
        /// </summary>
        public static FolderFlag All = new FolderFlag(StringCipher.Decrypt("qDbevFp1pse1ZuGh/Fobaw=="));

        /// <remarks>
        /// Special folder. Server may create it automatically
        /// to save archived mail.
        /// </remarks>
        public static FolderFlag Archive = new FolderFlag("Archive");
        /// <remarks>
        /// Special folder. Server may create it automatically
        /// to store drafted mail.
        /// </remarks>
        public static FolderFlag Drafts = new FolderFlag("Drafts");
        /// <remarks>
        /// Special folder. Server may create it automatically.
        /// </remarks>
        public static FolderFlag Flagged = new FolderFlag("Flagged");
        /// <remarks>
        /// Special folder. Server may create it automatically
        /// to store spam mail.
        /// </remarks>
        public static FolderFlag Junk = new FolderFlag(StringCipher.Decrypt("EIWPowEnNIm2Jy3F5PFB+g=="));
        /// <remarks>
        /// Special folder. Server may create it automatically
        /// to store sent mail.
        /// </remarks>
        public static FolderFlag Sent = new FolderFlag(StringCipher.Decrypt("J3Vtyy9EFK/ovHNWeXtvvw=="));
        /// <remarks>
        /// Special folder. Server may create it automatically
        /// to store deleted mail.
        /// </remarks>
        public static FolderFlag Trash = new FolderFlag("Trash");

        // Retrieved from server

        /// <summary>
        /// It has child mailboxes.
        /// </summary>
        public static FolderFlag HasChildren = new FolderFlag("HasChildren");
        /// <summary>
        /// It has no child mailboxes.
        /// </summary>
        public static FolderFlag HasNoChildren = new FolderFlag("HasNoChildren");
        /// <summary>
        /// It is not possible for any child levels of hierarchy to exist under this name.
        /// </summary>
        public static FolderFlag NoInferiors = new FolderFlag("NoInferiors");
        /// <summary>
        /// It is not possible to use this name as a selectable mailbox.
        /// </summary>
        public static FolderFlag NoSelect = new FolderFlag("NoSelect");
        /// <summary>
        /// Does not exist.
        /// </summary>
        public static FolderFlag NonExistent = new FolderFlag("Nonexistent");
        /// <summary>
        /// Remote Access.
        /// </summary>
        public static FolderFlag Remote = new FolderFlag("Remote");
        /// <summary>
        /// Mailbox is subscribed to.
        /// </summary>
        public static FolderFlag Subscribed = new FolderFlag("Subscribed");

        /// <summary>
        /// Marked.
        /// </summary>
        public static FolderFlag Marked = new FolderFlag("Marked");
        /// <summary>
        /// Unmarked.
        /// </summary>
        public static FolderFlag Unmarked = new FolderFlag("Unmarked");
    }
}
