/*
 * Lets an object name the image shown for it.
 */
namespace FireDistance.BaseClasses
{
    public interface IImagedObject
    {
        string ImageName { get; }
    }
}
