/*
 * Parses a single-line tag=value record into a DKIMSignatureInfo. GetInfo loads the tags into the
 * shared collection, then each helper reads one tag through Field and converts it. An absent tag
 * gives null, and a bad value gives null, an empty array or -1, depending on the helper.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Mail.DKIM
{
    class PublicKeyQueryRecordParser
    {
        AKeyValueSingleLine _collection = new AKeyValueSingleLine();

        /// <summary>
        /// Returns the normalized value of a tag, or null when the tag is absent.
        /// </summary>
        internal string Field(string name)
        {
            string value = _collection[name];
            if (value != null)
                return TagValueHelper.Normalize(value);

            return null;
        }

        public DKIMSignatureInfo GetInfo(string name)
        {
            // Replaces the collection, so every helper called below reads this record; they must
            // not run before this line.
            _collection = AKeyValueSingleLine.Parse(name);

            // Version is read raw from the collection, without the normalization Field applies to
            // every other tag.
            var info = new DKIMSignatureInfo
            {
                Selector = Field(DKIMSignatureConstants.Selector),
                Domain = Field(DKIMSignatureConstants.Domain),
                HeaderList = HeaderList(),
                PublicKey = PublicKey(),
                HashAlgorithmName = HashAlgorithmName(),
                HeaderCanonicalization = HeaderCanonicalization(),
                BodyCanonicalization = BodyCanonicalization(),
                Version = _collection[DKIMSignatureConstants.Version],
                Length = Length(),
                Time = DateTineInUTC(DKIMSignatureConstants.Time),
                Expires = DateTineInUTC(DKIMSignatureConstants.Expires)
            };

            // Called after every property has been assigned.
            info.CreateKey();

            return info;
        }

        /// <summary>
        /// Reads a tag as seconds since the Unix epoch and converts it to UTC; an absent or
        /// non-numeric value gives null.
        /// </summary>
        DateTime? DateTineInUTC(string fieldName)
        {
            string secondsString = Field(fieldName);

            if (secondsString == null)
                return null;

            long seconds;
            if (!long.TryParse(secondsString, out seconds))
                return null;

            return DateTimeExtensions.EpochTimeToDateTimeInUTC(seconds);
        }

        List<string> HeaderList()
        {
            var list = new List<string>();

            string headers = Field(DKIMSignatureConstants.SignedHeaders);
            if (string.IsNullOrEmpty(headers))
                return list;

            // Split on colons with no trimming or filtering, so "from:to" gives two names and
            // "from::to" gives an empty one between them.
            string[] hs = headers.Split(':');

            foreach (string header in hs)
            {
                list.Add(header);
            }

            return list;
        }

        byte[] PublicKey()
        {
            string publicKey = Field(DKIMSignatureConstants.PublicKey);
            // Invalid Base64 is logged and gives an empty array, which is distinct from the null
            // returned for an absent tag.
            try
            {
                return publicKey == null ? null : Convert.FromBase64String(publicKey);
            }
            catch
            {
                Log.Write(string.Format("DKIM Value is not a valid Base64 string. Value: \"{0}\"", publicKey));
                return new byte[0];
            }
        }

        DKIMHashAlgorithm HashAlgorithmName()
        {
            string hashAlgorithm = Field(DKIMSignatureConstants.HashAlgorithm);

            if (hashAlgorithm != null)
                return DKIMHashAlgorithm.Parse(hashAlgorithm);

            return null;
        }

        CanonicalizationType HeaderCanonicalization()
        {
            string canonicalization = Field(DKIMSignatureConstants.Canonicalization);

            if (canonicalization == null)
                return null;

            // For "relaxed/simple" the header part is relaxed; a value without a slash is used
            // whole for the header.
            if (canonicalization.Contains("/"))
            {
                string header = canonicalization.Split('/')[0];
                return new CanonicalizationType(header);
            }

            return new CanonicalizationType(canonicalization);
        }

        CanonicalizationType BodyCanonicalization()
        {
            string canonicalization = Field(DKIMSignatureConstants.Canonicalization);
            if (canonicalization == null)
                return null;

            if (canonicalization.Contains("/"))
            {
                // Index 1 is the body part, e.g. simple for "relaxed/simple"; a value without a
                // slash leaves the body canonicalization null.
                string body = canonicalization.Split('/')[1];
                return new CanonicalizationType(body);
            }

            return null;
        }

        int? Length()
        {
            string length = Field(DKIMSignatureConstants.Length);
            if (length == null)
                return null;

            int val;
            // A non-numeric length gives -1, which is distinct from the null returned for an
            // absent tag.
            if (!int.TryParse(length, out val))
                return -1;

            return val;
        }
    }
}
