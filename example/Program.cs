/*
 * Parses the two command-line arguments with Range.Parse and prints each range, their union from
 * Range.Create, their intersection and the first minus the second; any other argument count prints
 * usage and exits with 1.
 */
using System;
using Alririo;
using Range = Alririo.Range;

// Reads two ranges, e.g. "1..5, 9" "3..12", and prints how they combine.
if (args.Length != 2)
{
    Console.Error.WriteLine("usage: example \"<range>\" \"<range>\"   e.g. \"1..5, 9\" \"3..12\"");
    return 1;
}

IRange first = Range.Parse(args[0]), second = Range.Parse(args[1]);
Console.WriteLine($"first:        {first.ToStringSafe()}");
Console.WriteLine($"second:       {second.ToStringSafe()}");
Console.WriteLine($"union:        {Range.Create(first, second).ToStringSafe()}");
Console.WriteLine($"intersection: {new[] { first, second }.Intersect().ToStringSafe()}");
Console.WriteLine($"difference:   {first.Subtract(second).ToStringSafe()}");
return 0;
