/*
 * Maps each windows-width method to its Russian label, "enter a value" or "by number of windows".
 * An undefined value throws ArgumentException.
 */
using System;

namespace FireDistance.BaseClasses
{
    public static class WindowsWidthCalcMethodExtentions
    {
        public static string ToLocalizedString(this WindowsWidthCalcMethod calcMethod)
        {
            switch (calcMethod)
            {
                case WindowsWidthCalcMethod.Manual : return "ввести значение";
                case WindowsWidthCalcMethod.ByWindowsCount: return "по количеству окон";
                default: throw new ArgumentException();
            }
        }
    }
}
