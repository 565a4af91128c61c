/// <summary>
/// Returns a shallow clone of an array, or shuffles an array in place with Fisher–Yates swaps drawn
/// from the shared RandomUtils generator.
/// </summary>
public static class ArrayUtils
{
    public static T[] GetCopy<T>(T[] array)
    {
        return (T[])array.Clone();
    }

    public static void Shuffle<T>(T[] array)
    {
        int n = array.Length;
        while (n > 1)
        {
            n--;
            int k = RandomUtils.random.Next(n + 1);
            var value = array[k];
            array[k] = array[n];
            array[n] = value;
        }
    }
}
