/*
 * Scales Random.NextDouble into [min, max), max defaulting to 1.0.
 */
using System;

namespace Alririo
{
    public static class RandomExtensions
    {
        public static double NextDouble(this Random random, double min, double max = 1.0) =>
            random.NextDouble() * (max - min) + min;
    }
}
