/*
 * Event data holding a byte count and a total, stored exactly as passed to the constructor.
 */
using System;

namespace Jalmetix.Client
{
	public class ProgressArgs : EventArgs
	{
		public int Bytes;
		public int Total;
		
		public ProgressArgs(int bytes, int total)
		{
			Bytes = bytes;
			Total = total;
		}
	}

}
