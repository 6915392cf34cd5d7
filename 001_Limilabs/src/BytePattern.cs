using System.Collections.Generic;

/// <summary>
/// Finds byte patterns in byte arrays.
/// </summary>
internal static class BytePattern
{
    /// <summary>
    /// The index of each occurrence of the pattern in the array, left to right; occurrences do not
    /// overlap.
    /// </summary>
    public static List<int> FindAll(byte[] array, byte[] pattern)
    {
        var found = new List<int>();
        if (pattern.Length == 0)
            return found;
        for (int i = 0; i <= array.Length - pattern.Length; i++)
        {
            int j = 0;
            while (j < pattern.Length && array[i + j] == pattern[j])
                j++;
            if (j == pattern.Length)
            {
                found.Add(i);
                i += pattern.Length - 1;
            }
        }
        return found;
    }
}
