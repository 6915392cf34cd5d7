namespace Limilabs.Mail.Apple
{
    /// <summary>
    /// One entry of an AppleSingle file: its id, where it starts and how long it is,
    /// as the entry descriptor gives them, and the bytes read from there.
    /// </summary>
    internal class Entry
    {
        public EntryId EntryId { get; set; }

        /// <summary>
        /// Offset of the entry's data from the start of the file.
        /// </summary>
        public int Offset { get; set; }

        /// <summary>
        /// Length of the entry's data.
        /// </summary>
        public int Length { get; set; }

        public byte[] Data { get; set; }
    }
}
