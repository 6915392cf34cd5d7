/*
 * Static helpers for reading and writing whole files as text or bytes, and for getting a file
 * extension. Each method opens and disposes its own stream.
 */
using System.IO;
using System.Text;

namespace Mail.IO;

class FileUtility
{
    public static string ReadAllText(string path)
    {
        using StreamReader streamReader = File.OpenText(path);
        return streamReader.ReadToEnd();
    }

    public static string ReadAllText(string path, Encoding encoding)
    {
        using FileStream fileStream = File.OpenRead(path);
        using StreamReader streamReader = new StreamReader(fileStream, encoding);
        return streamReader.ReadToEnd();
    }

    public static byte[] ReadAllBytes(string path)
    {
        using FileStream @object = File.OpenRead(path);
        // Reads exactly the file's current length in bytes through LittleEndianReader.
        return new LittleEndianReader(@object).ReadBytes(@object.Length);
    }

    public static void WriteAllText(string path, string contents, Encoding encoding)
    {
        using FileStream fileStream = File.Create(path);
        using StreamWriter streamWriter = new StreamWriter(fileStream, encoding);
        streamWriter.Write(contents);
    }

    public static string GetExtension(string path)
    {
        string extension = Path.GetExtension(path);
        // When the extension starts with the string from ____00._0, only its first character is
        // removed; a null from Path.GetExtension is returned as null.
        if (extension != null && extension.StartsWith(____00._0("q3gAVPy/G9UwisS/uuacWA==")))
        {
            extension = extension.Substring(1);
        }

        return extension;
    }
}
