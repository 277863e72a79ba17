/*
 * Supplies the route stop list to a RecyclerView, where each row is either a stop or a pause.
 * GetItemViewType packs the row's StopViewType flags into the int view type, and
 * OnCreateViewHolder unpacks it. A row carrying the Pause flag gets a PauseViewHolder; any other
 * row gets a StopViewHolder built for that type.
 */
using System.Collections.ObjectModel;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Courier.Converters.Interfaces;
using Courier.Models.Util;
using Courier.ViewModels;
using Courier.ViewModels.Interfaces;
using Splat;

namespace Courier.Droid.Views.RouteManagement;

public class StopsAdapter : BaseReactiveViewAdapter<IStopsItem>
{
    public StopsAdapter(ObservableCollection<IStopsItem> backingList, IStopViewTypeConverter stopViewTypeConverter = null) : base(backingList)
    {
        _backingList = backingList;
        // When no converter is passed, it is taken from the Splat service locator.
        _stopViewTypeConverter = stopViewTypeConverter ?? Locator.Current.GetService<IStopViewTypeConverter>();
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(
        ViewGroup parent,
        int viewType)
    {
        var type = (StopViewType)viewType;
        // The full flag set, not just Pause, is passed to the holder so it can draw the route line
        // for its position.
        if (!type.HasFlag(StopViewType.Pause))
        {
            return new StopViewHolder(parent, type);
        }

        return new PauseViewHolder(parent, type);
    }

    public override int GetItemViewType(int position)
    {
        // The position type depends only on the index and the current item count. The item itself
        // adds just the Pause bit.
        var viewType = _stopViewTypeConverter.FromIndex(position, ItemCount);
        var item = _backingList[position];
        if (item is PauseViewModel)
        {
            viewType |= StopViewType.Pause;
        }

        return (int)viewType;
    }
    
    private readonly IStopViewTypeConverter _stopViewTypeConverter;
    private readonly ObservableCollection<IStopsItem> _backingList;
}
