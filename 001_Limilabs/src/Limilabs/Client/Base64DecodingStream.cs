namespace Limilabs.Client;

class Base64DecodingStream : Stream {
    
    readonly Base64Data data;
    int position = 0;

    public Base64DecodingStream(Base64Data data) {
        ThrowIf.ArgumentNull(data, nameof(data));
        this.data = data;
    }

    /// <summary>
    /// Reads the bytes from the current stream and advances the position within the stream by the number of bytes read.
    /// </summary>
    /// <param name="buffer">An array of bytes, filled with the bytes read.</param>
    /// <returns>Read bytes count</returns>
    public int Read(byte[] buffer) {
        for (int i = 0; i < buffer.Length; i++) {
            int item = Get();
            if (item == -1) {
                return i;
            }
            buffer[i] = (byte)item;
        }
        return buffer.Length;
    }

    int Get() {
        while (true) {
            if (position >= data.Size) {
                return -1;
            }

            byte element = data[position++];

            bool isHardDot = element == '\r';
            bool isDot = element == '\n';
            bool isWhiteSpace = char.IsWhiteSpace((char)element);
                
            if (!isHardDot && !isDot && !isWhiteSpace) {
                return element;
            }
        }
    }

    /// <summary>
    /// Removes all line breaks and white spaces
    /// </summary>
    public static Base64Data CleanUp(Base64Data input) {
        if (Base64Data.IsNullOrEmpty(input)) {
            return new();
        }

        MemoryStream output = new(input.Size);

        for (int i = 0; i < input.Size; ++i) {
            byte element = input[i];

            bool isHardDot = element == '\r';
            bool isDot = element == '\n';
            bool isWhiteSpace = char.IsWhiteSpace((char)element);
                
            if (!isHardDot && !isDot && !isWhiteSpace) {
                output.WriteByte(element);
            }
        }

        return new Base64Data(output.ToArray());
    }
}
