/*
 * Base for one mail header. It keeps the raw header text and the key parsed from it, and raises
 * Changed when its state changes. Subclasses supply the two-way conversion between the list of raw
 * value strings and their typed value.
 */
using System;
using System.Collections.Generic;
using Limilabs.Infrastructure.Text;

namespace Limilabs.Mail.Headers
{
    [Serializable]
    abstract class HeaderBase
    {
        HeaderRenderMode _renderMode;

        public string Text { get; private set; }
        public string Key { get; private set; }
        public HeaderRenderMode RenderMode
        {
            get { return _renderMode; }
            set
            {
                // Changed fires only when the mode really differs, so assigning the current mode
                // again notifies no listener.
                if (value != _renderMode)
                {
                    _renderMode = value;
                    OnChanged();
                }
            }
        }
        public virtual bool IsFoldingWhiteSpacesRequired { get; }

        public event Action<HeaderBase> Changed;
        protected virtual void OnChanged()
        {
            this.Changed?.Invoke(this);
        }
        /// <summary>
        /// Empty hook; OptionsHeader calls it right after an option is set through its indexer.
        /// </summary>
        protected virtual void OnOptionsChanged()
        {
        }

        protected HeaderBase(string header)
        {
            Check.ArgumentNotEmpty(header, nameof(header));

            this.Text = header;
            // Text keeps the constructor argument unchanged, while Key is derived from it by
            // HeaderTools.
            this.Key = HeaderTools.ParseHeaderKey(header);
        }

        public void ParseHeaderValue(string value)
        {
            // Wraps the single value in a one-item list, so subclasses implement only the list
            // overload.
            this.ParseHeaderValue(new List<string> { value });
        }

        public abstract void ParseHeaderValue(List<string> values);
        public abstract List<string> GetHeaderValue();
    }
}
