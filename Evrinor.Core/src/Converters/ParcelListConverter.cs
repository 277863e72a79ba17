/*
 * Lists the parcel ids of a parcel collection, one per line, and does so only when the binding
 * parameter converts to true.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MvvmCross.Converters;
using Evrinor.Core.Models;

namespace Evrinor.Core.Converters
{
    public class ParcelListConverter : MvxValueConverter<IEnumerable<Parcel>, string>
    {
        protected override string Convert(IEnumerable<Parcel> value, Type targetType, object parameter, CultureInfo culture)
        {
            var parcelList = value as IList<Parcel>  ?? value?.ToList();

            bool showParcels = false;
            try
            {
                // Text such as "True" converts. A parameter that cannot convert leaves the list
                // hidden instead of throwing.
                showParcels = System.Convert.ToBoolean(parameter);
            }
            catch {}

            if (!showParcels)
                return string.Empty;

            if (value == null || !parcelList.Any())
                return "";

            return string.Join(Environment.NewLine, parcelList.Select(x => x.ParcelId));
        }
    }
}
