/*
 * Wraps a window of an existing byte array, given by Offset and Count, so that searches, slices
 * and splits can work on part of a buffer without copying it. The constructor checks that the
 * window lies inside Data. Skip, Slice and Split build new segments over the same Data and only
 * move the window. Search results are relative to the window, not to Data.
 */
using System;
using System.Collections.Generic;

[___0__(744)]
class ByteSegment {
    /// <summary>
    /// The constructor stores this reference without copying, so changes to the array show through
    /// every segment built on it.
    /// </summary>
    public readonly byte[] Data;
    private readonly int offset;
    private readonly int count;

    public int Offset {
        get { return offset; }
    }

    public int Count {
        get { return count; }
    }

    public ByteSegment() : this(new byte[] { }, 0, 0) {}

    public ByteSegment(byte[] data) : this(data, 0, data.Length) {}

    public ByteSegment(byte[] data, int offset) : this(data, offset, data.Length - offset) {}

    public ByteSegment(byte[] data, int offset, int count) {
        Guard.NotNull(data, "bytes");
        Guard.IsTrue((offset >= 0), "offset");
        Guard.IsTrue((count >= 0), "count");
        // Example: a 10-byte array accepts offset 4 with count 6, but offset 4 with count 7 fails
        // here.
        Guard.IsTrue((offset + count <= data.Length), "Startindex + count cannot exceed bytes.Length");

        Data = data;
        this.offset = offset;
        this.count = count;
    }

    public byte[] ToArray() {
        // When the window covers the whole array, the same array is returned rather than a copy,
        // so writing to the result changes Data.
        if (Offset == 0 && Count == Data.Length)
            return Data;

        var result = new byte[Count];
        Array.Copy(Data, Offset, result, 0, result.Length);
        return result;
    }

    /// <summary>
    /// Moves the start forward by length bytes; a length larger than Count makes the new count
    /// negative, which the constructor rejects.
    /// </summary>
    public ByteSegment Skip(int length) {
        return new ByteSegment(Data, Offset + length, Count - length);
    }

    public ByteSegment Slice(int startIndex, int length) {
        Guard.IsTrue((startIndex >= 0), "startIndex ");
        Guard.IsTrue((startIndex <= Count), "startIndex + count > count");
        Guard.IsTrue((startIndex + length <= Count), "startIndex + count > count");

        // startIndex is relative to the window: Slice(2, 3) on a segment at Offset 5 views Data[7]
        // to Data[9].
        return new ByteSegment(Data, Offset + startIndex, length);
    }

    public int IndexOf(__0_______ pattern) {
        return IndexOf(pattern, 0);
    }

    public int IndexOf(__0_______ pattern, int start) {
        // The search covers Data from Offset + start over the Count - start remaining bytes, and a
        // hit is shifted back by Offset; -1 passes through unchanged.
        int index = ___00000_0.__0(Data, pattern, Offset + start, Count - start);
        if (index == -1)
            return -1;
        return index - Offset;
    }

    public int IndexOf(byte[] pattern) {
        return IndexOf(pattern, 0);
    }

    public int IndexOf(byte[] pattern, int start) {
        int index = BytePattern.__0(Data, pattern, Offset + start, Count - start);
        if (index == -1)
            return -1;
        return index - Offset;
    }

    public bool StartsWith(byte value) {
        if (Count == 0)
            return false;

        return Data[Offset] == value;
    }

    public bool StartsWith(byte[] value) {
        if (value.Length > Count)
            return false;

        // The search window is exactly value.Length bytes at Offset, so a hit can only be a prefix
        // match.
        return BytePattern.__0(Data, value, Offset, value.Length) >= 0;
    }

    public bool EndsWith(byte value) {
        if (Count == 0)
            return false;

        return Data[Offset + Count - 1] == value;
    }

    public bool EndsWith(byte[] value) {
        if (value.Length > Count)
            return false;

        // Same idea for the suffix: the window is the last value.Length bytes of the segment.
        return BytePattern.__0(Data, value, Offset + Count - value.Length, value.Length) >= 0;
    }

    public bool IsEqualTo(__0_______ pattern) {
        // Equal means the lengths match and the pattern is found at position 0 of the window.
        return Count == pattern.__00 && IndexOf(pattern) == 0;
    }

    public bool IsEqualTo(byte[] value) {
        return Count == value.Length && IndexOf(value) == 0;
    }

    public bool IsEqualTo(byte value) {
        return Count == 1 && Data[Offset] == value;
    }

    public byte this[int i] {
        get { return Data[Offset + i]; }
    }

    public static bool IsNullOrEmpty(ByteSegment segment) {
        return segment == null || segment.Count == 0;
    }

    public void CopyTo(byte[] target, int targetIndex) {
        Array.Copy(Data, Offset, target, targetIndex, Count);
    }

    /// <summary>
    /// Lets a byte array be passed wherever a segment is expected; null stays null instead of
    /// reaching the constructor's null guard.
    /// </summary>
    public static implicit operator ByteSegment(byte[] data) {
        if (data == null)
            return null;

        return new ByteSegment(data);
    }

    /// <summary>
    /// Cuts at each delimiter into at most maxSplit pieces, and the last piece keeps the rest
    /// unsplit. Example with "a,b,c", delimiter "," and maxSplit 2: the first pass finds ',' at 1,
    /// adds "a" and moves position to 2. The second pass already holds maxSplit - 1 pieces, so it
    /// skips the search and adds "b,c". With maxSplit 1, the whole segment is returned as one
    /// piece.
    /// </summary>
    public List<ByteSegment> Split(byte[] delimiter, int maxSplit) {
        Guard.NotNull(delimiter, "delimiter");
        Guard.IsTrue(delimiter.Length != 0, "Delimiter length must be greater than 0.");
        Guard.IsTrue((maxSplit > 0), "Max split should be greater than 0.");

        var position = 0;
        var result = new List<ByteSegment>();

        var done = false;
        while (!done) {
            int index;
            if (result.Count >= (maxSplit - 1))
                // -1 means that we reached max split count,
                // simply return the rest of the array.
                index = -1;
            else
                index = IndexOf(delimiter, position);

            if (index == -1) {
                index = Count;
                done = true;
            }

            result.Add(Slice(position, index - position));

            // Skips past the delimiter so it is not part of the next piece.
            position = index + delimiter.Length;
        }

        return result;
    }
}
