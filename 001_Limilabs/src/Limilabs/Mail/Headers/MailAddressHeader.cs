/*
 * Keeps an address header as an observable list of MailAddress values, parsed with
 * MailAddressParser from the unfolded first raw line. GetHeaderValue chooses its output by this
 * header's own AddressHeaderRenderMode. Each address is rendered with the base class's RenderMode.
 * List edits and mode changes raise the header's change event.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Mail.Headers;

[Serializable]
class MailAddressHeader : HeaderBase
{
    ObservableList<MailAddress>? _addresses;

    AddressHeaderRenderMode _renderMode = AddressHeaderRenderMode.Full;
    /// <summary>
    /// Hides the base RenderMode; the setter raises a change only when the mode actually differs.
    /// </summary>
    public new AddressHeaderRenderMode RenderMode
    {
        get => _renderMode;
        set
        {
            if (_renderMode != value)
            {
                _renderMode = value;
                OnChanged();
            }
        }
    }

    public IList<MailAddress> Value => _addresses!;

    public MailAddressHeader(string name)
        : base(name)
    {
        _addresses = [];

        _addresses.Changed += _addresses_Changed;
    }

    public bool RequireEncoding
    {
        get
        {
            // True as soon as one address needs Encoded; false for an empty list.
            foreach (MailAddress maddress in _addresses!)
                if (maddress.MinimumRequiredRenderMode() == EncodingMethod.Encoded)
                    return true;

            return false;
        }
    }

    public override void ParseHeaderValue(List<string> values)
    {
        if (values.Count == 0)
        {
            _addresses = [];
        }
        else
        {
            var value = new HeaderUnfolder().Unfold(values[0]);
            var parser = new MailAddressParser();
            // Parsing builds a new list, so the handler is reattached below, and no change event
            // is raised.
            _addresses = [.. parser.Parse(value)];
        }

        _addresses.Changed += _addresses_Changed;
    }

    public override List<string> GetHeaderValue()
    {
        switch (RenderMode)
        {
            case AddressHeaderRenderMode.NoHeader:
                return [];
            case AddressHeaderRenderMode.EmptyHeader:
                // Emits a single Boundary.Empty entry only when addresses exist, and nothing
                // otherwise.
                if (_addresses!.Count != 0)
                    return [Boundary.Empty];
                else
                    return [];
            case AddressHeaderRenderMode.Full:
                var list = _addresses!.ConvertAll(RenderAddress);

                return new MultiValuesCommaHeaderHandler(',')
                    .Merge(list);
            default:
                throw new System.NotSupportedException(RenderMode.ToString());
        }
    }

    void _addresses_Changed(object? sender, EventArgs e)
    {
        OnChanged();
    }

    string RenderAddress(MailAddress m)
    {
        // Uses base.RenderMode, not the AddressHeaderRenderMode property declared here.
        return m.Render(base.RenderMode);
    }

    public override string ToString()
    {
        return _addresses!.ToString();
    }
}
