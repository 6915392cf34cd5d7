using System.Linq;
using Limilabs.Infrastructure;

namespace Limilabs.Mail.Apple
{
    /// <summary>
    /// Entry id.
    /// </summary>
    public enum EntryId
    {
        /// <summary>
        /// Fork is the actual contents of a file, and is the only fork that is accessible to users of MS-DOS, UNIX, or Windows.
        /// </summary>
        DataFork = 1,
        /// <summary>
        /// Fork contains Macintosh specific data, such as icons, pictures, and formatted text.
        /// </summary>
        ResourceFork = 2,
        /// <summary>
        /// Real name of original file.
        /// </summary>
        RealName = 3,
        /// <summary>
        /// Standard Macintosh comment.
        /// </summary>
        Comment = 4,
        /// <summary>
        /// Black and White icon of the file (KB), 32 * 32
        /// </summary>
        IconBW = 5,
        /// <summary>
        /// Color icon (any size)
        /// </summary>
        IconColor = 6,
        /// <summary>
        /// Creation, modification, and backup dates of file.
        /// </summary>
        FileDatesInfo = 8,
        /// <summary>
        /// Original Macintosh Finder Information.
        /// </summary>
        FinderInfo = 9,
        /// <summary>
        /// Macintosh file information, attributes.
        /// </summary>
        MacintoshFileInfo = 10,
        /// <summary>
        /// ProDOS file information, attributes.
        /// </summary>
        ProDOSFileInfo = 11,
        /// <summary>
        /// MS-DOS file information, attributes.
        /// </summary>
        MSDOSFileInfo = 12,
        /// <summary>
        /// Short name.
        /// </summary>
        AFPShortName = 13,
        ///<summary>
        /// AFP file info, attributes.
        /// </summary>
        AFPFileInfo = 14,
        ///<summary>
        /// AFP directory ID.
        /// </summary>
        AFPDirectoryID = 15,
    }

    /// <summary>
    /// Magic number.
    /// </summary>
    public enum MagicNumber
    {
        /// <summary>
        /// The AppleSingle format stores all attributes of a Macintosh file in a single file that is easy to transport across a network or from one file system to another. 
        /// </summary>
        AppleSingle = 0x00051600,
        /// <summary>
        /// The AppleDouble format stores all attributes of a Macintosh file in two files: the data fork and a second file, called the AppleDouble file. The AppleDouble file uses a special format to store the resource fork, Finder information, and other file attributes. The AppleDouble file is stored as a companion to the data fork file. 
        /// </summary>
        AppleDoubleHeader = 0x00051607
    }
}
