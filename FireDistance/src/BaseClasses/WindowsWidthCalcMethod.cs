/*
 * How windows width is obtained: entered manually or by windows count.
 */
namespace FireDistance.BaseClasses
{
    public enum WindowsWidthCalcMethod
    {
        Manual,
        ByWindowsCount
    }
}
