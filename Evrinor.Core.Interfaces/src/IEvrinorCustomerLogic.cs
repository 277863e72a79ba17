/*
 * Declares customer-specific logic that returns updated DeliveryAddress and Parcel objects, and
 * builds a survey for a set of selected parcels.
 */
using System.Collections.Generic;
using QualaDor.Reporter.Lib.Core;
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Interface;
using Evrinor.Core.Models.Navigation;
using Evrinor.Core.Models.ReporterExtensions;

namespace Evrinor.Core.Interfaces
{
	public interface IEvrinorCustomerLogic
	{
		DeliveryAddress UpdateDeliveryAddress(DeliveryAddress addressToUpdate);
		Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null);
		Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null, SimpleRoute simpleRoute = null);

		/// <summary>
		/// Returns the Questionary paired with a QuestionToParcelMapper, built from the chosen
		/// parcels and their Address.
		/// </summary>
		System.Tuple<Questionary, QuestionToParcelMapper> GetSurveyForParcels(IEnumerable<Parcel> selectedParcels, Address address);
	}
}
