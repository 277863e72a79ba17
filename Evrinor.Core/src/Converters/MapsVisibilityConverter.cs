/*
 * Maps a MapsViewState, on its own or paired with a boolean in a tuple, to a visibility. The base
 * converter shows Expanded and Idle, and the inverted one shows Collapsed and Idle, so Idle is
 * visible in both and Scrolling in neither. A tuple whose flag is false collapses in both
 * converters, and any other input stays visible.
 */
using System;
using System.Globalization;
using MvvmCross.Plugin.Visibility;
using MvvmCross.UI;
using Evrinor.Core.ViewModels;

namespace Evrinor.Core.Converters
{
    public class MapsViewStateVisibilityConverter : MvxBaseVisibilityValueConverter
    {
        protected override MvxVisibility Convert(object value, object parameter, CultureInfo culture)
        {
            if (value is Tuple<MapsViewState, bool>)
            {
                Tuple < MapsViewState,bool> inputValue = value as Tuple<MapsViewState, bool>;
                if (inputValue.Item2 == false)
                {
                    return MvxVisibility.Collapsed;
                }
                return ConvertEnumToVisibility(inputValue.Item1);
            }

            if (value is MapsViewState)
            {
                // A boxed enum value is parsed back from its name before it is mapped.
                return ConvertEnumToVisibility((MapsViewState)System.Enum.Parse(typeof(MapsViewState), value.ToString()));
            }

            // Null or unrelated values default to Visible.
            return MvxVisibility.Visible;
        }

        private static MvxVisibility ConvertEnumToVisibility(MapsViewState viewState)
        {
            if (viewState == MapsViewState.Expanded || viewState == MapsViewState.Idle)
                return MvxVisibility.Visible;

            return MvxVisibility.Collapsed;
        }
    }

    /// <summary>
    /// The whole Convert is repeated because the base mapping helper is private static and cannot
    /// be overridden. Only the state-to-visibility mapping differs.
    /// </summary>
    public class MapsViewStateInvertedVisibilityConverter : MapsViewStateVisibilityConverter
    {
        protected override MvxVisibility Convert(object value, object parameter, CultureInfo culture)
        {
            if (value is Tuple<MapsViewState, bool>)
            {
                Tuple<MapsViewState, bool> inputValue = value as Tuple<MapsViewState, bool>;
                if (inputValue.Item2 == false)
                {
                    return MvxVisibility.Collapsed;
                }
                return ConvertEnumToVisibility(inputValue.Item1);
            }

            if (value is MapsViewState)
            {
                return ConvertEnumToVisibility((MapsViewState)System.Enum.Parse(typeof(MapsViewState), value.ToString()));
            }

            return MvxVisibility.Visible;
        }

        /// <summary>
        /// Example: Collapsed gives Visible here but Collapsed in the base converter.
        /// </summary>
        private static MvxVisibility ConvertEnumToVisibility(MapsViewState viewState)
        {
            if (viewState == MapsViewState.Collapsed || viewState == MapsViewState.Idle)
                return MvxVisibility.Visible;

            return MvxVisibility.Collapsed;
        }
    }
}
