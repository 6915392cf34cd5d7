/*
 * Defines enums for mail header encoding, disposition, importance, report type and priority, plus
 * StringOptions. StringOptions is a string dictionary whose indexer returns null for absent keys
 * and whose Add can lower-case keys.
 */
using System;
using System.Collections.Generic;

namespace Jalmetix.Mail
{
    public enum HeaderFormat
    {
        Base64,
        Bit7,
        QuotedPrintable
    }
    [Serializable]
    public class StringOptions : Dictionary<string, string>
    {
        bool keysToLower;
        public bool KeysToLower { get { return keysToLower; } }

        /// <summary>
        /// Hides the base indexer so a missing key reads as null instead of throwing; the setter
        /// adds or replaces without lower-casing the key.
        /// </summary>
        public new string this[string key]
        {
            get
            {
                if(!this.ContainsKey(key))
                    return null;
                return base[key];
            }
            set
            {
                base[key] = value;
            }
        }

        /// <summary>
        /// Returns null when the key is absent, otherwise the stored value after it passes through
        /// HeaderCoding.Decode.
        /// </summary>
        public string GetHeaderValue(string key)
        {
            if (!this.ContainsKey(key))
                return null;
            return HeaderCoding.Decode(base[key]);
        }

        /// <summary>
        /// Lower-cases only when keysToLower was set in the constructor; lookups are never
        /// lower-cased, so callers must pass keys in the stored form.
        /// </summary>
        public void Add(string key, string value)
        {
            base.Add(keysToLower ? key.ToLower() : key, value);
        }

        public StringOptions()
        {
        }

        public StringOptions(bool keysToLower)
        {
            this.keysToLower = keysToLower;
        }
    }

    public enum MimeDisposition
    {
        Inline,
        Attachment,
        None,
        Other
    }
    public enum Importance
    {
        High,
        Normal,
        Low,
        Unknown
    }
    public enum MimeReportType
    {
        DeliveryStatus,
        Other
    }
    public enum Priority
    {
        Urgent,
        Normal,
        NonUrgent,
        Unknown
    }
}
