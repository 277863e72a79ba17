/*
 * Registers LordetroCustomerLogic as the customer logic, built lazily as a singleton, turns on
 * parcel id display, and supplies two one-question surveys: one used before claiming and one
 * before releasing. Each survey is built the first time it is read and cached in a field. Later
 * reads on the same profile return the same object with the same GUID id.
 */
namespace Evrinor.Service.Customerlogic.Lordetro
{
    using QualaDor.Reporter.Lib.Core.Domain;

    using MvvmCross;

    using Evrinor.Core.Interfaces;
    using Evrinor.Service.Customerlogic.Cloud;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Userprofile belonging to all Lordetro customers.
    /// </summary>
    public sealed class LordetroProfile : BaseProfile, IEvrinorProfile
    {
        /// <summary>
        /// Null until the matching property is first read; nothing in this class resets it
        /// afterwards.
        /// </summary>
        private Questionary _preClaimSurvey;
        private Questionary _preReleaseSurvey;
        private const string _startRitId = "start_rit";
        private const string _startRitText = "Start rit nu";
        private const string _endRitId = "einde_rit";
        private const string _endRitText = "Beeindig rit nu";

        public override void RegisterCustomerServiceImplementations()
        {
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, LordetroCustomerLogic>();
        }

        public override Questionary PreClaimSurvey
        {
            get
            {
                if (_preClaimSurvey != null)
                {
                    return _preClaimSurvey;
                }

                _preClaimSurvey = new Questionary { UniqueQuestionaryIdId = Guid.NewGuid().ToString() };

                var startRit = new MultipleChoiceQuestion
                {
                    Description = "Start rit?",
                    Obligatory = true,
                    QuestionId = _startRitId
                };

                // The only option shares the question's id start_rit and is also set as its
                // DefaultValue, so the default answer is the one possible answer.
                var startRitOption = new SingleChoiceOption { QuestionId = _startRitId, Text = _startRitText };

                startRit.DefaultValue = new List<SingleChoiceOption>() { startRitOption };
                startRit.PossibleOptions.Add(startRitOption);

                _preClaimSurvey.Questions.Add(startRit);
                _preClaimSurvey.FirstQuestion = startRit;

                return _preClaimSurvey;
            }
        }

        public override Questionary PreReleaseSurvey
        {
            get
            {
                if (_preReleaseSurvey != null)
                {
                    return _preReleaseSurvey;
                }

                _preReleaseSurvey = new Questionary { UniqueQuestionaryIdId = Guid.NewGuid().ToString() };

                // Unlike the pre-claim survey, the question id stop_rit differs from the id
                // einde_rit used by its option.
                var startRit = new MultipleChoiceQuestion
                {
                    Description = "Beeindigen rit?",
                    Obligatory = true,
                    QuestionId = "stop_rit"
                };

                var startRitOption = new SingleChoiceOption { QuestionId = _endRitId, Text = _endRitText };

                startRit.DefaultValue = new List<SingleChoiceOption>() { startRitOption };
                startRit.PossibleOptions.Add(startRitOption);

                _preReleaseSurvey.Questions.Add(startRit);
                _preReleaseSurvey.FirstQuestion = startRit;

                return _preReleaseSurvey;
            }
        }

        /// <summary>
        /// Lordetro shows parcel ids in the driver views.
        /// </summary>
        public override bool DisplayParcelId => true;
    }
}
