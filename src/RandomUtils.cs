/*
 * Holds one shared System.Random, created once, that ArrayUtils.Shuffle draws from.
 */
using System;

public static class RandomUtils
{
    public static readonly System.Random random = new System.Random ();
}
