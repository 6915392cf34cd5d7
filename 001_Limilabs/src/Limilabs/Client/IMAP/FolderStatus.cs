/*
 * Holds the state of a mailbox as gathered from server responses, where null means the value was
 * not reported. IsEmpty checks that nothing was reported, and Merge folds a later status into this
 * one.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Client.IMAP;

[Serializable]
public class FolderStatus
{
    /// <summary>
    /// The folder this status belongs to (set when it is selected).
    /// </summary>
    public FolderInfo? Folder { get; private set; }

    public bool? IsReadOnly { get; set; }

    public long? Exists { get; set; }

    public long? Recent { get; set; }

    /// <summary>
    /// The constructor creates this list and ResponseCodes, so neither is ever null, and Merge only
    /// appends to them.
    /// </summary>
    public List<long> Expunged { get; private set; }

    public List<string> ResponseCodes { get; private set; }

    public long? Unseen { get; set; }

    public long? UidNext { get; set; }

    public bool NoModSeq { get; set; }

    public long? UidValidity { get; set; }

    public long? HighestModSeq { get; set; }

    public List<Flag>? Flags { get; set; }

    public List<Flag>? PermanentFlags { get; set; }

    public bool Closed { get; set; }

    public bool HasWarning { get; set; }

    internal FolderStatus()
    {
        Expunged = new List<long>();
        ResponseCodes = new List<string>();
    }

    internal FolderStatus(FolderInfo folder) : this()
    {
        Folder = folder;
    }

    /// <summary>
    /// HasWarning is not part of this check, so a status that carries only a warning still counts
    /// as empty.
    /// </summary>
    public bool IsEmpty()
    {
        return Exists == null
            && Expunged.Count == 0
            && IsReadOnly == null
            && Recent == null
            && Unseen == null
            && UidValidity == null
            && UidNext == null
            && !NoModSeq
            && HighestModSeq == null
            && Flags == null
            && PermanentFlags == null
            && ResponseCodes.Count == 0
            && !Closed;
    }

    public void Merge(FolderStatus other)
    {
        // When other has no Exists, the current count is reduced by other's expunges: 10 with 2
        // expunged gives 8. If Exists is null, it stays null.
        Exists = other.Exists ?? Exists - other.Expunged.Count;
        Expunged.AddRange(other.Expunged);
        IsReadOnly = other.IsReadOnly ?? IsReadOnly;
        Recent = other.Recent ?? Recent;
        Unseen = other.Unseen ?? Unseen;
        UidNext = other.UidNext ?? UidNext;
        // NoModSeq and HasWarning only ever turn on here, so a later status cannot clear them.
        if (other.NoModSeq)
        {
            NoModSeq = true;
        }
        UidValidity = other.UidValidity ?? UidValidity;
        HighestModSeq = other.HighestModSeq ?? HighestModSeq;
        Flags = other.Flags ?? Flags;
        PermanentFlags = other.PermanentFlags ?? PermanentFlags;
        ResponseCodes.AddRange(other.ResponseCodes);
        // Closed is always overwritten with other's value, even when that value is false.
        Closed = other.Closed;
        if (other.HasWarning)
        {
            HasWarning = true;
        }
    }
}
