/*
 * Internal empty class with only a parameterless constructor.
 */
using System;

namespace Renvavex.Generic.Enum
{
    internal class Identifier
    {
        public Identifier()
        {
        }
    }
}
