/*
 * Holds a value together with an expiry time that HasExpired checks against the local clock.
 */
using System;

namespace Limilabs.Mail.DKIM
{
    class CachedTtl<T> where T : class
    {
        public CachedTtl(T value)
        {
            // A null value expires after one minute, and any other value after one hour.
            ExpirationDate = value == null ? DateTime.Now.AddMinutes(1) : DateTime.Now.AddHours(1);
            Value = value;
        }

        public DateTime ExpirationDate { get; }

        public T Value { get; }

        public bool HasExpired()
        {
            return ExpirationDate < DateTime.Now;
        }
    }
}
