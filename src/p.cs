
/// <summary>
/// Returns entry i of a fixed nine-entry table; an index outside 0 to 8 throws
/// IndexOutOfRangeException.
/// </summary>
internal static class p
{
    private static readonly int[] t = new int[] { 1, 0, 2, 0, 5, 5, 4, 5, 4 };

    internal static int bl(int i)
    {
        return t[i];
    }
}
