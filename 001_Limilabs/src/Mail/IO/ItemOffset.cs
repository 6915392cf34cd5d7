/*
 * Pairs a ___000_0__ item with an int offset, both read-only.
 */
namespace Mail.IO;

struct ItemOffset(___000_0__ item, int offset)
{
    public readonly ___000_0__ Item = item;

    public readonly int Offset = offset;
}
