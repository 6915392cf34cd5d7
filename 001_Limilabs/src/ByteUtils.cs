using System;
using System.Collections.Generic;

/// <summary>
/// Byte utils.
/// </summary>
[___0__(430)]
internal class ByteUtils
{
    /// <summary>
    /// Checks if byte arrays are same. Null safe.
    /// </summary>
    public static bool AreSame(byte[] arrayA, byte[] arrayB)
    {
        if (arrayA == arrayB) return true;

        if (arrayA == null || arrayB == null)
            return false;

        if (arrayA.Length != arrayB.Length)
            return false;

        for (int i = 0; i < arrayA.Length; ++i)
        {
            if (arrayA[i] != arrayB[i])
                return false;
        }

        return true;
    }

    /// <summary>
    /// Concatenates given values.
    /// </summary>
    public static byte[] Concatenate(byte[] values, byte[] data)
    {
        var concatenated = new byte[values.Length + data.Length];
        Array.Copy(values, 0, concatenated, 0, values.Length);
        Array.Copy(data, 0, concatenated, values.Length, data.Length);
        return concatenated;
    }

    /// <summary>
    /// Applies xor on the individual parameters.
    /// </summary>
    public static byte[] Xor(byte[] b1, byte[] b2)
    {
        byte[] result = new byte[b1.Length];

        for (int i = 0; i < result.Length; i++)
            result[i] = (byte)(b1[i] ^ b2[i]); // xor each byte

        return result;
    }

    /// <summary>
    /// Executes an Xor operation on the individual elements of x and y
    /// and stores the result in y.
    /// </summary>
    public static void XorInto(byte[] x, byte[] y)
    {
        XorInto(x, 0, x.Length, y, 0);
    }

    /// <summary>
    /// Executes an Xor operation on the individual elements of x and y
    /// and stores the result in y.
    /// </summary>
    public static void XorInto(byte[] x, int x_offset, int length, byte[] y, int y_offset)
    {
        for (int i = 0; i < length; ++i)
        {
            y[y_offset++] ^= x[x_offset++];
        }
    }

    /// <summary>
    /// Swaps each pair of adjacent bytes.
    /// </summary>
    public static byte[] SwapPairs(byte[] value)
    {
        if (value == null)
            return null;

        var swapped = new byte[value.Length];
        for (int i = 0; i < value.Length; i += 2)
        {
            if (i == value.Length - 1) // end of array and length is odd
            {
                swapped[i] = value[i];
                break;
            }

            swapped[i] = value[i + 1];
            swapped[i + 1] = value[i];
        }

        return swapped;
    }

    /// <summary>
    /// Gets the first `count` bytes.
    /// </summary>
    public static byte[] First(byte[] value, int count)
    {
        return SubArray(value, 0, count);
    }

    /// <summary>
    /// Gets the last `count` bytes.
    /// </summary>
    public static byte[] Last(byte[] value, int count)
    {
        return SubArray(value, value.Length - count, count);
    }

    /// <summary>
    /// Gets a new array that contains range of bytes.
    /// </summary>
    public static byte[] SubArray(byte[] value, int startIndex, int count)
    {
        var result = new byte[count];
        Array.Copy(value, startIndex, result, 0, count);
        return result;
    }

    /// <summary>
    /// Replaces the occurrences of a specific byte array in a byte array with
    /// another byte array.
    /// </summary>
    public static byte[] Replace(byte[] array, byte[] oldValue, byte[] newValue)
    {
        List<int> instances = BytePattern.FindAll(array, oldValue);

        var target = new byte[array.Length + instances.Count * (newValue.Length - oldValue.Length)];

        ReplaceSlow(target, array, oldValue, newValue, instances);

        return target;
    }

    // Does not allocate result array.
    public static void ReplaceSlow(
        byte[] target,
        byte[] array,
        byte[] oldValue,
        byte[] newValue,
        List<int> instances)
    {
        int position = 0;
        int lastInstance = 0;
        foreach (int instance in instances)
        {
            int length = instance - lastInstance;
            Array.Copy(array, lastInstance, target, position, length);
            position += length;

            Array.Copy(newValue, 0, target, position, newValue.Length);
            lastInstance = instance + oldValue.Length;
            position += newValue.Length;
        }

        Array.Copy(array, lastInstance, target, position, array.Length - lastInstance);
    }
}
