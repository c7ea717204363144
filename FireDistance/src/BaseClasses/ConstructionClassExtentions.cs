/*
 * Gives a construction class its display text, the enum name unchanged.
 */
namespace FireDistance.BaseClasses
{
    public static class ConstructionClassExtentions
    {
        public static string ToLocalizedString(this ConstructionClass constructionClass) => constructionClass.ToString();
    }
}
