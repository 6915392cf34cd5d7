/*
 * Lists lowercased header names, the first word of each resource entry, that
 * AutomaticHeadersRemover treats as managed.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Mail;

class ManagedByMailBuilder {
    public static readonly List<string> Headers = new HeaderNamesExtractor("resources").Extract().
        ConvertAll(x => x.Split(new[] {' ', '\t'}, 2)[0]).
        ConvertAll(x => x.ToLowerInvariant());
}
