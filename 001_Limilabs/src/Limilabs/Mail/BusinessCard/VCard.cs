using System;

namespace Limilabs.Mail.BusinessCard
{
    /// <summary>
    /// A business card (vCard) read from a text/vcard part. Its properties are not read apart:
    /// the vCard reader (PdiParser, whose PdiHeader is missing, and VCardType) has its strings
    /// blanked, so a card keeps the text it was read from.
    /// </summary>
    [Serializable]
    public class VCard
    {
        private readonly string _text;

        internal VCard(string text)
        {
            _text = text;
        }

        /// <summary>
        /// The card as the part writes it.
        /// </summary>
        public string Text
        {
            get { return _text; }
        }
    }
}
