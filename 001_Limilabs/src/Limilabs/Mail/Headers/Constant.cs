namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// RFC 5322 date text: the format dates are written in (the colon of the offset is removed
    /// after formatting), the day names a date may start with, and the pattern of a one-digit day.
    /// </summary>
    internal static class Constant
    {
        public const string HeaderDateFormat = "ddd, dd MMM yyyy HH':'mm':'ss zzz";
        public const string Monday = "Mon";
        public const string Tuesday = "Tue";
        public const string Wednesday = "Wed";
        public const string Thursday = "Thu";
        public const string Friday = "Fri";
        public const string Saturday = "Sat";
        public const string Sunday = "Sun";
        public const string SanitizeDatePattern = @"^(?<numeric>\d\s+[A-Za-z]+)";
    }
}
