/*
 * Base view holder for reactive view models that either wraps an existing view or inflates a
 * layout for the given parent.
 */
using Android.Views;
using ReactiveUI;
using ReactiveUI.AndroidX;

namespace Courier.Droid.Views
{
    public class BaseViewHolder<TViewModel> : ReactiveRecyclerViewViewHolder<TViewModel>
        where TViewModel : class, IReactiveObject
    {
        protected BaseViewHolder(View view) : base(view)
        {
        }

        /// <summary>
        /// Inflating with attachToRoot false lets the parent supply layout params while
        /// RecyclerView attaches the view itself.
        /// </summary>
        protected BaseViewHolder(ViewGroup parent, int layout) : base(
            LayoutInflater.From(parent.Context)
                .Inflate(layout, parent, false))
        {
        }
    }
}
