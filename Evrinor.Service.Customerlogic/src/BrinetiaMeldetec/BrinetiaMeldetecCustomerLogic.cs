/*
 * Gives each parcel a single-question survey that asks for the location code, which can be typed
 * or scanned as a Code128 barcode. UpdateParcel builds the survey only when the parcel has none,
 * so an attached survey is kept across repeated calls. Otherwise generateNewSurvey creates a
 * questionnaire with a new GUID id.
 */
using System;
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models;
using Evrinor.Service.Customerlogic.Cloud;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models.ReporterExtensions;

namespace Evrinor.Service.Customerlogic.BrinetiaMeldetec
{
    public class BrinetiaMeldetecCustomerLogic : CloudCustomerLogic
    {
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            if (parcelToUpdate.Survey != null)
                return parcelToUpdate;

            parcelToUpdate.Survey = generateNewSurvey();
            return parcelToUpdate;
        }

        Questionary generateNewSurvey()
        {
            var retVal = new Questionary();
            retVal.UniqueQuestionaryIdId = Guid.NewGuid().ToString();
            var addressQuestion = new EnhancedStringQuestion()
            {
                Description = "Code van deze locatie?",
                Obligatory = true,
                MinLength = 1,
                QuestionId = "LOCATION_CODE",
                BarcodeButtonText = "Scan de barcode van deze locatie",
                EnabledBarcodeTypes = BarcodeTypes.Code128
            };
            retVal.Questions.Add(addressQuestion);
            // The only question is also the first, so the driver goes straight to the location
            // code.
            retVal.FirstQuestion = addressQuestion;

            return retVal;
        }
    }
}
