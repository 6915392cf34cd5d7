/*
 * MIME top-level type constant built on BasicConstant. It has a public constructor for arbitrary
 * types and shared static instances whose text comes from StringTable lookups at class
 * initialization.
 */
using System;
using Limilabs.Infrastructure.Text;

namespace Limilabs.Mail.Headers
{
    [Serializable]
    public class MimeType : BasicConstant
    {
        public MimeType(string type) : base(type)
        {
            
        }

        public static readonly MimeType Application = new MimeType(StringTable.Get("mgtsue7x6GkZ"));
        public static readonly MimeType XApplication = new MimeType(StringTable.Get("bEd80g2ddw"));
        public static readonly MimeType Text = new MimeType(StringTable.Get("ZkJh82WvlY7"));
        public static readonly MimeType Multipart = new MimeType(StringTable.Get("Iuhk3WXeh3b"));
        public static readonly MimeType Message = new MimeType(StringTable.Get("hQF7b7LpsM4"));
        public static readonly MimeType Image = new MimeType(StringTable.Get("DFP388_a8U"));
        public static readonly MimeType Audio = new MimeType(StringTable.Get("F4ZdtMXQjgp"));
        public static readonly MimeType Model = new MimeType(StringTable.Get("P3i89STQDoz0_xpE"));
        public static readonly MimeType Video = new MimeType(StringTable.Get("xkMSU36oN_Z"));
    }
}
