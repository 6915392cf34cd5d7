/*
 * Maps zone abbreviations to offsets from UTC in minutes. The table is built once as a static
 * list. Find does an exact, case-sensitive text match against it and returns the first matching
 * entry or null.
 */
using System.Collections.Generic;

namespace Limilabs.Mail.Headers;

class Timezone
{
    public string Text { get; private set; }
    public long Offset { get; private set; }

    Timezone(string text, int hours) : this(text, hours, 0)
    {
    }

    Timezone(string text, int hours, int minutes)
    {
        Text = text;
        // Hours and minutes share the sign for negative zones: NDT is -2 and -30, giving -150
        // minutes, and IRST is 3 and 30, giving 210.
        Offset = hours * 60 + minutes;
    }

    public static Timezone? Find(string name)
    {
        // List.Find stops at the first hit, so a text listed twice, such as "UT", resolves to its
        // earlier entry.
        return _timezones.Find(x => x.Text == name);
    }

    /// <summary>
    /// A later entry is never found when an earlier one has the same text, so a new zone must come
    /// before any duplicate it should override.
    /// </summary>
    static readonly List<Timezone> _timezones =
    [
        new("UT", 0),
        new("UTC", 0),
        new("EST", -5),
        new("AST", -3),
        new("NZST", 12),
        new("NZT", 10),
        new("MDT", -6),
        new("MST", -7),
        new("ADT", -3),
        new("PST", -8),
        new("PDT", -7),
        new("NDT", -2, -30),
        new("CDT", -5),
        new("CEST", 2),
        new("EDT", -4),
        new("NST", -3, -30),
        new("CST", -6),
        new("CET", 1),
        new("HNT", -3, -30),
        new("EET", 2),
        new("EEST", 3),
        new("ART", 5),
        new("MSD", 4),
        new("MSK", 3),
        new("HNA", -4),
        new("IST", 2),
        new("JST", 9),
        new("PKT", 5),
        new("AKST", -9),
        new("AKDT", -8),
        new("HNP", -8),
        new("CAST", -3),
        new("HAT", -2, -30),
        new("HNCU", -9),
        new("HAE", -4),
        new("HAC", -5),
        new("HAP", -7),
        new("HNR", -7),
        new("GMT", 0),
        new("WET", 0),
        new("IRST", 3, 30),
        new("HADT", -9),
        new("SST", -5),
        new("HAST", -10),
        new("A", -7),
        new("M", -3, -30),
        new("Y", -9),
        new("TASD", -10),
        new("N", 9),
        new("CADT", 1),
        new("SADT", 10),
        new("EADT", 11),
        new("WAST", 12),
        new("WADT", -6),
        new("ACST", 9, 30),
        new("ACDT", 10, 30),
        new("AEST", 10),
        new("AEDT", 11),
        new("UT", 0),
        new("Z", 0),
        new("", -2, -30),
        new("", 11, 30),
        new("", -3, -30),
        new("", -2),
        new("", -3),
        new("", -7),
        new("", -8),
        new("", -4),
        new("", -5),
        new("", -6),
        new("", -7),
        new("", 0),
        new("", 0),
        new("", -9),
        new("", -10),
        new("", 9),
        new("", 1),
        new("", 1),
        new("", 0),
        new("", 8),
        new("", -11),
        new("", -12),
        new("", 0)
    ];
}
