/*
 * Declares an unsealed marker attribute whose parameterless constructor stores nothing.
 */
using System;

namespace TorroRex.API.Attributes
{
    public class BasicAuthAttribute : Attribute
    {

        public BasicAuthAttribute()
        {
        }
    }
}
