using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Courier.Droid.Views
{
    /// <summary>
    /// The figures of a route: its stops and its distance.
    /// </summary>
    public class RouteParameters : LinearLayout
    {
        protected RouteParameters(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public RouteParameters(Context context) : this(context, null)
        {
        }

        public RouteParameters(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            StopsParameter = new RouteParameter(context);
            DistanceParameter = new RouteParameter(context);
            AddView(StopsParameter);
            AddView(DistanceParameter);
        }

        public RouteParameter StopsParameter { get; }

        public RouteParameter DistanceParameter { get; }
    }

    /// <summary>
    /// One figure of a route; its value is null until one is set.
    /// </summary>
    public class RouteParameter : TextView
    {
        private string _value;

        public RouteParameter(Context context) : base(context)
        {
        }

        public string Value
        {
            get => _value;
            set
            {
                _value = value;
                Text = value;
            }
        }
    }
}
