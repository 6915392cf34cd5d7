/*
 * Describes one IMAP folder as a LIST reply gives it: its name, hierarchy separator and
 * attributes. FromResponse parses one reply line, and AddChild links folders into a tree through
 * Parent and SubFolders. CanSelect and HasChildren read the attributes, and ToListName gives the
 * name followed by the separator.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Limilabs.Client.IMAP
{
    public class FolderInfo
    {
        #region Fields

        private string name;
        private char? separatorCharacter;
        private List<FolderFlag> flags;

        #endregion

        #region Properties

        public string Name { get { return name; } private set { name = value; } }
        public char? SeparatorCharacter { get { return separatorCharacter; } private set { separatorCharacter = value; } }
        public List<FolderFlag> Flags { get { return flags; } private set { flags = value; } }

        #endregion

        internal FolderInfo(string name, char? separatorCharacter, List<FolderFlag> flags)
        {
            this.Name = name;
            this.SeparatorCharacter = separatorCharacter;
            this.Flags = flags;
        }

        /// <summary>
        /// A folder made this way has no attributes, so CanSelect is true and HasChildren is null.
        /// </summary>
        internal FolderInfo(string name, char? separatorCharacter) : this(name, separatorCharacter, new List<FolderFlag>()) { }

        /// <summary>
        /// The inbox; every server has it under this name.
        /// </summary>
        public static FolderInfo Inbox
        {
            // Each read builds a new instance with no separator and no attributes.
            get { return new FolderInfo("INBOX", null); }
        }

        /// <summary>
        /// The full name, separators included (the name as listed).
        /// </summary>
        public string FullName { get { return Name; } }

        /// <summary>
        /// The separator; '\0' when the server has no hierarchy.
        /// </summary>
        public char Separator { get { return SeparatorCharacter ?? '\0'; } }

        /// <summary>
        /// The folder this one was listed under; null for a top folder.
        /// </summary>
        public FolderInfo Parent { get; private set; }

        /// <summary>
        /// The folders listed under this one.
        /// </summary>
        public List<FolderInfo> SubFolders { get; } = new List<FolderInfo>();

        public bool HasSubfolders { get { return SubFolders.Count > 0; } }

        /// <summary>
        /// True only when the attributes rule out children; an unknown answer (null) gives false.
        /// </summary>
        public bool HasNoChildren { get { return HasChildren == false; } }

        /// <summary>
        /// Sets the child's Parent as well as adding it, so both directions of the tree stay in
        /// step.
        /// </summary>
        internal void AddChild(FolderInfo child)
        {
            child.Parent = this;
            SubFolders.Add(child);
        }

        /// <summary>
        /// The folders status
        /// </summary>
        public bool CanSelect
        {
            get
            {
                return !Flags.Contains(FolderFlag.NoSelect);
            }
        }

        /// <summary>
        /// Wether the folder has sub folders
        /// </summary>
        public bool? HasChildren
        {
            get
            {
                // Attributes that deny children are checked before \HasChildren, so a folder
                // listed with both \HasNoChildren and \HasChildren reads as false. With none of
                // the three attributes, the answer is null.
                if (Flags.Contains(FolderFlag.HasNoChildren))
                {
                    return false;
                }

                if (Flags.Contains(FolderFlag.NoInferiors))
                {
                    return false;
                }

                if (Flags.Contains(FolderFlag.HasChildren))
                {
                    return true;
                }

                return null;
            }
        }

        internal static FolderInfo FromResponse(string response)
        {
            List<TokenPart> parts = TokenPart.ParseList(response);

            List<FolderFlag> flags = parts[0].GetParts().ConvertAll<FolderFlag>(delegate(TokenPart token) { return new FolderFlag(token.GetString()); });
            // The separator is NIL on a server with no hierarchy; otherwise it is the first
            // character of the returned string, for example '/'.
            char? separatorChar = parts[1].HasNil() ? (char?)null : parts[1].GetString()[0];
            // The name goes through StringParser before it is stored.
            string folderName = new StringParser().Parse(parts[2].GetString());
            return new FolderInfo(folderName, separatorChar, flags);
        }

        internal string ToListName()
        {
            // For example, "Work" with separator '/' gives "Work/", while a folder with no
            // separator returns its name unchanged.
            if (SeparatorCharacter == null)
            {
                return Name;
            }

            return Name + SeparatorCharacter;
        }
    }
}
