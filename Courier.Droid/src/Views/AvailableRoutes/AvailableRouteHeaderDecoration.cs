/*
 * Draws a sticky group header over the top of a RecyclerView. On each frame it asks the listener
 * for the header view model of the first visible row and paints a cached header view at the top of
 * the list. It then finds the row lying under the bottom edge of that header. If that row starts a
 * new group, a second cached header for the next group is painted at that row's own top, so the
 * two headers meet as the groups scroll. Both header views are built off-screen, so FixLayoutSize
 * must measure and lay them out before they can be drawn.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Courier.ViewModels;
using static Android.Views.View;

namespace Courier.Droid.Views.AvailableRoutes
{
    public class AvailableRouteHeaderDecoration : RecyclerView.ItemDecoration
    {
        /// <summary>
        /// Supplies, for each adapter position, the header view model of that item's group and
        /// whether the item starts a group.
        /// </summary>
        private readonly IStickyHeaderInterface _listener;

        /// <summary>
        /// Cached off-screen views reused across frames. They are repopulated only when the view
        /// model reference changes, so scrolling within one group does no rebinding.
        /// </summary>
        private AvailableRoutesHeaderView _header;
        private AvailableRoutesHeaderView _secondHeader;

        public AvailableRouteHeaderDecoration(IStickyHeaderInterface listener)
        {
            _listener = listener;
        }

        /// <summary>
        /// OnDrawOver runs after the rows are drawn, so the headers paint on top of them.
        /// </summary>
        public override void OnDrawOver(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            base.OnDrawOver(c, parent, state);
            // Child 0 is the top-most visible row, and its group decides the pinned header. An
            // empty list, an unbound row or a null view model ends drawing with nothing pinned.
            var topChild = parent.GetChildAt(0);
            if (topChild == null)
            {
                return;
            }
            var topChildPosition = parent.GetChildAdapterPosition(topChild);
            if (topChildPosition == RecyclerView.NoPosition)
            {
                return;
            }
            var headerViewModel = GetViewModelForItem(topChildPosition);
            if (headerViewModel == null)
            {
                return;
            }

            if (_header == null)
            {
                _header = CreateHeader(parent, headerViewModel);
            }
            else if (_header.ViewModel != headerViewModel)
            {
                // Repopulating can change the header's content size, so it is measured and laid
                // out again before drawing.
                _header.Populate(headerViewModel);
                FixLayoutSize(parent, _header);
            }
            DrawHeader(c, _header);
            // The pinned header starts at y 0, so its Bottom equals its height; for example, a 120
            // px header makes 120 the point checked against the rows.
            var contactPoint = _header.Bottom;
            var childInContact = GetChildInContact(parent, contactPoint);

            if (childInContact == null)
            {
                return;
            }
            var nextPointPosition = parent.GetChildAdapterPosition(childInContact);
            // The row under the header must differ from the top row and must start a group. For
            // example, with a 120 px header, a group's first row whose top has scrolled up to 80
            // gets the next header drawn at 80, covering the lower 40 px of the pinned one.
            if (childInContact != topChild && nextPointPosition != RecyclerView.NoPosition && _listener.IsHeader(nextPointPosition))
            {
                var nextHeaderViewModel = GetViewModelForItem(nextPointPosition);
                if (nextHeaderViewModel != null)
                {
                    if (_secondHeader == null)
                    {
                        _secondHeader = CreateHeader(parent, nextHeaderViewModel);
                    }
                    else if (_secondHeader.ViewModel != nextHeaderViewModel)
                    {
                        _secondHeader.Populate(nextHeaderViewModel);
                        FixLayoutSize(parent, _secondHeader);
                    }
                    DrawSecondHeader(c, _secondHeader, childInContact);
                }
            }
        }

        private static AvailableRoutesHeaderView CreateHeader(View parent, AvailableRoutesHeaderViewModel viewModel)
        {
            var newHeader = new AvailableRoutesHeaderView(parent.Context, viewModel);
            FixLayoutSize(parent, newHeader);
            return newHeader;
        }

        private AvailableRoutesHeaderViewModel GetViewModelForItem(int itemPosition)
        {
            return _listener.GetHeaderViewModel(itemPosition);
        }

        private static void DrawHeader(Canvas c, View header)
        {
            c.Save();
            c.Translate(0, 0);
            var backgroundPaint = new Paint();
            backgroundPaint.Color = Color.White;
            // The white rectangle fills the header's laid-out bounds so rows scrolled beneath it
            // do not show through transparent parts.
            c.DrawRect(0, 0, header.Right, header.Bottom, backgroundPaint);
            header.Draw(c);
            c.Restore();
        }

        private static void DrawSecondHeader(Canvas c, View nextHeader, View nextView)
        {
            c.Save();
            // The header view is laid out at (0,0), so shifting the canvas to the group-start
            // row's top makes it draw at that row's position.
            c.Translate(0, nextView.Top);
            nextHeader.Draw(c);
            c.Restore();
        }

        /// <summary>
        /// Returns the first child whose vertical span holds the point, with Top inclusive and
        /// Bottom exclusive. For point 120, a child spanning 100 to 250 matches, but one ending
        /// exactly at 120 does not. Returns null when no child covers the point, and null children
        /// are skipped because the null-conditional comparison is false.
        /// </summary>
        private static View GetChildInContact(ViewGroup parent, int contactPoint)
        {
            View childInContact = null;
            for (var i = 0; i < parent.ChildCount; i++)
            {
                var child = parent.GetChildAt(i);
                if (child?.Bottom > contactPoint)
                {
                    if (child.Top <= contactPoint)
                    {
                        childInContact = child;
                        break;
                    }
                }
            }
            return childInContact;
        }

        /// <summary>
        /// Measures the view with AtMost specs bounded by the parent's size, so a wrap-content
        /// header on a 1080 px wide list measures at most 1080 px wide, then lays it out at (0,0).
        /// A view that was never attached has zero size until this runs, and Draw would paint
        /// nothing.
        /// </summary>
        private static void FixLayoutSize(View parent, View view)
        {
            var widthSpec = MeasureSpec.MakeMeasureSpec((int)parent.Width, MeasureSpecMode.AtMost);
            var heightSpec = MeasureSpec.MakeMeasureSpec((int)parent.Height, MeasureSpecMode.AtMost);

            view.Measure(widthSpec, heightSpec);
            view.Layout(0, 0, view.MeasuredWidth, view.MeasuredHeight);
        }

        public interface IStickyHeaderInterface
        {
            AvailableRoutesHeaderViewModel GetHeaderViewModel(int itemPosition);

            bool IsHeader(int itemPosition);
        }
    }
}
