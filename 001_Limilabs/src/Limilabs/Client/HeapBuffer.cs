using System;

namespace Limilabs.Client
{
	/// <summary>
	/// HeapBuffer.
	/// </summary>
	class HeapBuffer
	{
		readonly Int32 low;
		readonly Int32 high;
		readonly HeapData data;
		Int32 position;

		#region Public Properties

		/// <summary>
		/// Gets current position in data array.
		/// </summary>
		public Int32 Position
		{
			get { return position; }
			private set { position = value; }
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="HeapBuffer"/> class.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		public HeapBuffer(HeapData buffer)
		{
			ArgumentGuard.NotNull(buffer, "buffer");

			this.data = buffer;
			this.low = 0;
			this.high = buffer.count;
			Start();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the current <see cref="System.Byte"/>.
		/// </summary>
		public Byte Current
		{
			get	{ return data[Position]; }
		}

		#endregion

		#region MoveNext()

		/// <summary>
		/// Sets the enumerator to its next position, which is the next usable index.
		/// </summary>
		/// <returns>
		/// <b>true</b> if the enumerator was successfully advanced to the next index; <b>false</b> if the enumerator has passed the end of the collection.
		/// </returns>
		public Boolean MoveNext()
		{
			if (EndOfBuffer())
				return false;
			Position++;
			return InBuffer();
		}

		#endregion

		#region EndOfBuffer()

		/// <summary>
		/// Indicates if the enumerator has reached the end of the buffer. Different from MoveNext in that it will not 
		/// advance the position.
		/// </summary>
		/// <returns>
		/// <b>true</b> if the enumerator has passed the end of the collection; otherwise, <b>false</b>.
		/// </returns>
		internal Boolean EndOfBuffer()
		{
			return !InBuffer();
		}

		#endregion

		#region InBuffer

		/// <summary>
		/// Indicates if the enumerator is within the buffer.
		/// </summary>
		/// <returns>
		/// <b>true</b> if the enumerator is in the indexes; otherwise, <b>false</b>.
		/// </returns>
		internal Boolean InBuffer()
		{
			return Position < low + high;
		}

		#endregion

		#region Start()

		/// <summary>
		/// Sets the enumerator to its initial position, which is the index before the first index in the collection.
		/// </summary>
		public void Start()
		{
			Position = low - 1;
		}

		#endregion

		#region GetBufferPart

		public HeapData GetBufferPart(Int32 length)
		{
			Int32 oldPosition = Position;

			if (oldPosition + length > low + high)
				length -= oldPosition + length - low - high;

			Position += length;

			return this.data.Slice(oldPosition, length);
		}

		#endregion
	}
}
