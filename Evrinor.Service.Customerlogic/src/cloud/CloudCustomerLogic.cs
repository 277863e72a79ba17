/*
 * Default customer logic: each hook passes its input through unchanged or, for surveys, returns
 * null, so subclasses override only what they need. The survey service is resolved lazily from the
 * Mvx container for subclasses to use.
 */
using System;
using System.Collections.Generic;
using QualaDor.Reporter.Lib.Core.Domain;
using MvvmCross;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;

namespace Evrinor.Service.Customerlogic.Cloud
{
    public class CloudCustomerLogic : IEvrinorCustomerLogic
    {
        private IEvriNorSurveyService _evriNorSurveyService = null;

        /// <summary>
        /// The service is resolved on first access and kept in the field, so later reads reuse that
        /// instance, and resolution happens only when a subclass actually asks for it.
        /// </summary>
        protected IEvriNorSurveyService EvriNorSurveyService => _evriNorSurveyService =
            _evriNorSurveyService ?? Mvx.Resolve<IEvriNorSurveyService>();

        /// <inheritdoc/>
        public virtual DeliveryAddress UpdateDeliveryAddress(DeliveryAddress addressToUpdate)
        {
            return addressToUpdate;
        }

        /// <inheritdoc/>
        public virtual Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            return parcelToUpdate;
        }

        /// <inheritdoc/>
        public virtual Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null, Evrinor.Core.Models.Navigation.SimpleRoute simpleRoute = null)
        {
            // Drops simpleRoute and delegates to the two-argument overload, so subclasses that
            // override just that overload cover both call shapes.
            return this.UpdateParcel(parcelToUpdate, address);
        }

        /// <inheritdoc/>
        public virtual Tuple<Questionary, Core.Models.ReporterExtensions.QuestionToParcelMapper> GetSurveyForParcels(IEnumerable<Parcel> selectedParcels, Address address)
        {
            return null;
        }
    }
}
