/*
 * Maps each of the three fire protection options to its Russian display label. Any value outside
 * the declared members, such as a cast integer, throws ArgumentException.
 */
using System;

namespace FireDistance.BaseClasses
{
    public static class FireProtectionSystemExtentions
    {
        public static string ToLocalizedString(this FireProtectionSystem fireProtectionSystem)
        {
            switch (fireProtectionSystem)
            {
                case FireProtectionSystem.None: return "нет";
                case FireProtectionSystem.Watering: return "водяное орошение по СП 5";
                case FireProtectionSystem.Shield: return "противопожарные экраны/шторы";
                default: throw new ArgumentException();
            }
        }
    }
}
