/*
 * Parses HTML into a tree of nodes and walks that tree with visitors. HtmlTokenizer cuts the
 * string into tag and text HtmlTokens, and Parse hands the tokenizer to `_____00_0._0`, which
 * returns the HtmlRoot. Each node's Visit calls back the matching overload of a `______00_`
 * visitor, so one walk can produce different results. HtmlWriter rebuilds markup from token texts,
 * HtmlTextExtractor builds plain text, and HtmlResourceExtractor rewrites image sources to "cid:"
 * references while collecting resources. HtmlDocument edits the tree in place, and HtmlEntities
 * converts characters to and from character references.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Limilabs.Mail.Utilities.Html;

internal class HtmlDocument
{
    /// <summary>
    /// Set once in the constructor. The edit methods below change the root's descendants in place
    /// and never replace the root itself.
    /// </summary>
    readonly HtmlRoot _root;
    public HtmlRoot Root
    {
        get { return _root; }
    }
    public HtmlDocument(HtmlRoot root)
    {
        _root = root;
    }
    public static HtmlDocument Parse(string html)
    {
        return new HtmlDocument(new _____00_0()._0(new HtmlTokenizer(html)));
    }
    /// <summary>
    /// Root.__ finds a node and returns `head` through its out parameter, and a second lookup under
    /// that node returns `_body`. Then the found node in `_body` and everything after it move, in
    /// order, into head's list just after `_basefont`.
    /// </summary>
    public void MoveMisplacedNodes()
    {
        __00000_00 head;
        __00000_00 _basefont = Root.__("", out head);
        if (_basefont != null)
        {
            __00000_00 _body;
            __00000_00 _basefont_in_body = _basefont.__("", out _body);
            if (_basefont_in_body != null)
            {
                int _head_index = head.__0_0.IndexOf(_basefont);
                int _body_index = _body.__0_0.IndexOf(_basefont_in_body);
                int _delta = 0;
                // Remove shrinks the list, so `_body_index` always points at the next node to
                // move, and the loop stops when the list is cut down to that length. For example,
                // with index 1 in a list of 3, body[1] and then the former body[2] go to head
                // positions index+1 and index+2.
                while (_body_index < _body.__0_0.Count)
                {
                    HtmlNode _node = _body.__0_0[_body_index];
                    head.__0_0.Insert((_head_index + (_delta + 1)), _node);
                    _body.__0_0.Remove(_node);
                    _delta++;
                }
            }
        }
    }
    /// <summary>
    /// Returns the first non-empty attribute value found among the nodes from `_base.__0`, in
    /// document order. Failing that, it tries the content of nodes that pass the `__0__00___._0`
    /// test, parsed by a `__0000____` helper, and finally an attribute of the node from the second
    /// Root._0 lookup.
    /// </summary>
    public string GetCharset()
    {
        string _href = null;
        __00000_00 _base = Root._0("");
        if (_base != null)
        {
            foreach (__00000_00 printable in _base.__0(""))
            {
                _href = printable.__00("");
                if (!string.IsNullOrEmpty(_href))
                {
                    return _href;
                }
                if (__0__00___._0(printable.__00(""), ""))
                {
                    string _content = printable.__00("");
                    if (!string.IsNullOrEmpty(_content))
                    {
                        __0000____ _helper = new __0000____();
                        ((__0000_0__)_helper)._0(_content);
                        _href = _helper[""];
                        if (!string.IsNullOrEmpty(_href))
                        {
                            return _href;
                        }
                    }
                }
            }
        }
        // If this node is missing, the method returns whatever the loop last left in `_href`,
        // which can be an empty string instead of null.
        __00000_00 _title = Root._0("");
        if (_title != null)
        {
            _href = _title.__00("");
        }
        return _href;
    }
    /// <summary>
    /// Removes some nodes from the head, rewrites the content of others, calls ___0 on a second
    /// node and finally guarantees that a head node exists with a new first child.
    /// </summary>
    public void NormalizeHead()
    {
        __00000_00 _head = Root._0("");
        if (_head != null)
        {
            foreach (__00000_00 _meta in _head.__0(""))
            {
                if (_meta.__00("") != null)
                {
                    // There is no continue, so a node removed here still goes through the content
                    // check below.
                    _head.__0_0.Remove(_meta);
                }
                if (__0__00___._0(_meta.__00(""), ""))
                {
                    string _content = _meta.__00("");
                    if (!string.IsNullOrEmpty(_content))
                    {
                        __0000____ contentType = new __0000____();
                        ((__0000_0__)contentType)._0(_content);
                        // One key of the parsed header is set to null before the values are read
                        // back. When no values remain, ___0 is called on the node, and otherwise
                        // the first value is written back with __0_.
                        contentType[""] = null;
                        List<string> values = contentType.GetHeaderValue();
                        if (values.Count == 0)
                        {
                            _meta.___0("");
                        }
                        else
                        {
                            _meta.__0_("", values[0]);
                        }
                    }
                }
            }
        }
        __00000_00 _base = Root._0("");
        if (_base != null && _base.__00("") != null)
        {
            _base.___0("");
        }
        // A head node made here gets both an opening token and a `__00_` token, so writers emit a
        // complete pair, and it goes first in the root's list.
        if (_head == null)
        {
            _head = new __00000_00(HtmlToken.CreateTag(""))
            {
                __00_ = HtmlToken.CreateTag("")
            };
            Root.__0_0.Insert(0, _head);
        }
        // This runs on every call, so normalizing twice inserts two such children.
        _head.__0_0.Insert(0, new __00000_00(HtmlToken.CreateTag("")));
    }
}

internal class HtmlEntities
{
    /// <summary>
    /// Character-to-name map used by Encode. It is filled from the name map so that both directions
    /// share one table.
    /// </summary>
    static readonly Dictionary<char, string> _charToEntity = new Dictionary<char, string>();
    static readonly Dictionary<string, char> _entityToChar = new Dictionary<string, char>();
    /// <summary>
    /// Runs once, before first use. A character listed under two names throws here, and the runtime
    /// then reports it as a TypeInitializationException each time the class is used.
    /// </summary>
    static HtmlEntities()
    {
        _entityToChar = ParseEntities(new __0___0__0("")._0());
        foreach (KeyValuePair<string, char> entry in _entityToChar)
        {
            if (_charToEntity.ContainsKey(entry.Value))
            {
                throw new Exception(@"""" + entry.Value + @"""");
            }
            _charToEntity.Add(entry.Value, entry.Key);
        }
    }

    /// <summary>
    /// Each line is split at its first comma: the text before it is the name and the first
    /// character after it is the value. For example, "name,cd" gives name "name" and character 'c'.
    /// A line with no comma, or with nothing after the comma, throws IndexOutOfRangeException, and
    /// a repeated name makes Add throw.
    /// </summary>
    static Dictionary<string, char> ParseEntities(IEnumerable<string> lines)
    {
        Dictionary<string, char> result = new Dictionary<string, char>();
        foreach (string item in lines)
        {
            string[] parts = item.Split(new char[] { ',' }, 2);
            result.Add(parts[0], parts[1][0]);
        }
        return result;
    }

    /// <summary>
    /// Works on single UTF-16 code units. Only characters with a map entry are replaced by
    /// &amp;name;, everything else is copied, and null input gives null.
    /// </summary>
    public string Encode(string text)
    {
        if (text == null) return null;
        StringBuilder result = new StringBuilder();
        foreach (char character in text)
        {
            if (_charToEntity.TryGetValue(character, out string entity))
            {
                result.Append("&");
                result.Append(entity);
                result.Append(";");
            }
            else
            {
                result.Append(character);
            }
        }
        return result.ToString();
    }

    public string Decode(string text)
    {
        if (text == null) return null;
        // Matches decimal (&#65;), hex (&#x41;) and named references. The named form needs at
        // least two characters, so "&a;" never matches and stays as it is. The regex is rebuilt on
        // every call.
        Regex regex = new Regex("&(?:#(\\d+)|#[xX]([\\da-fA-F]+)|([_A-Za-z][-0-9A-Z_a-z]+));");
        text = regex.Replace(text, ReplaceEntity);
        return new StringBuilder(text).ToString();
    }

    /// <summary>
    /// The three groups are alternatives, so exactly one succeeds for any match of the regex above.
    /// The final throw is reached only if that regex changes.
    /// </summary>
    static string ReplaceEntity(Match match)
    {
        Group decimalGroup = match.Groups[1];
        Group hexGroup = match.Groups[2];
        Group nameGroup = match.Groups[3];
        if (decimalGroup.Success)
        {
            return CodePoint(decimalGroup.Value, System.Globalization.NumberStyles.Integer, match.Value);
        }
        if (hexGroup.Success)
        {
            return CodePoint(hexGroup.Value, System.Globalization.NumberStyles.HexNumber, match.Value);
        }
        if (nameGroup.Success)
        {
            string name = nameGroup.Value;
            if (_entityToChar.ContainsKey(name))
            {
                return _entityToChar[name].ToString();
            }
            // An unknown name is rebuilt from its parts, which reproduces the matched text.
            return @"&" + name + @";";
        }
        throw new Exception();
    }

    // A number that is no code point is left as written, as an unknown name is.
    static string CodePoint(string number, System.Globalization.NumberStyles style, string reference)
    {
        int code;
        // Digits that overflow int, such as "&#99999999999;", make TryParse fail and are also left
        // as written.
        if (!int.TryParse(number, style, System.Globalization.CultureInfo.InvariantCulture, out code) || code > 0x10FFFF)
            return reference;
        // Values above 0xFFFF become a surrogate pair, for example 0x1F600 gives two chars.
        // Anything lower, including 0xD800 to 0xDFFF, becomes a single cast char.
        return code > 0xFFFF ? char.ConvertFromUtf32(code) : ((char)code).ToString();
    }
}

/// <summary>
/// Keeps the raw text exactly as read. Name, Attributes and the three flags are filled only by
/// CreateTag, so a text token has a null Name and all flags false.
/// </summary>
internal class HtmlToken
{
    string _text;
    public string Text
    {
        get { return _text; }
        // Writers emit Text, so changing it here changes what is written out.
        internal set { _text = value; }
    }
    string _name;
    public string Name
    {
        get { return _name; }
        private set { _name = value; }
    }
    string _attributes;
    public string Attributes
    {
        get { return _attributes; }
        private set { _attributes = value; }
    }
    bool _isTag;
    public bool IsTag
    {
        get { return _isTag; }
        private set { _isTag = value; }
    }
    bool _isClosing;
    public bool IsClosing
    {
        get { return _isClosing; }
        private set { _isClosing = value; }
    }
    bool _isOpening;
    public bool IsOpening
    {
        get { return _isOpening; }
        private set { _isOpening = value; }
    }
    private HtmlToken(string text)
    {
        Text = text;
    }

    public static HtmlToken CreateText(string text)
    {
        __0__00_00.__00(text, "");
        return new HtmlToken(text);
    }

    /// <summary>
    /// Content is trimmed, and one character is dropped from each end when the marker tests pass.
    /// The name is then parsed from what remains.
    /// </summary>
    public static HtmlToken CreateTag(string text)
    {
        __0__00_00._0(text, "");
        HtmlToken token = new HtmlToken(text);
        token.IsTag = true;
        string content = text.Trim();
        if (content.StartsWith(""))
        {
            content = content.Substring(1);
        }
        if (content.EndsWith(""))
        {
            content = content.Substring(0, content.Length - 1);
        }
        content = content.Trim();
        ParseName(token, content);
        token.IsClosing = content.StartsWith("");
        // A tag counts as opening only when it is not closing, does not end with the marker and
        // its name fails `__00000__0.___`. Self-closing and closing tags are therefore never
        // opening.
        token.IsOpening = !token.IsClosing && !content.EndsWith("") && !__00000__0.___(token.Name);
        return token;
    }

    /// <summary>
    /// Name is always stored in lowercase and compared ordinally, so callers must pass a lowercase
    /// name. A self-closing tag also counts as a start.
    /// </summary>
    public bool IsStartOf(string name)
    {
        return IsTag && !IsClosing && Name == name;
    }

    /// <summary>
    /// Only this token's flags are checked, and `other` just supplies the name, so other may be any
    /// kind of token.
    /// </summary>
    public bool IsClosingFor(HtmlToken other)
    {
        return IsTag && IsClosing && Name == other.Name;
    }

    /// <summary>
    /// CR, LF and tab become spaces, then all leading and trailing slashes are trimmed before
    /// splitting at the first space. For example, "/Div\tclass=x" gives name "div" and attributes
    /// "class=x", and "a  b" keeps " b" with its leading space. With no space, Attributes stays
    /// null.
    /// </summary>
    public static void ParseName(HtmlToken token, string content)
    {
        string[] parts = content.Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ').Trim().TrimStart('/').TrimEnd('/').Trim().Split(new char[] { ' ' }, 2);
        token.Name = parts[0].ToLowerInvariant();
        if (parts.Length == 2)
        {
            token.Attributes = parts[1];
        }
    }

    public override string ToString()
    {
        return Text;
    }
}

internal class HtmlTokenizer
{
    static string _commentStart = "";
    static string _cdataStart = "";
    /// <summary>
    /// The loops run while `_0()` returns true and read `___0` as the current character each time.
    /// </summary>
    readonly __00_0_ _reader;
    readonly StringBuilder _buffer;
    bool _inTag;
    bool _inSingleQuotes;
    bool _inDoubleQuotes;
    /// <summary>
    /// Set by '=' inside a tag and cleared by the closing quote. Reset does not clear it.
    /// </summary>
    bool _inAttributeValue;
    public HtmlTokenizer(string html)
    {
        _reader = new __00_0_(html);
        _buffer = new StringBuilder();
    }

    /// <summary>
    /// A '&lt;' outside quotes flushes the buffer as a token and starts a new buffer that begins
    /// with '&lt;'. While the buffer is empty, that flush yields null and scanning goes on. A
    /// second '&lt;' inside an open tag flushes the first part as its own tag, so "&lt;a &lt;b&gt;"
    /// gives "&lt;a " and "&lt;b&gt;".
    /// </summary>
    public HtmlToken NextToken()
    {
        HtmlToken token = null;
        while (_reader._0())
        {
            if (!IsInQuotes() && IsLessThan())
            {
                token = CreateToken();
                Reset(true);
            }
            // The character is appended before the '>' test, so the '>' ends up in the tag's text.
            _buffer.Append(_reader.___0);
            if (_inTag)
            {
                // Quotes are tracked only after '=', and each quote kind toggles only when the
                // other is not open. A quoted value may hold '>' without ending the tag.
                if (_inAttributeValue)
                {
                    if (IsSingleQuote() && !_inDoubleQuotes)
                    {
                        _inSingleQuotes = !_inSingleQuotes;
                        if (!_inSingleQuotes)
                            _inAttributeValue = false;
                    }
                    if (IsDoubleQuote() && !_inSingleQuotes)
                    {
                        _inDoubleQuotes = !_inDoubleQuotes;
                        if (!_inDoubleQuotes)
                            _inAttributeValue = false;
                    }
                }
                else if (IsEquals())
                {
                    _inAttributeValue = true;
                }
                if (!IsInQuotes() && IsGreaterThan())
                {
                    token = CreateToken();
                    Reset(false);
                }
                // Once this test passes on the buffer and the comment marker, the rest is read raw
                // up to the end marker, so quotes and '>' inside it have no effect.
                if (__0____000.__0(_buffer, _commentStart))
                {
                    ReadUntil("");
                    token = CreateToken();
                    Reset(false);
                }
                if (__0____000.__0(_buffer, _cdataStart))
                {
                    ReadUntil("");
                    token = CreateToken();
                    Reset(false);
                }
            }
            if (token != null)
            {
                return token;
            }
        }
        // At end of input the leftover buffer becomes a token. Once that buffer is empty and no
        // tag is open, the result is null, which ends Tokenize.
        token = CreateToken();
        Reset(false);
        return token;
    }

    bool IsInQuotes()
    {
        return _inSingleQuotes || _inDoubleQuotes;
    }

    /// <summary>
    /// Appends characters until the `__0____000._0` test passes on the buffer. If the input ends
    /// first, the whole remainder stays in the buffer and becomes the token.
    /// </summary>
    void ReadUntil(string end)
    {
        while (_reader._0())
        {
            _buffer.Append(_reader.___0);
            if (__0____000._0(_buffer, end))
            {
                break;
            }
        }
    }

    /// <summary>
    /// Leaves the buffer and `_inAttributeValue` alone. The buffer is cleared only in CreateToken.
    /// </summary>
    void Reset(bool inTag)
    {
        _inTag = inTag;
        _inSingleQuotes = false;
        _inDoubleQuotes = false;
    }

    /// <summary>
    /// Always empties the buffer. It returns null only when it is outside a tag and has no text.
    /// </summary>
    HtmlToken CreateToken()
    {
        HtmlToken token = null;
        if (_inTag)
        {
            token = HtmlToken.CreateTag(_buffer.ToString());
        }
        else if (_buffer.Length > 0)
        {
            token = HtmlToken.CreateText(_buffer.ToString());
        }
        _buffer.Length = 0;
        return token;
    }

    public List<HtmlToken> Tokenize()
    {
        List<HtmlToken> tokens = new List<HtmlToken>();
        HtmlToken item;
        while ((item = NextToken()) != null)
        {
            tokens.Add(item);
        }
        return tokens;
    }

    bool IsEquals()
    {
        return IsCurrent('=');
    }

    bool IsSingleQuote()
    {
        return IsCurrent('\'');
    }

    bool IsDoubleQuote()
    {
        return IsCurrent('"');
    }

    bool IsLessThan()
    {
        return IsCurrent('<');
    }

    bool IsGreaterThan()
    {
        return IsCurrent('>');
    }

    bool IsCurrent(char character)
    {
        return _reader.___0 == character;
    }
}

/// <summary>
/// Emits each token's Text verbatim, so the output reproduces the parsed input apart from tree
/// edits. Specialised node types are routed to the element overload and written the same way.
/// </summary>
internal class HtmlWriter : ______00_
{
    readonly StringBuilder _output = new StringBuilder();

    public void Visit(__00000_0_ text)
    {
        Write(text.Token);
    }

    public void Visit(HtmlAnchor anchor)
    {
        Visit((__00000_00)anchor);
    }

    public void Visit(HtmlLineBreak lineBreak)
    {
        Visit((__00000_00)lineBreak);
    }

    public void Visit(HtmlListItem listItem)
    {
        Visit((__00000_00)listItem);
    }

    public void Visit(HtmlImage image)
    {
        Visit((__00000_00)image);
    }

    /// <summary>
    /// The element's own token comes first, then its children in order, then the `__00_` token if
    /// there is one.
    /// </summary>
    public void Visit(__00000_00 element)
    {
        Write(element.Token);
        element.__0_0.ForEach(VisitChild);
        if (element.__00_ != null)
        {
            Write(element.__00_);
        }
    }

    /// <summary>
    /// Only the children are written. The root's own tokens never reach the output.
    /// </summary>
    public void Visit(HtmlRoot root)
    {
        root.__0_0.ForEach(VisitRootChild);
    }

    void Write(HtmlToken token)
    {
        _output.Append(token.Text);
    }

    void VisitChild(HtmlNode node)
    {
        node.Visit(this);
    }

    void VisitRootChild(HtmlNode node)
    {
        node.Visit(this);
    }

    /// <summary>
    /// Output accumulates across Visit calls, so reusing a writer appends to the earlier text.
    /// </summary>
    public override string ToString()
    {
        return _output.ToString();
    }
}

/// <summary>
/// Holds either a FileName or Data with ContentType, depending on which path in the resource
/// extractor created it.
/// </summary>
internal class HtmlLinkedResource
{
    string _contentId;
    public string ContentId
    {
        get { return _contentId; }
        set { _contentId = value; }
    }
    string _fileName;
    public string FileName
    {
        get { return _fileName; }
        set { _fileName = value; }
    }
    string _contentType;
    public string ContentType
    {
        get { return _contentType; }
        set { _contentType = value; }
    }
    byte[] _data;
    public byte[] Data
    {
        get { return _data; }
        set { _data = value; }
    }
}

/// <summary>
/// Walks the whole tree but acts only on images. Each converted image gets a fresh content id, and
/// a resource is added to Resources for it.
/// </summary>
internal class HtmlResourceExtractor : ______00_
{
    readonly Limilabs.Mail.LoadHtmlConfiguration _configuration;
    readonly List<HtmlLinkedResource> _resources;
    public List<HtmlLinkedResource> Resources
    {
        get { return _resources; }
    }
    public HtmlResourceExtractor(Limilabs.Mail.LoadHtmlConfiguration configuration)
    {
        _configuration = configuration;
        _resources = new List<HtmlLinkedResource>();
    }

    public void Visit(__00000_0_ text)
    {
    }

    public void Visit(__00000_00 element)
    {
        element.__0_0.ForEach(VisitChild);
    }

    public void Visit(HtmlRoot root)
    {
        Visit((__00000_00)root);
    }

    public void Visit(HtmlAnchor anchor)
    {
        Visit((__00000_00)anchor);
    }

    public void Visit(HtmlLineBreak lineBreak)
    {
        Visit((__00000_00)lineBreak);
    }

    public void Visit(HtmlListItem listItem)
    {
        Visit((__00000_00)listItem);
    }

    /// <summary>
    /// Children of an image are not visited. Sources that pass IsContentId stay unchanged. When
    /// ConvertDataUris is off but ConvertLocalPaths is on, a data URI goes to the file lookup
    /// instead. The source is rewritten only when a resource was produced.
    /// </summary>
    public void Visit(HtmlImage image)
    {
        string _source = image.Source;
        if (_source == null) return;
        _source = _source.Trim();
        HtmlLinkedResource _attachment = null;
        if (!IsContentId(_source))
        {
            if (_configuration.ConvertDataUris && ___0_0000_._0(_source))
            {
                _attachment = CreateFromDataUri(_source);
            }
            else if (_configuration.ConvertLocalPaths)
            {
                _attachment = CreateFromFile(_source);
            }
        }
        if (_attachment != null)
        {
            image.Source = ("cid:") + _attachment.ContentId;
            Resources.Add(_attachment);
        }
    }

    public HtmlLinkedResource CreateFromFile(string path)
    {
        path = StripFilePrefix(path);
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        // Path.Combine returns `path` itself when it is rooted, so absolute paths ignore
        // RootFolder. A null RootFolder makes it throw.
        string _fullPath = Path.Combine(_configuration.RootFolder, path);
        // Only the name is recorded, so the file is not read here and must still exist when it is
        // read later.
        if (File.Exists(_fullPath))
        {
            return new HtmlLinkedResource()
            {
                ContentId = NewContentId(),
                FileName = _fullPath
            };
        }
        return null;
    }

    HtmlLinkedResource CreateFromDataUri(string source)
    {
        // The result of `___0_0000_.__` is used without a null check.
        ___0_0000_ dataUri = ___0_0000_.__(source);
        return new HtmlLinkedResource()
        {
            ContentId = NewContentId(),
            Data = dataUri.__00,
            ContentType = dataUri.__0_
        };
    }

    string NewContentId()
    {
        // A new GUID on every call, so the same file referenced by two images becomes two
        // resources.
        return Guid.NewGuid().ToString() + "";
    }

    bool IsContentId(string source)
    {
        return __0__00___.__(source, "");
    }

    string StripFilePrefix(string path)
    {
        if (__0__00___.__(path, ""))
        {
            path = path.Substring("".Length);
        }
        return path;
    }

    void VisitChild(HtmlNode node)
    {
        node.Visit(this);
    }
}

/// <summary>
/// Collects readable text from the tree. Spaces and line breaks are queued as pending flags and
/// written only just before the next real text, which collapses runs of whitespace.
/// </summary>
internal class HtmlTextExtractor : ______00_
{
    readonly StringBuilder _text;
    bool _lineBreakPending;
    bool _spacePending;
    /// <summary>
    /// True only until the first non-empty append, so it suppresses only a line break at the very
    /// start of the output.
    /// </summary>
    bool _atLineStart = true;
    public HtmlTextExtractor()
    {
        _text = new StringBuilder();
    }

    public HtmlTextExtractor(int capacity)
    {
        _text = new StringBuilder(capacity);
    }

    /// <summary>
    /// Leading and trailing spaces are recorded before `__0____0_0.__00` normalises the text. Text
    /// that normalises to empty only queues a space. A pending line break takes precedence over a
    /// space, and no space is added after a newline. For example, "a " followed by " b" gives "a
    /// b".
    /// </summary>
    void Append(string text)
    {
        // Only the space character is tested here, not tabs or newlines.
        bool _startsWithWhiteSpace = text.StartsWith(" ");
        bool _endsWithWhiteSpace = text.EndsWith(" ");
        text = __0____0_0.__00(text);
        if (string.IsNullOrEmpty(text))
        {
            _spacePending = true;
            return;
        }
        if (_lineBreakPending)
        {
            if (!_atLineStart)
                _text.Append("\r\n");
        }
        else if ((_spacePending | _startsWithWhiteSpace) && _text.Length > 0 && _text[^1] != '\n')
        {
            _text.Append(" ");
        }
        _text.Append(text);
        _atLineStart = false;
        _lineBreakPending = false;
        _spacePending = _endsWithWhiteSpace;
    }

    public void Visit(__00000_0_ text)
    {
        Append(text._0());
    }

    public void Visit(__00000_00 element)
    {
        HandleToken(element.Token);
        element.__0_0.ForEach(VisitElementChild);
        if (element.__00_ != null)
        {
            HandleToken(element.__00_);
        }
    }

    public void Visit(HtmlRoot root)
    {
        root.__0_0.ForEach(VisitRootChild);
    }

    /// <summary>
    /// A null token is ignored. Both tests may pass for one name, and then a line break and a space
    /// are both pending.
    /// </summary>
    void HandleToken(HtmlToken token)
    {
        if (token == null) return;
        if (__00000__0.__0(token.Name))
        {
            _lineBreakPending = true;
        }
        if (__00000__0.__(token.Name))
        {
            _spacePending = true;
        }
    }

    /// <summary>
    /// The closing form is ignored. Otherwise CRLF is written at once, without checking the pending
    /// flags, and then the `__00_` token is handled. Children are not visited.
    /// </summary>
    public void Visit(HtmlLineBreak lineBreak)
    {
        if (lineBreak.Token.IsClosing) return;
        _text.Append("\r\n");
        HandleToken(lineBreak.__00_);
    }

    /// <summary>
    /// The anchor's own tokens do not queue breaks or spaces. Its text comes first, then the href
    /// in parentheses unless it starts with "javascript" in any case. A space appears before the
    /// parenthesis only if the pending rules in Append add one.
    /// </summary>
    public void Visit(HtmlAnchor anchor)
    {
        anchor.__0_0.ForEach(VisitAnchorChild);
        string _href = anchor.GetHref();
        if (!string.IsNullOrEmpty(_href) && !_href.ToLowerInvariant().StartsWith("javascript"))
        {
            Append(string.Format("({0})", _href));
        }
    }

    public void Visit(HtmlListItem listItem)
    {
        HandleToken(listItem.Token);
        Append("");
        listItem.__0_0.ForEach(VisitListItemChild);
        HandleToken(listItem.__00_);
    }

    /// <summary>
    /// Alt text is shown in square brackets. Without it, the fixed letter below stands in for the
    /// image.
    /// </summary>
    public void Visit(HtmlImage image)
    {
        string _displayText = image.AltText;
        if (!string.IsNullOrEmpty(_displayText))
        {
            Append(string.Format("[{0}]", _displayText));
            return;
        }
        Append("I");
    }

    void VisitElementChild(HtmlNode node)
    {
        node.Visit(this);
    }

    void VisitRootChild(HtmlNode node)
    {
        node.Visit(this);
    }

    void VisitAnchorChild(HtmlNode node)
    {
        node.Visit(this);
    }

    void VisitListItemChild(HtmlNode node)
    {
        node.Visit(this);
    }

    public override string ToString()
    {
        return _text.ToString();
    }
}

internal class HtmlAnchor : __00000_00
{
    public HtmlAnchor(HtmlToken token) : base(token)
    {
    }

    public string GetHref()
    {
        return __00("");
    }

    /// <summary>
    /// Overriding in each subclass makes the compiler pick the visitor overload for that type. This
    /// is what routes anchors, images, list items and line breaks to their own handlers.
    /// </summary>
    public override void Visit(______00_ visitor)
    {
        visitor.Visit(this);
    }
}

internal class HtmlLineBreak : __00000_00
{
    public HtmlLineBreak(HtmlToken token) : base(token)
    {
    }

    public override void Visit(______00_ visitor)
    {
        visitor.Visit(this);
    }
}

internal class HtmlRoot : __00000_00
{
    public HtmlRoot(HtmlToken token) : base(token)
    {
    }

    public override void Visit(______00_ visitor)
    {
        visitor.Visit(this);
    }
}

/// <summary>
/// The token is fixed at construction, and subclasses differ only in which visitor overload they
/// call.
/// </summary>
internal abstract class HtmlNode
{
    readonly HtmlToken _token;
    public abstract void Visit(______00_ visitor);
    public HtmlToken Token
    {
        get
        {
            return _token;
        }
    }
    protected HtmlNode(HtmlToken token)
    {
        _token = token;
    }
}

internal class HtmlNodeFactory
{
    /// <summary>
    /// The lowercase Name is compared with each literal in turn, and the first equal one picks the
    /// subclass. Other tags become a plain `__00000_00`, and every non-tag token becomes a
    /// `__00000_0_`.
    /// </summary>
    public HtmlNode Create(HtmlToken token)
    {
        if (token.IsTag)
        {
            string name = token.Name;
            if (name == "")
                return new HtmlRoot(token);
            if (name == "")
                return new HtmlLineBreak(token);
            if (name == "")
                return new HtmlAnchor(token);
            if (name == "")
                return new HtmlListItem(token);
            if (name == "")
                return new HtmlImage(token);
            return new __00000_00(token);
        }
        return new __00000_0_(token);
    }
}

internal class HtmlImage : __00000_00
{
    public string Source
    {
        get { return __00(""); }
        // Writes through `__0_`, which is the change the resource extractor relies on when it
        // swaps in a "cid:" reference.
        set { __0_("", value); }
    }
    public string AltText
    {
        get { return __00(""); }
    }

    public HtmlImage(HtmlToken token) : base(token)
    {
    }

    public override void Visit(______00_ visitor)
    {
        visitor.Visit(this);
    }
}

internal class HtmlListItem : __00000_00
{
    public HtmlListItem(HtmlToken token) : base(token)
    {
    }

    public override void Visit(______00_ visitor)
    {
        visitor.Visit(this);
    }
}
