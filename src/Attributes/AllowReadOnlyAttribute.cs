/*
 * Declares an empty sealed marker attribute with no members or state of its own.
 */
using System;

namespace TorroRex.API.Attributes
{
    public sealed class AllowReadOnlyAttribute : Attribute
    {
    }
}
