/*
 * Turns text into a list of PdiHeader objects. SplitLines reads the text line by line and drops
 * empty lines. When LineFolding is on, it also strips and tracks soft-break markers. UnfoldLines
 * then joins lines that start with whitespace onto the line before them. Each resulting logical
 * line goes to a new PdiHeader built with this parser's encoding.
 */
using System.Text;
using System.Collections.Generic;
using System.IO;

namespace Limilabs.Mail.PDI
{
	class PdiParser
	{
		private readonly Encoding encoding;
		
		/// <summary>
		/// Off unless set. SplitLines reads it on every call, so changing it affects later parses
		/// only.
		/// </summary>
		private bool lineFolding;
		public bool LineFolding
		{
			get { return lineFolding; }
			set { lineFolding = value; }
		}
		
		public PdiParser() : this(Encodings.Default)
		{
		}
		
		public PdiParser(Encoding encoding)
		{
			this.encoding = encoding;
		}
		
		public List<PdiHeader> Parse(string text)
		{
			return SplitLines(text).ConvertAll<PdiHeader>(CreateHeader);
		}
		
		internal List<string> SplitLines(string text)
		{
			// Carries, from one line to the next, whether the previous line ended with a
			// soft-break marker.
			var previousSoftBreak = false;
			
			var reader = new StringReader(text);
			string line;
			var lines = new List<string>();
			
			while ((line = reader.ReadLine()) != null)
			{
				// Blank lines are dropped here, so a blank line never ends a folded header.
				if (string.IsNullOrEmpty(line))
					continue;
				
				if (LineFolding)
				{
					var softBreak = line.EndsWith("");
					if (softBreak)
						line = line.Substring(0, line.Length - 1);
				
					if (previousSoftBreak && !char.IsWhiteSpace(line[0]))
						line = "" + line;
					
					previousSoftBreak = softBreak;
				}
				
				lines.Add(line);
			}
			return UnfoldLines(lines);
		}
		
		internal static List<string> UnfoldLines(List<string> lines)
		{
			var result = new List<string>();
			StringBuilder current = null;
			
			foreach (var line in lines)
			{
				// A line led by whitespace continues the current logical line, and only its first
				// character is removed. For example, "foo" then " bar" gives "foobar". If there is
				// no current line yet, it starts one.
				if (StartsWithWhiteSpace(line))
				{
					if (current == null)
						current = new StringBuilder(line.Substring(1));
					else
						current.Append(line.Substring(1));
				}
				else
				{
					// A line with no leading whitespace closes the previous logical line and
					// starts a new one.
					if (current != null)
						result.Add(current.ToString());
					
					current = new StringBuilder(line);
				}
			}
			// last one
			if (current != null)
				result.Add(current.ToString());
			
			return result;
		}
		
		static bool StartsWithWhiteSpace(string line)
		{
			return char.IsWhiteSpace(line[0]);
		}
		
		PdiHeader CreateHeader(string line)
		{
			return new PdiHeader(encoding).Parse(line);
		}
	}
}
