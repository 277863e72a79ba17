/*
 * Contract for text controls with a custom font and optional valid and invalid colours.
 */
using Android.Graphics;

namespace Evrinor.Ui.Droid.Cloud.Controls
{
    public interface ICustomTextControl
    {
        string CustomFont { get; set; }
        Color? ValidColor { get; set; }
        Color? InValidColor { get; set; }
    }
}
