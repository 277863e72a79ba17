/*
 * Callbacks for a view model when it becomes visible or invisible.
 */
namespace Evrinor.Core.Interfaces
{
    public interface IActiveViewModel
    {
        void OnMadeVisible();
        void OnMadeInvisible();
    }
}
