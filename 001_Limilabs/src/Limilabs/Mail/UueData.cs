namespace Limilabs.Mail
{
    /// <summary>
    /// One file found uuencoded in a text: its name and decoded bytes.
    /// </summary>
    internal class UueData
    {
        public string FileName { get; set; }

        public byte[] Data { get; set; }
    }
}
