/*
 * Gives a fire resistance degree its display text, the Roman numeral.
 */
namespace FireDistance.BaseClasses
{
    public static class FireResistanceExtentions
    {
        public static string ToLocalizedString(this FireResistance fireResistance) => fireResistance.ToString();
    }
}
