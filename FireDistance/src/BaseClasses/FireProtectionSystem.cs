/*
 * Fire protection choices: none, watering, or shield.
 */
namespace FireDistance.BaseClasses
{
    public enum FireProtectionSystem
    {
        None,
        Watering,
        Shield
    }
}
