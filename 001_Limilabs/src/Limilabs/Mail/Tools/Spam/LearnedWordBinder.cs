/*
 * Lets data stored as LearnedWordPreviousVersionFormat be deserialized. The binder redirects
 * matching dictionary, pair and element type names to that class, which restores the word and its
 * spam and ham counts from SerializationInfo but refuses to be serialized.
 */
using System;
using System.Runtime.Serialization;
using Limilabs.Mail.Tools.Spam;

class LearnedWordBinder : SerializationBinder 
{
    /// <summary>
    /// Checks run in order. The first and third test the same assembly value, so the element rule
    /// only catches type names the dictionary rule rejects. Anything unmatched falls back to
    /// Type.GetType on the type name alone, ignoring the assembly name.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (assemblyName.Contains(____00._0("xn9Ot7Of+aPculGXMRkDIw=="))
            && typeName.Contains(____00._0(""))) {
#pragma warning disable 618
            return typeof(System.Collections.Generic.Dictionary<string, LearnedWordPreviousVersionFormat>);
#pragma warning restore 618
        }
        if (assemblyName.Contains(____00._0("sqeBJVOFEu+OFbXqsiZ8gg=="))
            && typeName.Contains(____00._0(""))) {
#pragma warning disable 618
            return typeof(System.Collections.Generic.KeyValuePair<string, LearnedWordPreviousVersionFormat>);
#pragma warning restore 618
        }
        if (assemblyName.Contains(____00._0("xn9Ot7Of+aPculGXMRkDIw=="))) {
            return typeof(LearnedWordPreviousVersionFormat);
        }

        return Type.GetType(typeName);
    }
}

namespace Limilabs.Mail.Tools.Spam
{
	[Serializable]
    public class LearnedWordPreviousVersionFormat : ISerializable
    {
		string _word;

		int _spamCount;

		int _hamCount;

        public string Word
        {
            get { return _word; }
            set { _word = value; }
        }
        
        public int SpamCount
        {
            get { return _spamCount; }
            set { _spamCount = value; }
        }
        
        public int HamCount
        {
            get { return _hamCount; }
            set { _hamCount = value; }
        }

        /// <summary>
        /// Deserialization constructor used by the formatter; the casts fail if a stored entry has
        /// a different type.
        /// </summary>
        protected LearnedWordPreviousVersionFormat(SerializationInfo info, StreamingContext context)
        {
            Word = (string) info.GetValue(____00._0(""), typeof (string));
            SpamCount = (int) info.GetValue(____00._0("UXLva375fywiABKTfLF+IA=="), typeof (int));
            HamCount = (int) info.GetValue(____00._0(""), typeof (int));
        }

        /// <summary>
        /// Throwing here makes the type read-only with respect to serialization.
        /// </summary>
        [System.Security.SecurityCritical]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            throw new NotSupportedException();
        }
    }
}
