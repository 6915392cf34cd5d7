/*
 * Serves as a value-equality key for an SMTP connection, made of host, port, SSL flag and
 * credentials. Two separately built keys with equal fields compare equal and hash alike, so they
 * reach the same dictionary entry.
 */
using System;

namespace Limilabs.Client.SMTP;

class SmtpConnectionHashKey : IEquatable<SmtpConnectionHashKey>
{
    /// <summary>
    /// The properties are settable, but a key must not change once it is in a dictionary, because
    /// its hash would no longer match where it is stored.
    /// </summary>
    public string? Host { get; set; }
    public int Port { get; set; }
    public bool UseSSL { get; set; }
    public string? Username { get; set; }
    public string? Password { get; set; }

    public bool Equals(SmtpConnectionHashKey? other)
    {
        if (other is null)
            return false;

        if (ReferenceEquals(this, other))
            return true;

        return
            object.Equals(other.Host, Host) &&
            other.Port == Port &&
            other.UseSSL.Equals(UseSSL) &&
            object.Equals(other.Username, Username) &&
            object.Equals(other.Password, Password);
    }

    public override bool Equals(object? obj)
    {
        if (obj is null)
            return false;

        if (ReferenceEquals(this, obj))
            return true;

        // The exact type check keeps an instance of a derived type from equalling a base instance,
        // so Equals stays symmetric.
        return obj.GetType() == typeof(SmtpConnectionHashKey) && Equals((SmtpConnectionHashKey)obj);
    }

    public override int GetHashCode()
    {
        // unchecked lets the multiplications wrap around on overflow instead of throwing in a
        // checked context.
        unchecked
        {
            int result = Host is not null ? Host.GetHashCode() : 0;
            // Multiplying by 397 before each XOR makes field order count, so swapping the Username
            // and Password values normally changes the hash.
            result = result * 397 ^ Port;
            result = result * 397 ^ UseSSL.GetHashCode();
            result = result * 397 ^ (Username is not null ? Username.GetHashCode() : 0);
            result = result * 397 ^ (Password is not null ? Password.GetHashCode() : 0);
            return result;
        }
    }

    public static bool operator ==(SmtpConnectionHashKey? left, SmtpConnectionHashKey? right)
    {
        // object.Equals makes two null keys equal and a null and a non-null key unequal; otherwise
        // it calls Equals(object).
        return object.Equals(left, right);
    }

    public static bool operator !=(SmtpConnectionHashKey? left, SmtpConnectionHashKey? right)
    {
        return object.Equals(left, right) == false;
    }
}
