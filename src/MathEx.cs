/*
 * Forwards to Math.DivRem: returns a / b, remainder in result.
 */
using System;

namespace Alririo
{
    public static class MathEx
    {
        public static int DivRem(int a, int b, out int result) => Math.DivRem(a, b, out result);
    }
}
