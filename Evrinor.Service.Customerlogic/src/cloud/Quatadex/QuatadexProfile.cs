/*
 * Registers QuatadexLogic as the lazily constructed IEvrinorCustomerLogic singleton. The profile
 * also supplies two driver surveys that are built on first read and cached in fields. Every later
 * read therefore returns the same Questionary instance with the same Guid. The pre-claim survey
 * asks for the vehicle number and then the starting mileage. The pre-release survey asks for the
 * ending mileage and then the kilos unloaded.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using MvvmCross;
using Evrinor.Core.Interfaces;
using System;

namespace Evrinor.Service.Customerlogic.Cloud.Quatadex
{
    public class QuatadexProfile : BaseProfile, IEvrinorProfile
    {
        /// <summary>
        /// Both fields stay null until their property is first read; after that the cached survey
        /// is reused for the profile's lifetime.
        /// </summary>
        private Questionary _preClaimSurvey;
        private Questionary _preReleaseSurvey;

        public override void RegisterCustomerServiceImplementations()
        {
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, QuatadexLogic>();
        }


        public override Questionary PreClaimSurvey
        {
            get
            {
                if(_preClaimSurvey == null)
                {
                    _preClaimSurvey = new Questionary
                    {
                        UniqueQuestionaryIdId = Guid.NewGuid().ToString()
                    };

                    // Free-text question, so the vehicle number is stored exactly as typed.
                    var licensePlateQuestion = new StringQuestion
                    {
                        Description = "Wagennummer?",
                        Obligatory = true,
                        QuestionId = "wagennummer"
                    };

                    // Its id is kilometerstand_begin, distinct from the kilometerstand_eind of the
                    // release survey, so the start and end readings stay separate answers.
                    // MinValue and MaxValue are not set here.
                    var mileageQuestion = new IntegerQuestion
                    {
                        Description = "Kilometerstand?",
                        Obligatory = true,
                        QuestionId = "kilometerstand_begin"
                    };

                    // Two-step chain from vehicle number to mileage; mileage has no next question.
                    licensePlateQuestion.DefaultNextQuestion = mileageQuestion;
                    _preClaimSurvey.Questions.Add(licensePlateQuestion);
                    _preClaimSurvey.Questions.Add(mileageQuestion);
                    _preClaimSurvey.FirstQuestion = licensePlateQuestion;
                }
                
                return _preClaimSurvey;
            }
        }

        public override Questionary PreReleaseSurvey
        {
            get
            {
                if (_preReleaseSurvey == null)
                {
                    // Built once, like the pre-claim survey, with a Guid fixed from that first
                    // read.
                    _preReleaseSurvey = new Questionary
                    {
                        UniqueQuestionaryIdId = Guid.NewGuid().ToString()
                    };

                    var mileageQuestion = new IntegerQuestion
                    {
                        Description = "Kilometerstand?",
                        Obligatory = true,
                        QuestionId = "kilometerstand_eind"
                    };

                    var gelostQuestion = new IntegerQuestion
                    {
                        Description = "Kilo's gelost?",
                        Obligatory = true,
                        QuestionId = "kilo_gelost"
                    };

                    // Ending mileage leads to the kilos question, which closes the survey.
                    mileageQuestion.DefaultNextQuestion = gelostQuestion;
                    _preReleaseSurvey.Questions.Add(mileageQuestion);
                    _preReleaseSurvey.Questions.Add(gelostQuestion);
                    _preReleaseSurvey.FirstQuestion = mileageQuestion;
                }

                return _preReleaseSurvey;
            }
        }
    }
}
