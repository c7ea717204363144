namespace FireDistance.BaseClasses
{
    /// <summary>
    /// A neighbouring building: a building that stands beside the facade under calculation.
    /// </summary>
    public interface INeighbour : IBuilding
    {
    }
}
