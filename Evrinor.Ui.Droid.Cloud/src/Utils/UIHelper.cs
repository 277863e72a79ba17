/*
 * Helpers for custom text controls. One loads a font from the app's assets and applies it to a
 * TextView, returning the applied Typeface, or null when the family or view is null or loading
 * throws. The other copies the ReporterTextView styleable attributes into an ICustomTextControl:
 * the custom font and the valid and invalid colors.
 */
using System.Text;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Evrinor.Droid;
using Evrinor.Ui.Droid.Cloud.Controls;

namespace Evrinor.Ui.Droid.Cloud.Utils
{
    public static partial class UIHelper
    {
        public static Typeface SetFontType(string fontFamily, TextView textView, Context context, TypefaceStyle style)
        {
            if (fontFamily != null && textView != null)
            {
                try
                {
                    // fontFamily is taken as an asset path; any failure to load or apply the font
                    // is swallowed and null is returned.
                    Typeface font = Typeface.CreateFromAsset(context.Assets, fontFamily);
                    textView.SetTypeface(font, style);
                    return font;
                }
                catch { }
            }
            return null;
        }

        public static Typeface SetFontType(string fontFamily, TextView textView, Context context)
        {
            return SetFontType(fontFamily, textView, context, TypefaceStyle.Normal);
        }

        public static void GetCustomAttributesTextControl(Context context, Android.Util.IAttributeSet attrs, ICustomTextControl control)
        {
            // Only attributes actually set on the element are listed by IndexCount and GetIndex,
            // so unset ones leave the control's properties untouched. A color that cannot be read
            // becomes 0.
            Android.Content.Res.TypedArray array = context.ObtainStyledAttributes(attrs, Resource.Styleable.ReporterTextView);
            int count = array.IndexCount;
            for (int i = 0; i < count; i++)
            {
                int indexDeAttr = array.GetIndex(i);
                switch (indexDeAttr)
                {
                    case Resource.Styleable.ReporterTextView_customFont:
                        control.CustomFont = array.GetString(i);
                        break;
                    case Resource.Styleable.ReporterTextView_validColor:
                        control.ValidColor = array.GetColor(i, 0);
                        break;
                    case Resource.Styleable.ReporterTextView_inValidColor:
                        control.InValidColor = array.GetColor(i, 0);
                        break;
                }
            }
        }
    }
}
