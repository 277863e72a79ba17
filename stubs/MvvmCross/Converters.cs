// Stand-in for MvvmCross value converters and the visibility and color plug-ins' converter bases.
// Visibility converters give an MvxVisibility; color converters give the platform color through
// the registered IMvxNativeColor, else the System.Drawing.Color itself.
using System;
using System.Globalization;
using MvvmCross.Converters;
using MvvmCross.UI;

namespace MvvmCross.UI
{
    /// <summary>
    /// Only two values exist in the stub, while the real MvxVisibility also has Hidden.
    /// </summary>
    public enum MvxVisibility
    {
        Visible,
        Collapsed
    }

    /// <summary>Turns a color into the platform's own color object; a platform host registers one.</summary>
    public interface IMvxNativeColor
    {
        object ToNative(System.Drawing.Color color);
    }
}

namespace MvvmCross.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter : IMvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException($"{GetType().Name} does not convert");

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException($"{GetType().Name} does not convert back");
    }

    /// <summary>A null input reaches the typed Convert as default(TFrom).</summary>
    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert(value == null ? default(TFrom) : (TFrom)value, targetType, parameter, culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => ConvertBack(value == null ? default(TTo) : (TTo)value, targetType, parameter, culture);

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException($"{GetType().Name} does not convert");

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException($"{GetType().Name} does not convert back");
    }
}

namespace MvvmCross.Plugin.Visibility
{
    public abstract class MvxBaseVisibilityValueConverter : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert(value, parameter, culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException($"{GetType().Name} does not convert back");

        protected abstract MvxVisibility Convert(object value, object parameter, CultureInfo culture);
    }
}

namespace MvvmCross.Plugin.Color
{
    public abstract class MvxColorValueConverter<T> : MvxValueConverter<T, object>
    {
        protected sealed override object Convert(T value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = Convert(value, parameter, culture);
            return Mvx.TryResolve(out IMvxNativeColor nativeColor) ? nativeColor.ToNative(color) : color;
        }

        protected abstract System.Drawing.Color Convert(T value, object parameter, CultureInfo culture);
    }
}
