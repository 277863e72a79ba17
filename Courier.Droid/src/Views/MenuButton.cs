/*
 * Wraps a Button in a frame layout so the whole frame works as one menu entry: the inner button is
 * built from the frame's own attributes, and clicks on the frame are passed on to it.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Courier.Droid.Views
{
    /// <summary>
    /// A menu entry: an icon with a label on a button.
    /// </summary>
    public class MenuButton : FrameLayout
    {
        protected MenuButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MenuButton(Context context) : this(context, null)
        {
        }

        public MenuButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // The same attributes could carry the layout's id, so -1 (no id) keeps the inner
            // button from sharing it.
            Button = new Button(context, attrs) { Id = -1 };
            AddView(Button);
            Click += (sender, args) => Button.PerformClick();
        }

        public Button Button { get; }

        public void SetText(string text) => Button.Text = text;
    }
}
