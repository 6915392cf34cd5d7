namespace Limilabs.Mail.Headers;

/// <summary>
/// Regular expression parts for address headers. <see cref="GroupRegex"/> matches a whole group
/// (RFC 5322 3.4) such as "Team: a@b.c, "Q, R" &lt;q@r.s&gt;;": its display name, a quoted string
/// or a phrase, is caught in <see cref="NameSubgroup"/>, the list of its members in
/// <see cref="GroupSubgroup"/>. The closing ';' may be missing.
/// </summary>
static class Base
{
    public const string NameSubgroup = "name";
    public const string GroupSubgroup = "group";

    public const string GroupRegex =
        @"^\s*(?<" + NameSubgroup + @">""([^""\\]|\\.)*""|[^:""<>@,;]*?)\s*:(?<" + GroupSubgroup + @">.*?)\s*;?\s*$";
}
