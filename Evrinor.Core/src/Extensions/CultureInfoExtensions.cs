/*
 * Reports whether a culture's region uses the metric system; any exception while building the
 * region is logged at info level and the answer defaults to metric.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using QualaDor.Plugins.Logger;
using MvvmCross;

namespace Evrinor.Core.Extensions
{
    public static class CultureInfoExtensions
    {
        public static bool IsMetric(this CultureInfo cultureInfo)
        {
            try
            {
                return new RegionInfo(cultureInfo.Name).IsMetric;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILogService>().InfoFormat("Error while validating IsMetric: {0}", ex);
                return true;
            }
        }
    }
}
