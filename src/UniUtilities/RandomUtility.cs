using System.Collections.Generic;


namespace UniUtilities
{
  public static class RandomUtility
  {
    #region Lists

    private static System.Random rng = new System.Random ();

    /// <summary>
    /// Walks the list in shuffled order; when index runs past the end the list is reshuffled and
    /// index restarts at 0. Example: Count 3, index 2 returns list[2], then reshuffles and sets
    /// index to 0. An empty list returns default(T).
    /// </summary>
    public static T NextShuffled<T> (this IList<T> list, ref int index)
    {
      // Shuffle and repeat if the index is out of range
      ShuffleAndRepeatIfIndexOutOfRange (list, ref index);

      // Retrieve the element
      T element = default(T);

      // After the first reshuffle index is 0, so this check only fails for an empty list.
      if ((index >= 0) && (index < list.Count))
	element = list [index];

      // Increase the index
      index++;

      // Shuffle and repeat if the index is out of range
      ShuffleAndRepeatIfIndexOutOfRange (list, ref index);

      return (element);
    }

    public static void Shuffle<T>(this IList<T> list)
    {
      int n = list.Count;
      while (n > 1)
	{
	  n--;
	  // k is in 0..n, so an element may stay in place; this keeps every ordering equally likely.
	  int k = rng.Next(n + 1);
	  T item = list[k];
	  list[k] = list[n];
	  list[n] = item;
	}
    }

    /// <summary>
    /// A negative index also triggers a reshuffle.
    /// </summary>
    private static void ShuffleAndRepeatIfIndexOutOfRange<T> (IList<T> list, ref int index)
    {
      if ((index >= 0) && (index < list.Count))
	return;		// Ok, index is valid

      // Shuffle then reinit index
      Shuffle (list);
      index = 0;
    }

    #endregion
  }
}
