/*
 * Holds the ALO level's display text as a fixed string.
 */
namespace FeatureAlo
{
    internal static class Strings
    {
        internal static string LocalizedString => "ALO level";
    }
}
