namespace Courier.Models.Synchronisation.Interfaces
{
    /// <summary>
    /// Says which screen follows the synchronisation.
    /// </summary>
    public interface ISynchronisationParameters
    {
    }
}
