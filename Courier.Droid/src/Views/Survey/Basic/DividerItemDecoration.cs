using AndroidX.RecyclerView.Widget;

namespace Courier.Droid.Views.Survey.Basic
{
    /// <summary>
    /// Spaces the rows of a list apart by a fixed height.
    /// </summary>
    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public DividerItemDecoration(int height)
        {
            Height = height;
        }

        public int Height { get; }
    }
}
