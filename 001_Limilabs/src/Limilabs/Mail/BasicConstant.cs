using System;

namespace Limilabs.Mail
{
    /// <summary>
    /// A named protocol or header constant. Two constants are equal when their names are, ignoring
    /// case, so a parsed value equals the predefined one.
    /// </summary>
    [Serializable]
    public class BasicConstant
    {
        public BasicConstant(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public override bool Equals(object obj)
        {
            BasicConstant other = obj as BasicConstant;
            return other != null && string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return Name == null ? 0 : Name.ToLowerInvariant().GetHashCode();
        }

        public static bool operator ==(BasicConstant a, BasicConstant b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(BasicConstant a, BasicConstant b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
