namespace EvriNor.Mobile.Core.Models.LifeCycle.Interfaces
{
    /// <summary>
    /// Life-cycle contracts of models. The app imports this namespace; no contract of it is called
    /// yet.
    /// </summary>
    public interface ILifeCycleAware
    {
    }
}
