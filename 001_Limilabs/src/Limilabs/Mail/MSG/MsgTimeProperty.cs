/*
 * Time reads Value as a UTC Windows file time and converts it to local time each time it is read.
 */
using System;

namespace Limilabs.Mail.MSG;

internal class MsgTimeProperty : MsgProperty
{
    public DateTime Time => DateTime.FromFileTimeUtc(Value).ToLocalTime();

    public override string ToString()
    {
        return
            $"ID: {Id}\nType: {Type}\nTag: {Id.ToString()}\nType: {Type.ToString()}\nTime Stamp Value: {Time}";
    }
}
