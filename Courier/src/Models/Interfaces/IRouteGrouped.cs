namespace Courier.Models.Interfaces
{
    /// <summary>
    /// Something that belongs to one route of one company, so uploads can be grouped by both.
    /// </summary>
    public interface IRouteGrouped
    {
        string RouteId { get; }

        string CompanyId { get; }
    }
}
