/*
 * Bit-flag options; RomanNumbers is the single bit, and Default equals None.
 */
using System;

namespace NaturalComparer
{
    [Flags]
    public enum NaturalComparerOptions
    {
        None = 0,
        RomanNumbers = 1 << 0,
        

        Default = None
    }
}
