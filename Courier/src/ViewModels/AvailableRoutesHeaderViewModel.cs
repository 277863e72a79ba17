using System;
using System.Globalization;

namespace Courier.ViewModels
{
    /// <summary>
    /// The day header above the routes of one day, in the device's time zone and language.
    /// </summary>
    public class AvailableRoutesHeaderViewModel : BaseViewModel
    {
        public AvailableRoutesHeaderViewModel(DateTimeOffset startTimeUtc)
        {
            var localDate = startTimeUtc.ToLocalTime().Date;
            Today = localDate == DateTimeOffset.Now.Date;
            WeekDay = localDate.ToString("dddd", CultureInfo.CurrentCulture);
            Day = localDate.ToString("d MMMM", CultureInfo.CurrentCulture);
        }

        public bool Today { get; }

        public string WeekDay { get; }

        public string Day { get; }
    }
}
