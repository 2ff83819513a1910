/*
 * Declares an empty sealed marker attribute that holds no data or behavior.
 */
using System;

namespace TorroRex.API.Attributes
{
    public sealed class AllowGuestAttribute : Attribute
    {
       
    }
}
