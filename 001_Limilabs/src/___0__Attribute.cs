using System;

/// <summary>
/// The expected IL size of a class's methods, which the code-size checks (CodeSizeCheck) compare
/// with the size found at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface | AttributeTargets.Enum, Inherited = false)]
internal class ___0__ : Attribute
{
    public readonly int _0;

    public ___0__(int size)
    {
        _0 = size;
    }
}
