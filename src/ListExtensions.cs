/*
 * Shuffles a list in place, walking from the end backwards and swapping each position with a
 * randomly chosen position at or before it.
 */
using System;
using System.Collections.Generic;

public static class ListExtensions
{
    public static void Shuffle<T>(this IList<T> list)
    {
        var n = list.Count;
        var rnd = new Random();
        while (n > 1)
        {
            var k = (rnd.Next(0, n)%n);
            n--;
            var value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
