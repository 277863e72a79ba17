/*
 * Gives a parcel a one-question delivery survey the first time UpdateParcel sees it. A parcel that
 * already has a survey is returned unchanged. The only question is an optional free-text field for
 * delivery remarks, and it is also the survey's first question.
 */
using System;

using QualaDor.Reporter.Lib.Core.Domain;

using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;

namespace Evrinor.Service.Customerlogic.Cloud.DalvaDor
{
	public class DalvaDorLogic : CloudCustomerLogic, IEvrinorCustomerLogic
	{
		public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
		{
			// The null check keeps an existing survey, so a later call does not replace it with
			// one that has a new identifier.
			if (parcelToUpdate.Survey == null)
			{
				parcelToUpdate.Survey = this.CreateSurvey();
			}

			return parcelToUpdate;
		}

		private Questionary CreateSurvey()
		{
			var questionary = new Questionary {
				UniqueQuestionaryIdId = Guid.NewGuid().ToString()
			};

			var deliveryCommentsQuestion = new StringQuestion
			{
				Description = "Opmerkingen bij bezorging",
				Obligatory = false,
				QuestionId = "opmerkingen_bij_bezorging"
			};

			questionary.Questions.Add(deliveryCommentsQuestion);

			questionary.FirstQuestion = deliveryCommentsQuestion;

			return questionary;
		}
	}
}
