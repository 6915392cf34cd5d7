/*
 * Drops the run of lines at the end of a text that all start with a given prefix, then joins the
 * rest; prefixed lines earlier are kept. Walking backwards, beEmpty turns false at the first
 * unprefixed line and stays false, and if every line is prefixed the result is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

class TrailingLinesRemover
{
	public string Remove(string text)
    {
        List<string> list = ___00_0___.__0(text);
        List<string> newEnd = new List<string>();
        list
            .Reverse();

        bool beEmpty = true;
        foreach (string line in list)
        {
            if (!(line.StartsWith(____00._0("A+lDMpRo8UxFo1p7/6STLA=="))))
            {
                beEmpty = false;
            }

            if (!beEmpty)
            {
                newEnd.Add(line);
            }
        }
        
        newEnd
            .Reverse();

        return string.Join(____00._0(""), newEnd
            .ToArray());
    }
}
