/*
 * Holds the files decoded from uuencoded blocks, in the order found, and optionally the text kept
 * outside them.
 */
using System.Collections.Generic;

[___0__(22)]
class UudecodeResult
{
    readonly List<___0_00_00> uudecoded;
    string mime;

    public List<___0_00_00> Uudecoded
    {
        get { return uudecoded; }
    }

    public string Mime
    {
        set { mime = value; }
        get { return mime; }
    }

    public UudecodeResult()
    {
        uudecoded = new List<___0_00_00>();
    }
}
