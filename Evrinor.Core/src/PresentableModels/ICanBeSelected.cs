/*
 * Items with a selection state that can be read and set.
 */
namespace Evrinor.Core.PresentableModels
{
    public interface ICanBeSelected
    {
        bool IsSelected { get; set; }
    }
}
