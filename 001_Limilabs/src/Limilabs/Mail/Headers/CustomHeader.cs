/*
 * Keeps a header as an observable list of words. Parse unfolds the first raw line and splits it
 * into words with HeaderValueParser. GetHeaderValue wraps each non-empty word in Boundary.Double
 * and merges them through MultiValuesCommaHeaderHandler. Edits to the list raise the header's
 * change event.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Limilabs.Mail.Headers;

[Serializable]
class CustomHeader : BaseHeader
{
    ObservableList<string> _values;
    public IList<string> Value => _values;

    public CustomHeader(string name)
        : base(name)
    {
        _values = [];
        _values.Changed += _values_Changed;
    }

    public override void ParseHeaderValue(List<string> values)
    {
        // A fresh list replaces the old one, so the handler is attached again below; replacing the
        // list itself raises no change event.
        if (values.Count == 0)
            _values = [];
        else
            _values = Parse(values[0]);

        _values.Changed += _values_Changed;
    }

    public override List<string> GetHeaderValue()
    {
        // Null and empty entries are dropped before rendering, so they leave no empty slot in the
        // merged value.
        var list = _values.FindAll(x => !string.IsNullOrEmpty(x)).ConvertAll(x => Boundary.Double
            + new HeaderUnfolder().Unfold(x).Replace(Boundary.Double, Boundary.Single).Replace(Boundary.Single, Boundary.Double) + Boundary.Double);
        return new MultiValuesCommaHeaderHandler().Merge(list);
    }

    internal static ObservableList<string> Parse(string value)
    {
        value = new HeaderUnfolder().Unfold(value);
        var ret = new ObservableList<string>();

        if (string.IsNullOrEmpty(value))
            return ret;

        var reader = new HeaderValueParser(value);
        var word = reader.NextWord();
        while (word != null)
        {
            ret.Add(word.Replace(Boundary.Double, Boundary.Single));
            word = reader.NextWord();
        }

        return ret;
    }

    public override string ToString()
    {
        return _values.ToString();
    }

    void _values_Changed(object? sender, EventArgs e)
    {
        OnChanged();
    }
}
