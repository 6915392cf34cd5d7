/*
 * Holds the static regular expressions the examiners run against bounce text, each built once when
 * the class is first used; EmailGroupPattern is formatted from two pieces and reused both as
 * EmailGroup and inside EmailInLine.
 */
using System.Text.RegularExpressions;

class BounceRegex
{
    static readonly string EmailGroupPattern = string.Format(
        ____00._0("TM9ohv9spy7PbZKGF3FMPZczlN/qcLbDIuND0iGzdxU="),
        ____00._0("hxH0eg/M2ByXxLp47QJIWl2iMLmkgP0vAyoNwFbQFbg="));
    public static readonly Regex Email = new Regex(____00._0("Lcl+uPi6BgqBImk1kDlTi8aOLTzapdfW39v+TsZ7sQA="));
    public static readonly Regex EmailGroup = new Regex(EmailGroupPattern);

    /// <summary>
    /// EmailInText is the only one of the four patterns that ignores case.
    /// </summary>
    public static readonly Regex EmailInText = new Regex(string.Format(
        ____00._0("3IFcg5/GUMAfe6bSlZa0vl9pmqMcjBu1wABr9XF9ox34ev7I18D8xbAsjIhfPhmI"),
        ____00._0("hxH0eg/M2ByXxLp47QJIWioXpTtLz4yHmFdGGPPjbCc=")),
        RegexOptions.IgnoreCase);

    public static readonly Regex EmailInLine = new Regex(string.Format(
        ____00._0("hxH0eg/M2ByXxLp47QJIWoLBL4toe7mWLObaV6pmWWEm/chiXEJCX3wKHYy5mAac"),
        EmailGroupPattern));
}
