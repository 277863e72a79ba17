// Stand-in for Android.Widget: text views keep their text and raise the text-change events when it
// changes (from code or from typing), buttons click, compound buttons toggle, pickers keep the date
// and time they are given; the layouts are plain view groups. A toast is written to the console.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        private string _text = string.Empty;

        public Android.Content.Res.ColorStateList CompoundDrawableTintList { get; set; }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public TextView(Context context) : this(context, null)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            if (attrs is XmlAttributeSet xml)
            {
                _text = ResourceTable.Resolve(xml.Get("text")) ?? string.Empty;
                Hint = ResourceTable.Resolve(xml.Get("hint"));
            }
        }

        /// <summary>
        /// Setting the text raises BeforeTextChanged, TextChanged and AfterTextChanged, as setText does.
        /// </summary>
        public string Text
        {
            get => _text;
            set => ChangeText(value ?? string.Empty);
        }

        public string Hint { get; set; }

        public ColorStateList TextColors { get; private set; }

        public float TextSize { get; set; }

        public Typeface Typeface { get; set; }

        public GravityFlags Gravity { get; set; }

        public ImeAction ImeOptions { get; set; }

        public InputTypes InputType { get; set; }

        public void SetHeight(int pixels)
        {
            // Unlike Android, where setHeight fixes the minimum and maximum height in pixels and
            // leaves the layout params alone, this writes the height into the layout params and
            // creates them if absent.
            LayoutParameters ??= new ViewGroup.MarginLayoutParams(ViewGroup.LayoutParams.WrapContent, pixels);
            LayoutParameters.Height = pixels;
        }

        public void SetText(string text, BufferType type) => Text = text;

        public void SetText(Java.Lang.ICharSequence text, BufferType type) => Text = text?.ToString();

        public void SetText(int resid) => Text = Context.Resources.GetString(resid);

        public void SetTextColor(Color color) => TextColors = ColorStateList.ValueOf(color);

        public void SetTextColor(ColorStateList colors) => TextColors = colors;

        /// <summary>
        /// The unit is ignored and TextSize keeps the raw number, unlike Android, which converts
        /// the size to pixels by the unit.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;

        /// <summary>
        /// The style is ignored, unlike Android, which picks or synthesizes a bold or italic
        /// variant.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;

        public void SetRawInputType(InputTypes type) => InputType = type;

        public void SetFilters(IInputFilter[] filters) => Filters = filters;

        public IInputFilter[] Filters { get; private set; } = Array.Empty<IInputFilter>();

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public event EventHandler<EditorActionEventArgs> EditorAction;

        private void ChangeText(string text)
        {
            var old = _text;
            foreach (var filter in Filters)
            {
                var dest = new SpannableStringBuilder().Append(old);
                text = filter.FilterFormatted(new Java.Lang.String(text), 0, text.Length, dest, 0, old.Length)?.ToString() ?? text;
            }

            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old, 0, old.Length, text.Length));
            _text = text;
            TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, old.Length, text.Length));
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new Editable(this)));
        }

        /// <summary>
        /// An edit through the text's editable; one that changes nothing raises no events.
        /// </summary>
        internal void Edit(string text)
        {
            if (text != _text)
            {
                ChangeText(text);
            }
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }

            public ImeAction ActionId { get; }

            public KeyEvent Event { get; }
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2
        }
    }

    public class EditText : TextView
    {
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public EditText(Context context) : this(context, null)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Focusable = true;
            FocusableInTouchMode = true;
            Clickable = true;
        }

        public bool ShowSoftInputOnFocus { get; set; } = true;

        /// <summary>
        /// The caret; it starts at the end of the text.
        /// </summary>
        public int SelectionStart => Math.Min(_selection ?? Text.Length, Text.Length);

        public int SelectionEnd => SelectionStart;

        private int? _selection;

        /// <summary>
        /// Any index is stored and clamped only on read, unlike Android, which throws
        /// IndexOutOfBoundsException for an index outside the text.
        /// </summary>
        public void SetSelection(int index) => _selection = index;
    }

    public class Button : TextView
    {
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Button(Context context) : this(context, null)
        {
        }

        public Button(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Clickable = true;
        }
    }

    public class ImageView : View
    {
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ImageView(Context context) : this(context, null)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            if ((attrs as XmlAttributeSet)?.Get("src") is { } src)
            {
                Drawable = Drawable.FromValue(context.Resources, src);
            }
        }

        public Drawable Drawable { get; private set; }

        public int ImageAlpha { get; set; } = 255;

        public ColorStateList ImageTintList { get; set; }

        public void SetImageResource(int resId) => Drawable = resId == 0 ? null : Drawable.FromResource(Context.Resources, resId);

        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;

        /// <summary>
        /// A non-null bitmap gives an empty BitmapDrawable, unlike Android, which wraps the given
        /// bitmap.
        /// </summary>
        public void SetImageBitmap(Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable();
    }

    public class ImageButton : ImageView
    {
        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ImageButton(Context context) : this(context, null)
        {
        }

        public ImageButton(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Clickable = true;
        }
    }

    public class ProgressBar : View
    {
        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ProgressBar(Context context) : this(context, null)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>
        /// Not clamped, unlike Android, which keeps progress between zero and Max.
        /// </summary>
        public int Progress { get; set; }

        public int Max { get; set; } = 100;
    }

    public class FrameLayout : ViewGroup
    {
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FrameLayout(Context context) : this(context, null)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
            }

            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height)
            {
                Gravity = gravity;
            }

            public GravityFlags Gravity { get; set; }
        }
    }

    public class LinearLayout : ViewGroup
    {
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public LinearLayout(Context context) : this(context, null)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }
    }

    public class ScrollView : FrameLayout
    {
        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ScrollView(Context context) : this(context, null)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        private (int X, int Y) _scroll;

        /// <summary>
        /// Moves the scroll position; a move raises ScrollChange.
        /// </summary>
        public void ScrollTo(int x, int y)
        {
            if (_scroll == (x, y))
            {
                return;
            }

            // The position is not clamped to the content, unlike Android's ScrollView.
            _scroll = (x, y);
            RaiseScrollChange();
        }
    }

    public class DatePicker : FrameLayout
    {
        private DateTime _date = DateTime.Today;

        public DatePicker(Context context) : this(context, null)
        {
        }

        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs, 0, 0)
        {
        }

        public int Year => _date.Year;

        /// <summary>
        /// Zero-based, as on Android.
        /// </summary>
        public int Month => _date.Month - 1;

        public int DayOfMonth => _date.Day;

        /// <summary>
        /// The picked date; setting it is picking a date.
        /// </summary>
        public DateTime DateTime
        {
            get => _date;
            set
            {
                _date = value.Date;
                DateChanged?.Invoke(this, new DateChangedEventArgs(_date.Year, _date.Month - 1, _date.Day));
            }
        }

        /// <summary>
        /// MinDate and MaxDate are only stored; setting DateTime is not held within them, unlike
        /// Android, which clamps the date.
        /// </summary>
        public long MinDate { get; set; }

        public long MaxDate { get; set; }

        public event EventHandler<DateChangedEventArgs> DateChanged;

        public class DateChangedEventArgs : EventArgs
        {
            public DateChangedEventArgs(int year, int monthOfYear, int dayOfMonth)
            {
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            public int Year { get; }

            public int MonthOfYear { get; }

            public int DayOfMonth { get; }
        }
    }

    public class TimePicker : FrameLayout
    {
        private int _hour;
        private int _minute;

        public TimePicker(Context context) : this(context, null)
        {
        }

        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs, 0, 0)
        {
        }

        public int Hour
        {
            get => _hour;
            set
            {
                _hour = value;
                TimeChanged?.Invoke(this, new TimeChangedEventArgs(_hour, _minute));
            }
        }

        public int Minute
        {
            get => _minute;
            set
            {
                _minute = value;
                TimeChanged?.Invoke(this, new TimeChangedEventArgs(_hour, _minute));
            }
        }

        public bool Is24HourView { get; private set; }

        public void SetIs24HourView(Java.Lang.Boolean is24HourView) => Is24HourView = is24HourView;

        public event EventHandler<TimeChangedEventArgs> TimeChanged;

        public class TimeChangedEventArgs : EventArgs
        {
            public TimeChangedEventArgs(int hourOfDay, int minute)
            {
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            public int HourOfDay { get; }

            public int Minute { get; }
        }
    }

    public class Toast : Java.Lang.Object
    {
        private string _text;

        public Toast(Context context)
        {
        }

        /// <summary>
        /// The duration is ignored.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { _text = text };

        public void SetText(string s) => _text = s;

        public void Show() => Console.WriteLine("[toast] " + _text);
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Next = 5,
        Done = 6
    }

    [Flags]
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        ImplicitOnly = 1
    }

    /// <summary>
    /// There is no soft keyboard: showing and hiding it do nothing.
    /// </summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => true;

        public bool ShowSoftInput(View view, ShowFlags flags) => true;

        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags)
        {
        }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 1
    }

    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    public interface IEditable : ISpanned
    {
        IEditable Replace(int st, int en, string text);

        void Clear();
    }

    /// <summary>
    /// The live text of a text view: editing it changes the view's text.
    /// </summary>
    internal sealed class Editable : Java.Lang.Object, IEditable
    {
        private readonly Android.Widget.TextView _view;

        public Editable(Android.Widget.TextView view)
        {
            _view = view;
        }

        private string Text => _view.Text;

        public char CharAt(int index) => Text[index];

        public int Length() => Text.Length;

        public Java.Lang.ICharSequence SubSequenceFormatted(int start, int end) => new Java.Lang.String(Text.Substring(start, end - start));

        public IEditable Replace(int st, int en, string text)
        {
            // Each edit is reported as replacing the whole text from index 0, unlike Android,
            // whose change events give the start and lengths of just the edited range.
            _view.Edit(Text.Substring(0, st) + text + Text.Substring(en));
            return this;
        }

        public void Clear() => _view.Edit(string.Empty);

        public override string ToString() => Text;

        public IEnumerator<char> GetEnumerator() => Text.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        private readonly int _max;

        public InputFilterLengthFilter(int max)
        {
            _max = max;
        }

        /// <summary>
        /// Keeps as much of the new text as fits in max characters; null keeps it all.
        /// </summary>
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            var keep = _max - (dest.Length() - (dend - dstart));
            if (keep >= end - start)
            {
                return null;
            }

            // A cut that splits a surrogate pair is not shortened by one char, unlike Android's
            // LengthFilter.
            return keep <= 0 ? new Java.Lang.String(string.Empty) : source.SubSequenceFormatted(start, start + keep);
        }
    }

    [Flags]
    public enum SpanTypes
    {
        InclusiveExclusive = 17,
        InclusiveInclusive = 18,
        ExclusiveExclusive = 33,
        ExclusiveInclusive = 34
    }

    /// <summary>
    /// Text with styles over ranges; the styles are kept and only the text is shown.
    /// </summary>
    public class SpannableStringBuilder : Java.Lang.Object, ISpanned
    {
        private readonly System.Text.StringBuilder _text = new System.Text.StringBuilder();

        public SpannableStringBuilder Append(string text)
        {
            _text.Append(text);
            return this;
        }

        /// <summary>
        /// The span is dropped and only the text is appended.
        /// </summary>
        public SpannableStringBuilder Append(string text, Java.Lang.Object what, SpanTypes flags) => Append(text);

        /// <summary>
        /// Spans are discarded, unlike Android, which stores them for drawing and later queries.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
        }

        public char CharAt(int index) => _text[index];

        public int Length() => _text.Length;

        public Java.Lang.ICharSequence SubSequenceFormatted(int start, int end) => new Java.Lang.String(_text.ToString(start, end - start));

        public override string ToString() => _text.ToString();

        public IEnumerator<char> GetEnumerator() => _text.ToString().GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IInputFilter : IJavaObject
    {
        Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
        {
            Text = text;
            Start = start;
            BeforeCount = beforeCount;
            AfterCount = afterCount;
        }

        public IEnumerable<char> Text { get; }

        public int Start { get; }

        public int BeforeCount { get; }

        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable)
        {
            Editable = editable;
        }

        public IEditable Editable { get; }
    }

    public class TextPaint : Android.Graphics.Paint
    {
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
        public abstract void UpdateDrawState(TextPaint tp);
    }

    public abstract class MetricAffectingSpan : CharacterStyle
    {
        public abstract void UpdateMeasureState(TextPaint textPaint);
    }

    public class ForegroundColorSpan : CharacterStyle
    {
        public ForegroundColorSpan(int color)
        {
            ForegroundColor = color;
        }

        public int ForegroundColor { get; }

        public override void UpdateDrawState(TextPaint tp) => tp.Color = new Android.Graphics.Color(ForegroundColor);
    }
}
