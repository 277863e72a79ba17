/*
 * Carries the inputs that ValidateGeocodingResponsesViewModel.Prepare reads: a stop id, a delivery
 * type, a start or end location type, and the constraints and geocoding results as JSON strings.
 */
using Evrinor.Core.Models;

namespace Evrinor.Core.ViewModels.InitParams
{
	public class ValidateGeocodingResponsesViewModelInitParams
	{
	    public string StopId { get; }
	    public string ConstraintsAsString { get; }
	    public DeliveryType SelectedDeliveryType { get; }
	    public string GeocodingResultsAsJsonList { get; }
	    /// <summary>
	    /// Kept as text. Prepare treats null or empty as "not editing a start or end location" and
	    /// otherwise parses it into the enum later.
	    /// </summary>
	    public string StartEndLocationType { get; }

	    public ValidateGeocodingResponsesViewModelInitParams(string stopId, string constraintsAsString, DeliveryType selectedDeliveryType, string geocodingResultsAsJsonList, string startEndLocationType)
		{
			StopId = stopId;
			ConstraintsAsString = constraintsAsString;
			SelectedDeliveryType = selectedDeliveryType;
			GeocodingResultsAsJsonList = geocodingResultsAsJsonList;
		    StartEndLocationType = startEndLocationType;
		}
	}
}
