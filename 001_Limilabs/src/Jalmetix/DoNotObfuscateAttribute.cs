/*
 * Member-less marker attribute that may only be applied to classes.
 */
using System;

namespace Jalmetix
{
    [AttributeUsage(AttributeTargets.Class)]
    internal class DoNotObfuscateAttribute : Attribute
    {
    }
}
