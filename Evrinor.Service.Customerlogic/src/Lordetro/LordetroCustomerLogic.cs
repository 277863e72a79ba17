/*
 * Attaches a driver questionnaire to a parcel, choosing its shape from code substrings in the
 * ParcelId and from the summed deliver and retrieve counts of the parcel's units. UpdateParcel
 * picks one of six private builders. Each builder reads fresh question objects from the static
 * getters at the bottom, wires them into a graph through DefaultNextQuestion, AddLink and
 * AddSingleChoiceItem, and returns a Questionary whose FirstQuestion starts the flow. The exchange
 * surveys ask the unloaded count first and the loaded count second, while the pickup and empty-out
 * surveys start at the loaded count. The only state changed is the parcel's Survey property; once
 * it is set, later calls return the parcel untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaDor.Reporter.Lib.Core;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;
using QualaDor.Reporter.Lib.Core.Linking;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Service.Customerlogic.Cloud;

namespace Evrinor.Service.Customerlogic.Lordetro
{
    /// <summary>
    /// Supplies survey generation through the UpdateParcel override; every other member here is
    /// private and static, so nothing is kept between calls apart from what is written to the
    /// parcel.
    /// </summary>
    public class LordetroCustomerLogic : CloudCustomerLogic, IEvrinorCustomerLogic
    {
        /// <summary>
        /// Service codes matched as case-sensitive substrings of ParcelId. Because matching is by
        /// substring, a ParcelId holding codes from several groups is classified by whichever
        /// branch of UpdateParcel tests first.
        /// </summary>
        private const string UITZET_CDE = "UI";
        private const string UITZET_RECYCLENU_CDE = "UR";
        private const string LEDIGEN_CDE = "RN";
        private const string AF_TRANSPORT = "AF";
        private const string FLEX_CDE = "FL";

        /// <summary>
        /// Reason labels. AddSingleChoiceItem uses each label both as the option's QuestionId and
        /// as its shown text, so renaming one changes the option id as well as the wording.
        /// </summary>
        private const string NIET_AANGEBODEN = "Niet Aangeboden";
        private const string ADRES_NIET_BEREIKBAAR = "Adres niet Bereikbaar";
        private const string CONTAINER_NIET_BEREIKBAAR = "Container niet Bereikbaar";
        private const string WEIGERING_KLANT = "Weigering Klant";
        private const string ADRES_ONJUIST = "Adres Onjuist";
        private const string TE_VOL = "Te Vol";
        private const string NIET_GEWEEST = "Niet Geweest";
        private const string ANDERS = "Anders";
        private const string AFWIJKEND_AFVAL = "Afwijkend Afval";
        private const string VERKEERDE_ZAKKEN = "Verkeerde Zakken";
        private const string MINDER_AANGEBODEN = "Minder Aangeboden";
        private const string IN_OPDRACHT_VAN_KLANT = "In Opdracht van Klant";
        private const string TE_WEINIG_CONTAINERS = "Te Weinig Containers";
        private const string LEEG = "Leeg";

        public LordetroCustomerLogic()
        {
        }

        #region Helpers

        /// <summary>
        /// True when any given code occurs in ParcelId. string.Contains compares ordinally and
        /// case-sensitively, so "X-UR-12" matches "UR" but not "ur", and an empty codes array
        /// yields false.
        /// </summary>
        private static bool ContainsCode(Parcel parcelToUpdate, params string[] codesToVerify)
        {
            return codesToVerify.Any(codeToVerify => parcelToUpdate.ParcelId.Contains(codeToVerify));
        }

        /// <summary>
        /// True when at least one unit's UnitName contains "box" in any casing, e.g. "Box-small" or
        /// "BOX". An empty Units list yields false, and the Flow surveys then use the overmaats
        /// step instead of kapot.
        /// </summary>
        private static bool IsItABox(Parcel parcelToUpdate)
        {
            return parcelToUpdate.Units.Any(x =>
                x.UnitName.ToLowerInvariant().Contains("box".ToLowerInvariant()));
        }

        #endregion

        #region CustomerSync

        /// <summary>
        /// Sums Deliver and Retrieve over all units and chooses a builder. The branches are tested
        /// in the order RN/AF, then UI/UR, then FL, so an id containing both "AF" and "FL" gets the
        /// empty-out survey. A ParcelId matching none of the codes leaves Survey null, so a later
        /// call will try again.
        /// </summary>
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            if (parcelToUpdate.Survey != null)
            {
                // the parcel has been updated already since survey != null
                return parcelToUpdate;
            }

            // Totals across all units. For example, units delivering 2 and 1 and retrieving 0 give
            // totalDelivered 3 and totalRetrieved 0, which leads to the Plaatsen survey in both
            // the UI/UR and FL branches.
            var totalDelivered = Convert.ToInt32(parcelToUpdate.Units.Sum(x => x.Deliver));
            var totalRetrieved = Convert.ToInt32(parcelToUpdate.Units.Sum(x => x.Retrieve));

            if (ContainsCode(parcelToUpdate, new[] {LEDIGEN_CDE, AF_TRANSPORT }))
            {
                // Empty-out gets its own survey whatever the counts are. Only a zero
                // totalDelivered changes its shape: the unloaded-count step is then left out.
                parcelToUpdate.Survey = GenerateLedigenSurvey(totalDelivered, totalRetrieved);
            }
            else if (ContainsCode(parcelToUpdate, new[] { UITZET_CDE, UITZET_RECYCLENU_CDE }))
            {
                // Only the UI code turns on the barcode question in the exchange and pickup
                // surveys; a UR-only parcel gets remarks in its place. An id holding both UI and
                // UR counts as UI.
                var includesEmpty = ContainsCode(parcelToUpdate, UITZET_CDE);
                // Exchange needs both totals above zero. When both totals are zero, the last else
                // is taken, so the pickup survey is built with an expected count of 0.
                if (totalDelivered > 0 && totalRetrieved > 0)
                {
                    // Wisselen
                    parcelToUpdate.Survey = GenerateWisselenSurvey(totalDelivered, totalRetrieved, includesEmpty);
                }
                else if (totalDelivered > 0)
                {
                    // Plaatsen
                    parcelToUpdate.Survey = GeneratePlaatsenSurvey(totalDelivered, false);
                }
                else
                {
                    // Ophalen
                    parcelToUpdate.Survey = GenerateOphalenSurvey(totalRetrieved, includesEmpty);
                }
            }
            else if (parcelToUpdate.ParcelId.Contains(FLEX_CDE))
            {
                // Inside the Flow surveys, the box check decides whether the step after the loaded
                // count is kapot or overmaats.
                var isABox = IsItABox(parcelToUpdate);
                // Uses the same three-way split as the UI/UR branch. Zero on both totals again
                // ends in the pickup survey with an expected count of 0, and placement reuses the
                // non-Flow Plaatsen survey with barcodes off.
                if (totalDelivered > 0 && totalRetrieved > 0)
                {
                    // Wisselen
                    parcelToUpdate.Survey = GenerateFlowWisselenSurvey(totalDelivered, totalRetrieved, isABox);
                }
                else if (totalDelivered > 0)
                {
                    // Plaatsen
                    parcelToUpdate.Survey = GeneratePlaatsenSurvey(totalDelivered, false);
                }
                else
                {
                    // Ophalen
                    parcelToUpdate.Survey = GenerateFlowOphalenSurvey(totalRetrieved, isABox);
                }
            }

            // The parcel is changed in place and returned, so the caller's reference and the
            // result are the same object.
            return parcelToUpdate;
        }

        /// <summary>
        /// Builds the pickup questionnaire. The loaded count comes first; its zero link points at
        /// reasonQuestion (no-pickup reasons), which ends at remarks. Any other count goes to vol,
        /// then kapot, whose link compares the loaded answer with amountToRetrieve using Smaller
        /// and points at reasonQuestion2, and then to barcodes or remarks. For example,
        /// amountToRetrieve 5 with 3 loaded fits that link's shortfall text.
        /// </summary>
        private static Questionary GenerateOphalenSurvey(int amountToRetrieve, bool enableBarcodeQuestion)
        {
            // A new GUID on each call gives every generated survey its own id.
            var root = new Questionary
            {
                UniqueQuestionaryIdId = Guid.NewGuid().ToString()
            };
            // Each getter call builds a new object. reasonAndersQuestion and reasonAndersQuestion2
            // are therefore two distinct questions that share the QuestionId of
            // ReasonAndersQuestion.
            var aantalGeladenQuestion = AantalGeladenQuestion;
            var reasonQuestion = ReasonQuestion;
            var aantalVolQuestion = AantalVolQuestion;
            var aantalKapotQuestion = AantalKapotQuestion;
            var reasonQuestion2 = ReasonQuestion2;
            var scannedBarcodesQuestion = ScannedBarcodesQuestionGeladen;
            var remarksQuestion = RemarksQuestion;
            var reasonAndersQuestion = ReasonAndersQuestion;
            var reasonAndersQuestion2 = ReasonAndersQuestion;
            // With barcodes off, every route that would reach barcodes leads to remarks instead.
            // The barcode question is still registered in Questions, but no link or default in
            // this survey then points at it.
            var barcodeQuestionOrRemarksQuestion = enableBarcodeQuestion ? scannedBarcodesQuestion : remarksQuestion;

            // The no-pickup reason list, reached when nothing was loaded. Every choice except
            // Anders ends at remarks; Anders goes to a free-text step that is also routed to
            // remarks.
            AddSingleChoiceItem(reasonQuestion, NIET_AANGEBODEN, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, ADRES_NIET_BEREIKBAAR, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, CONTAINER_NIET_BEREIKBAAR, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, WEIGERING_KLANT,
                remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, ADRES_ONJUIST, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, TE_VOL,
                remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, NIET_GEWEEST, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, ANDERS,
                reasonAndersQuestion2);

            // The shortfall reason list. Its choices continue to barcodes or remarks, and Anders
            // goes to the other free-text object, whose default continues the same way.
            AddSingleChoiceItem(reasonQuestion2, MINDER_AANGEBODEN, barcodeQuestionOrRemarksQuestion);
            AddSingleChoiceItem(reasonQuestion2, WEIGERING_KLANT, barcodeQuestionOrRemarksQuestion);
            AddSingleChoiceItem(reasonQuestion2, TE_VOL,
                barcodeQuestionOrRemarksQuestion);
            AddSingleChoiceItem(reasonQuestion2, ANDERS,
                reasonAndersQuestion);

            // The free-text objects cross over here: reasonAndersQuestion serves the shortfall
            // list (reasonQuestion2) and reasonAndersQuestion2 serves the no-pickup list
            // (reasonQuestion), so each must get the next step of the list it belongs to.
            reasonAndersQuestion.DefaultNextQuestion = barcodeQuestionOrRemarksQuestion;
            reasonAndersQuestion2.DefaultNextQuestion = remarksQuestion;

            // The zero link on the loaded count is what diverts to the no-pickup reasons; any
            // other answer follows the default to the vol count.
            aantalGeladenQuestion.DefaultNextQuestion = aantalVolQuestion;
            aantalGeladenQuestion.AddLink(new QuestionLinking<int?>
            {
                AnswerValueToEvaluate = 0,
                QuestionToValidateAnswerAgainst = aantalGeladenQuestion,
                EqualityMode = EqualityEnum.Equal,
                LinkedQuestion = reasonQuestion,
                LinkedReason = $"Aantal geladen is gelijk aan 0"
            });

            reasonQuestion.DefaultNextQuestion = remarksQuestion;

            // Vol and kapot both name the loaded question as MaxValueDataInput, in addition to
            // their fixed MaxValue of 100.
            aantalVolQuestion.MaxValueDataInput = aantalGeladenQuestion;
            aantalVolQuestion.DefaultNextQuestion = aantalKapotQuestion;

            // The shortfall link is attached to the kapot step but evaluates the answer given to
            // the loaded question, so the check is tied to the point after vol and kapot have been
            // asked.
            aantalKapotQuestion.AddLink(new QuestionLinking<int?>
            {
                QuestionToValidateAnswerAgainst = aantalGeladenQuestion,
                AnswerValueToEvaluate = amountToRetrieve,
                EqualityMode = EqualityEnum.Smaller,
                LinkedQuestion = reasonQuestion2,
                LinkedReason = $"Aantal geladen is anders dan opgegeven: {amountToRetrieve}"
            });

            aantalKapotQuestion.MaxValueDataInput = aantalGeladenQuestion;
            aantalKapotQuestion.DefaultNextQuestion = barcodeQuestionOrRemarksQuestion;

            reasonQuestion2.DefaultNextQuestion = barcodeQuestionOrRemarksQuestion;
            scannedBarcodesQuestion.DefaultNextQuestion = remarksQuestion;

            // Questions lists every step used by the survey. The order of the Add calls is not the
            // asking order; that comes only from FirstQuestion, the links and the defaults.
            root.FirstQuestion = aantalGeladenQuestion;
            root.Questions.Add(aantalGeladenQuestion);
            root.Questions.Add(aantalVolQuestion);
            root.Questions.Add(aantalKapotQuestion);
            root.Questions.Add(reasonQuestion);
            root.Questions.Add(reasonQuestion2);
            root.Questions.Add(remarksQuestion);
            root.Questions.Add(reasonAndersQuestion);
            root.Questions.Add(reasonAndersQuestion2);
            root.Questions.Add(scannedBarcodesQuestion);

            return root;
        }

        /// <summary>
        /// Builds the empty-out questionnaire. With amountToDeliver 0 it asks only the loaded count
        /// and diverts a 0 answer to the reason list. Otherwise it also asks the unloaded count,
        /// which carries three links to the same reason list: loaded equal to 0, unloaded equal to
        /// 0, and unloaded not equal to loaded.
        /// </summary>
        private static Questionary GenerateLedigenSurvey(int amountToDeliver, int amountToRetrieve)
        {
            var root = new Questionary
            {
                UniqueQuestionaryIdId = Guid.NewGuid().ToString()
            };
            var aantalGeladenQuestion = AantalGeladenQuestion;
            var aantalGelostQuestion = AantalGelostQuestion;
            var reasonQuestion = ReasonQuestion;
            var remarksQuestion = RemarksQuestion;
            var reasonAndersQuestion = ReasonAndersQuestion;

            // Empty-out reasons add Afwijkend Afval, Verkeerde Zakken and Leeg to the usual access
            // reasons. Every choice except Anders ends at remarks.
            AddSingleChoiceItem(reasonQuestion, NIET_AANGEBODEN, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, ADRES_NIET_BEREIKBAAR, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, CONTAINER_NIET_BEREIKBAAR, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, AFWIJKEND_AFVAL, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, VERKEERDE_ZAKKEN, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, NIET_GEWEEST, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, LEEG, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, ANDERS, reasonAndersQuestion);

            reasonAndersQuestion.DefaultNextQuestion = remarksQuestion;

            root.FirstQuestion = aantalGeladenQuestion;
            root.Questions.Add(aantalGeladenQuestion);

            // When no deliveries are expected, only the loaded count is asked. The unloaded
            // question is never registered, and the method returns early with four questions:
            // loaded, reasons, remarks and free text.
            if (amountToDeliver == 0)
            {
                aantalGeladenQuestion.AddLink(new QuestionLinking<int?>
                {
                    QuestionToValidateAnswerAgainst = aantalGeladenQuestion,
                    AnswerValueToEvaluate = 0,
                    EqualityMode = EqualityEnum.Equal,
                    LinkedQuestion = reasonQuestion,
                    LinkedReason = $"Aantal geladen is gelijk aan 0"
                });
                aantalGeladenQuestion.DefaultNextQuestion = remarksQuestion;
                root.Questions.Add(reasonQuestion);
                root.Questions.Add(remarksQuestion);
                root.Questions.Add(reasonAndersQuestion);
                return root;
            }
            else
            {
                // When deliveries are expected, the loaded count moves on to the unloaded count,
                // and the checks are attached to that second step.
                aantalGeladenQuestion.DefaultNextQuestion = aantalGelostQuestion;
            }

            // This link sits on the unloaded step but checks the loaded answer for 0. In this
            // branch a zero load is caught here, whereas the zero-delivery branch catches it on
            // the loaded question itself.
            aantalGelostQuestion.AddLink(new QuestionLinking<int?>
            {
                AnswerValueToEvaluate = 0,
                QuestionToValidateAnswerAgainst = aantalGeladenQuestion,
                EqualityMode = EqualityEnum.Equal,
                LinkedQuestion = reasonQuestion,
                LinkedReason = $"Aantal geladen is gelijk aan 0"
            });
            aantalGelostQuestion.AddLink(new QuestionLinking<int?>
            {
                AnswerValueToEvaluate = 0,
                QuestionToValidateAnswerAgainst = aantalGelostQuestion,
                EqualityMode = EqualityEnum.Equal,
                LinkedQuestion = reasonQuestion,
                LinkedReason = $"Aantal gelost is gelijk aan 0"
            });

            // Compares the unloaded answer with the loaded answer instead of with a fixed number.
            // For example, 4 loaded and 3 unloaded is NotEqual and points at the reason list,
            // while 4 and 4 is not.
            aantalGelostQuestion.AddLink(new QuestionLinking<int?>
            {
                QuestionAnswerValueToEvaluate = aantalGeladenQuestion,
                QuestionToValidateAnswerAgainst = aantalGelostQuestion,
                EqualityMode = EqualityEnum.NotEqual,
                LinkedQuestion = reasonQuestion,
                LinkedReason = $"Aantal geladen is niet gelijk aan aantal gelost"
            });

            // Without a deviation, the empty-out flow ends with remarks after the unloaded count.
            aantalGelostQuestion.DefaultNextQuestion = remarksQuestion;

            root.Questions.Add(aantalGelostQuestion);
            root.Questions.Add(reasonQuestion);
            root.Questions.Add(remarksQuestion);
            root.Questions.Add(reasonAndersQuestion);
            return root;
        }

        /// <summary>
        /// Builds the placement questionnaire around a single unloaded count. An answer of 0 points
        /// at reasonQuestion2 (access and refusal reasons, ending at remarks). A count other than
        /// amountToDeliver points at reasonQuestion (customer instruction or too few containers,
        /// continuing to barcodes or remarks). UpdateParcel passes false for enableBarcodeQuestion
        /// at both of its call sites, so there the barcode step is replaced by remarks.
        /// </summary>
        private static Questionary GeneratePlaatsenSurvey(int amountToDeliver, bool enableBarcodeQuestion)
        {
            var root = new Questionary
            {
                UniqueQuestionaryIdId = Guid.NewGuid().ToString()
            };
            var aantalGelostQuestion = AantalGelostQuestion;
            var reasonQuestion = ReasonQuestion;
            var reasonQuestion2 = ReasonQuestion2;
            // Placement uses the geplaatst barcode question. Its QuestionId differs from the
            // geladen one used by the loading surveys.
            var scannedBarcodesQuestion = ScannedBarcodesQuestionGeplaatst;
            var remarksQuestion = RemarksQuestion;
            var reasonAndersQuestion = ReasonAndersQuestion;
            var reasonAndersQuestion2 = ReasonAndersQuestion;
            var barcodeQuestionOrRemarksQuestion = enableBarcodeQuestion ? scannedBarcodesQuestion : remarksQuestion;

            // Here reasonQuestion2 is the zero-unloaded list and reasonQuestion is the mismatch
            // list, with reasonAndersQuestion2 and reasonAndersQuestion as their respective
            // free-text steps.
            AddSingleChoiceItem(reasonQuestion2, ADRES_NIET_BEREIKBAAR, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion2, CONTAINER_NIET_BEREIKBAAR, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion2, WEIGERING_KLANT, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion2, ADRES_ONJUIST, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion2, NIET_GEWEEST, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion2, ANDERS, reasonAndersQuestion2);

            AddSingleChoiceItem(reasonQuestion, IN_OPDRACHT_VAN_KLANT, barcodeQuestionOrRemarksQuestion);
            AddSingleChoiceItem(reasonQuestion, TE_WEINIG_CONTAINERS, barcodeQuestionOrRemarksQuestion);
            AddSingleChoiceItem(reasonQuestion, ANDERS, reasonAndersQuestion);

            reasonQuestion2.DefaultNextQuestion = remarksQuestion;
            reasonQuestion.DefaultNextQuestion = barcodeQuestionOrRemarksQuestion;
            reasonAndersQuestion.DefaultNextQuestion = barcodeQuestionOrRemarksQuestion;
            reasonAndersQuestion2.DefaultNextQuestion = remarksQuestion;
            scannedBarcodesQuestion.DefaultNextQuestion = remarksQuestion;

            root.FirstQuestion = aantalGelostQuestion;
            root.Questions.Add(aantalGelostQuestion);
            // Both links compare the unloaded answer itself. With amountToDeliver 3, an answer of
            // 0 satisfies both Equal 0 and NotEqual 3; an answer of 2 satisfies only the second;
            // an answer of 3 satisfies neither.
            aantalGelostQuestion.AddLink(new QuestionLinking<int?>
            {
                AnswerValueToEvaluate = 0,
                QuestionToValidateAnswerAgainst = aantalGelostQuestion,
                EqualityMode = EqualityEnum.Equal,
                LinkedQuestion = reasonQuestion2,
                LinkedReason = $"Aantal gelost is gelijk aan 0"
            });

            aantalGelostQuestion.AddLink(new QuestionLinking<int?>
            {
                AnswerValueToEvaluate = amountToDeliver,
                QuestionToValidateAnswerAgainst = aantalGelostQuestion,
                EqualityMode = EqualityEnum.NotEqual,
                LinkedQuestion = reasonQuestion,
                LinkedReason = $"Aantal gelost is anders dan opgegeven: {amountToDeliver}"
            });

            // Without a deviation, the flow goes straight to barcodes or remarks.
            aantalGelostQuestion.DefaultNextQuestion =
                barcodeQuestionOrRemarksQuestion;

            root.Questions.Add(aantalGelostQuestion);
            root.Questions.Add(reasonQuestion2);
            root.Questions.Add(reasonQuestion);
            root.Questions.Add(remarksQuestion);
            root.Questions.Add(scannedBarcodesQuestion);
            root.Questions.Add(reasonAndersQuestion2);
            root.Questions.Add(reasonAndersQuestion);

            return root;
        }

        /// <summary>
        /// Builds the exchange questionnaire in two halves that share one remarks question: first
        /// the unloaded count with the placement checks, then the loaded count with the pickup
        /// checks. Placement deviations that still allow loading (refusal, wrong address, not
        /// visited, customer instruction, too few containers, Anders) continue to the loaded count.
        /// Address or container unreachable ends at remarks and skips the loading half.
        /// </summary>
        private static Questionary GenerateWisselenSurvey(int amountToDeliver, int amountToRetrieve, bool enableBarcodeQuestion)
        {
            var root = new Questionary
            {
                UniqueQuestionaryIdId = Guid.NewGuid().ToString()
            };
            var aantalGelostQuestion = AantalGelostQuestion;
            var reasonQuestion = ReasonQuestion;
            var reasonQuestion2 = ReasonQuestion2;
            var aantalGeladenQuestion = AantalGeladenQuestion;
            var reasonQuestion3 = ReasonQuestion3;
            var aantalVolQuestion = AantalVolQuestion;
            var aantalKapotQuestion = AantalKapotQuestion;
            var reasonQuestion4 = ReasonQuestion4;
            var remarksQuestion = RemarksQuestion;
            var reasonAndersQuestion = ReasonAndersQuestion;
            // ReasonAndersQuestion2 has a QuestionId with a trailing underscore, so the loading
            // half's free-text answer gets its own id instead of sharing the unloading half's.
            var reasonAndersQuestion2 = ReasonAndersQuestion2;

            // Refusal, wrong address and not visited go on to the loaded count, since the pickup
            // may still happen. Unreachable address or container go directly to remarks.
            AddSingleChoiceItem(reasonQuestion2, ADRES_NIET_BEREIKBAAR, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion2, CONTAINER_NIET_BEREIKBAAR, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion2, WEIGERING_KLANT, aantalGeladenQuestion);
            AddSingleChoiceItem(reasonQuestion2, ADRES_ONJUIST, aantalGeladenQuestion);
            AddSingleChoiceItem(reasonQuestion2, NIET_GEWEEST, aantalGeladenQuestion);
            AddSingleChoiceItem(reasonQuestion2, ANDERS, reasonAndersQuestion);

            AddSingleChoiceItem(reasonQuestion, IN_OPDRACHT_VAN_KLANT, aantalGeladenQuestion);
            AddSingleChoiceItem(reasonQuestion, TE_WEINIG_CONTAINERS, aantalGeladenQuestion);
            AddSingleChoiceItem(reasonQuestion, ANDERS, reasonAndersQuestion);

            reasonQuestion2.DefaultNextQuestion = aantalGeladenQuestion;
            reasonQuestion.DefaultNextQuestion = aantalGeladenQuestion;
            reasonAndersQuestion.DefaultNextQuestion = aantalGeladenQuestion;

            // The survey starts at the unloaded count, so the placement half is always answered
            // before loading.
            root.FirstQuestion = aantalGelostQuestion;
            root.Questions.Add(aantalGelostQuestion);
            aantalGelostQuestion.AddLink(new QuestionLinking<int?>
            {
                AnswerValueToEvaluate = 0,
                QuestionToValidateAnswerAgainst = aantalGelostQuestion,
                EqualityMode = EqualityEnum.Equal,
                LinkedQuestion = reasonQuestion2,
                LinkedReason = $"Aantal gelost is gelijk aan 0"
            });

            aantalGelostQuestion.AddLink(new QuestionLinking<int?>
            {
                AnswerValueToEvaluate = amountToDeliver,
                QuestionToValidateAnswerAgainst = aantalGelostQuestion,
                EqualityMode = EqualityEnum.NotEqual,
                LinkedQuestion = reasonQuestion,
                LinkedReason = $"Aantal gelost is anders dan opgegeven: {amountToDeliver}"
            });

            // With no deviation in the unloaded count, the flow moves on to the loading half.
            aantalGelostQuestion.DefaultNextQuestion = aantalGeladenQuestion;

            // second part
            var scannedBarcodesQuestion = ScannedBarcodesQuestionGeladen;
            // The barcode flag affects only the loading half; the unloading half never offers
            // barcodes in this survey.
            var barcodeQuestionOrRemarksQuestion = enableBarcodeQuestion ? scannedBarcodesQuestion : remarksQuestion;

            AddSingleChoiceItem(reasonQuestion3, NIET_AANGEBODEN, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion3, ADRES_NIET_BEREIKBAAR, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion3, CONTAINER_NIET_BEREIKBAAR, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion3, WEIGERING_KLANT, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion3, ADRES_ONJUIST, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion3, TE_VOL, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion3, NIET_GEWEEST, remarksQuestion);
            // Anders on both the nothing-loaded list and the shortfall list leads to the same
            // reasonAndersQuestion2 object. Its single default then sends both to barcodes or
            // remarks.
            AddSingleChoiceItem(reasonQuestion3, ANDERS, reasonAndersQuestion2);

            AddSingleChoiceItem(reasonQuestion4, MINDER_AANGEBODEN, barcodeQuestionOrRemarksQuestion);
            AddSingleChoiceItem(reasonQuestion4, WEIGERING_KLANT, barcodeQuestionOrRemarksQuestion);
            AddSingleChoiceItem(reasonQuestion4, TE_VOL, barcodeQuestionOrRemarksQuestion);
            AddSingleChoiceItem(reasonQuestion4, ANDERS, reasonAndersQuestion2);

            reasonAndersQuestion2.DefaultNextQuestion = barcodeQuestionOrRemarksQuestion;

            aantalGeladenQuestion.DefaultNextQuestion = aantalVolQuestion;
            // A loaded count of 0 diverts to reasonQuestion3, whose choices all end at remarks,
            // except Anders.
            aantalGeladenQuestion.AddLink(new QuestionLinking<int?>
            {
                AnswerValueToEvaluate = 0,
                QuestionToValidateAnswerAgainst = aantalGeladenQuestion,
                EqualityMode = EqualityEnum.Equal,
                LinkedQuestion = reasonQuestion3,
                LinkedReason = $"Aantal geladen is gelijk aan 0"
            });
            reasonQuestion3.DefaultNextQuestion = remarksQuestion;

            aantalVolQuestion.DefaultNextQuestion = aantalKapotQuestion;
            aantalVolQuestion.MaxValueDataInput = aantalGeladenQuestion;
            // For example, amountToRetrieve 4 with 2 loaded fits this link's "kleiner dan
            // opgegeven" text; 4 or more loaded follows the default to barcodes or remarks.
            aantalKapotQuestion.AddLink(new QuestionLinking<int?>
            {
                QuestionToValidateAnswerAgainst = aantalGeladenQuestion,
                AnswerValueToEvaluate = amountToRetrieve,
                EqualityMode = EqualityEnum.Smaller,
                LinkedQuestion = reasonQuestion4,
                LinkedReason = $"Aantal geladen is kleiner dan opgegeven: {amountToRetrieve}"
            });

            aantalKapotQuestion.DefaultNextQuestion = barcodeQuestionOrRemarksQuestion;

            aantalKapotQuestion.MaxValueDataInput = aantalGeladenQuestion;

            reasonQuestion4.DefaultNextQuestion = barcodeQuestionOrRemarksQuestion;
            scannedBarcodesQuestion.DefaultNextQuestion = remarksQuestion;

            // Registers all twelve distinct question objects of the two halves, in an order
            // unrelated to the asking order.
            root.Questions.Add(aantalGelostQuestion);
            root.Questions.Add(reasonQuestion2);
            root.Questions.Add(reasonQuestion);
            root.Questions.Add(aantalGeladenQuestion);
            root.Questions.Add(aantalVolQuestion);
            root.Questions.Add(aantalKapotQuestion);
            root.Questions.Add(reasonQuestion3);
            root.Questions.Add(reasonQuestion4);
            root.Questions.Add(scannedBarcodesQuestion);
            root.Questions.Add(remarksQuestion);
            root.Questions.Add(reasonAndersQuestion);
            root.Questions.Add(reasonAndersQuestion2);
            return root;
        }

        /// <summary>
        /// Builds the Flow exchange survey. The unloading half matches GenerateWisselenSurvey. The
        /// loading half has no vol question: after the loaded count it asks kapot for box parcels
        /// or overmaats for others, and then always goes to the barcode question. There is no
        /// barcode flag; isABox is the only switch.
        /// </summary>
        private static Questionary GenerateFlowWisselenSurvey(int amountToDeliver, int amountToRetrieve, bool isABox)
        {
            var root = new Questionary
            {
                UniqueQuestionaryIdId = Guid.NewGuid().ToString()
            };

            var aantalGelostQuestion = AantalGelostQuestion;
            var reasonQuestion = ReasonQuestion;
            var reasonQuestion2 = ReasonQuestion2;
            var scannedBarcodesQuestion = ScannedBarcodesQuestionGeladen;
            var aantalGeladenQuestion = AantalGeladenQuestion;
            var reasonQuestion3 = ReasonQuestion3;
            var aantalOvermaatsQuestion = AantalOvermaatsQuestion;
            var aantalKapotQuestion = AantalKapotQuestion;
            var reasonQuestion4 = ReasonQuestion4;
            var remarksQuestion = RemarksQuestion;
            var reasonAndersQuestion = ReasonAndersQuestion;
            var reasonAndersQuestion2 = ReasonAndersQuestion;
            var reasonAndersQuestion3 = ReasonAndersQuestion2;
            var reasonAndersQuestion4 = ReasonAndersQuestion;
            // These two copy references, so they are the same objects as aantalGeladenQuestion and
            // scannedBarcodesQuestion. In contrast, reasonAndersQuestion, reasonAndersQuestion2
            // and reasonAndersQuestion4 come from separate getter calls and are three objects
            // sharing one QuestionId.
            var aantalGeladenQuestion2 = aantalGeladenQuestion;
            var scannedBarcodesQuestion2 = scannedBarcodesQuestion;

            AddSingleChoiceItem(reasonQuestion2, ADRES_NIET_BEREIKBAAR, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion2, CONTAINER_NIET_BEREIKBAAR, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion2, WEIGERING_KLANT, aantalGeladenQuestion);
            AddSingleChoiceItem(reasonQuestion2, ADRES_ONJUIST, aantalGeladenQuestion);
            AddSingleChoiceItem(reasonQuestion2, NIET_GEWEEST, aantalGeladenQuestion);
            // Anders on the zero-unloaded list uses its own free-text object,
            // reasonAndersQuestion2. Like the mismatch list's reasonAndersQuestion, it leads on to
            // the loaded count.
            AddSingleChoiceItem(reasonQuestion2, ANDERS, reasonAndersQuestion2);

            AddSingleChoiceItem(reasonQuestion, IN_OPDRACHT_VAN_KLANT, aantalGeladenQuestion2);
            AddSingleChoiceItem(reasonQuestion, TE_WEINIG_CONTAINERS, aantalGeladenQuestion2);
            AddSingleChoiceItem(reasonQuestion, ANDERS, reasonAndersQuestion);

            reasonQuestion2.DefaultNextQuestion = aantalGeladenQuestion;
            reasonAndersQuestion2.DefaultNextQuestion = aantalGeladenQuestion;
            reasonQuestion.DefaultNextQuestion = aantalGeladenQuestion2;
            reasonAndersQuestion.DefaultNextQuestion = aantalGeladenQuestion2;

            root.FirstQuestion = aantalGelostQuestion;
            // Same placement checks as GenerateWisselenSurvey: 0 unloaded points at
            // reasonQuestion2, and a count other than amountToDeliver points at reasonQuestion.
            aantalGelostQuestion.AddLink(new QuestionLinking<int?>
            {
                AnswerValueToEvaluate = 0,
                QuestionToValidateAnswerAgainst = aantalGelostQuestion,
                EqualityMode = EqualityEnum.Equal,
                LinkedQuestion = reasonQuestion2,
                LinkedReason = $"Aantal gelost is gelijk aan 0"
            });

            aantalGelostQuestion.AddLink(new QuestionLinking<int?>
            {
                AnswerValueToEvaluate = amountToDeliver,
                QuestionToValidateAnswerAgainst = aantalGelostQuestion,
                EqualityMode = EqualityEnum.NotEqual,
                LinkedQuestion = reasonQuestion,
                LinkedReason = $"Aantal gelost is anders dan opgegeven: {amountToDeliver}"
            });

            aantalGelostQuestion.DefaultNextQuestion = aantalGeladenQuestion;

            // second part
            AddSingleChoiceItem(reasonQuestion3, NIET_AANGEBODEN, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion3, ADRES_NIET_BEREIKBAAR, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion3, CONTAINER_NIET_BEREIKBAAR, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion3, WEIGERING_KLANT, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion3, ADRES_ONJUIST, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion3, TE_VOL, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion3, NIET_GEWEEST, remarksQuestion);
            // Anders on the nothing-loaded list uses reasonAndersQuestion4, which ends at remarks.
            AddSingleChoiceItem(reasonQuestion3, ANDERS, reasonAndersQuestion4);

            AddSingleChoiceItem(reasonQuestion4, MINDER_AANGEBODEN, scannedBarcodesQuestion2);
            AddSingleChoiceItem(reasonQuestion4, WEIGERING_KLANT, scannedBarcodesQuestion2);
            AddSingleChoiceItem(reasonQuestion4, TE_VOL, scannedBarcodesQuestion2);
            // The shortfall reasons, "Anders" and the default route all go through barcodes
            // first.
            AddSingleChoiceItem(reasonQuestion4, ANDERS, reasonAndersQuestion3);

            // reasonAndersQuestion3 is the underscore-id free-text step, so the shortfall Anders
            // answer is kept apart from the other three free-text answers.
            reasonAndersQuestion3.DefaultNextQuestion = scannedBarcodesQuestion2;
            reasonAndersQuestion4.DefaultNextQuestion = remarksQuestion;

            // maxField is the step after the loaded count: kapot for box parcels, otherwise
            // overmaats. The other candidate is still wired and registered, but no default or link
            // points at it.
            var maxField = isABox ? aantalKapotQuestion : aantalOvermaatsQuestion;
            aantalGeladenQuestion.DefaultNextQuestion = maxField;
            aantalGeladenQuestion.AddLink(new QuestionLinking<int?>
            {
                AnswerValueToEvaluate = 0,
                QuestionToValidateAnswerAgainst = aantalGeladenQuestion,
                EqualityMode = EqualityEnum.Equal,
                LinkedQuestion = reasonQuestion3,
                LinkedReason = $"Aantal geladen is gelijk aan 0"
            });

            reasonQuestion3.DefaultNextQuestion = remarksQuestion;

            // Both candidate follow-ups carry the same shortfall check of the loaded answer
            // against amountToRetrieve, so the check applies whichever one isABox selects; only
            // the reason text differs.
            aantalOvermaatsQuestion.AddLink(new QuestionLinking<int?>
            {
                QuestionToValidateAnswerAgainst = aantalGeladenQuestion,
                AnswerValueToEvaluate = amountToRetrieve,
                EqualityMode = EqualityEnum.Smaller,
                LinkedQuestion = reasonQuestion4,
                LinkedReason = $"Aantal geladen is anders dan opgegeven: {amountToRetrieve}"
            });
            aantalOvermaatsQuestion.MaxValueDataInput = aantalGeladenQuestion;
            // Each path from the loading half, whether deviating or not, reaches the barcode
            // question.
            aantalOvermaatsQuestion.DefaultNextQuestion = scannedBarcodesQuestion2;

            aantalKapotQuestion.AddLink(new QuestionLinking<int?>
            {
                QuestionToValidateAnswerAgainst = aantalGeladenQuestion,
                AnswerValueToEvaluate = amountToRetrieve,
                EqualityMode = EqualityEnum.Smaller,
                LinkedQuestion = reasonQuestion4,
                LinkedReason = $"Aantal geladen is kleiner dan opgegeven: {amountToRetrieve}"
            });
            aantalKapotQuestion.MaxValueDataInput = aantalGeladenQuestion;
            aantalKapotQuestion.DefaultNextQuestion = scannedBarcodesQuestion2;

            reasonQuestion4.DefaultNextQuestion = scannedBarcodesQuestion2;

            // The aliases are not added separately, so each of the fourteen objects appears once
            // in Questions.
            root.Questions.Add(aantalGelostQuestion);
            root.Questions.Add(reasonQuestion2);
            root.Questions.Add(reasonQuestion);
            root.Questions.Add(scannedBarcodesQuestion);
            root.Questions.Add(aantalGeladenQuestion);
            root.Questions.Add(aantalOvermaatsQuestion);
            root.Questions.Add(aantalKapotQuestion);
            root.Questions.Add(reasonQuestion3);
            root.Questions.Add(reasonQuestion4);
            root.Questions.Add(remarksQuestion);
            root.Questions.Add(reasonAndersQuestion);
            root.Questions.Add(reasonAndersQuestion2);
            root.Questions.Add(reasonAndersQuestion3);
            root.Questions.Add(reasonAndersQuestion4);

            return root;
        }

        /// <summary>
        /// Builds the Flow pickup survey. The loaded count comes first, and 0 diverts to the
        /// no-pickup reasons and then remarks. Otherwise the flow goes to kapot for box parcels or
        /// overmaats for others, and then always to barcodes and remarks. The shortfall check uses
        /// amountToRetrieve against the loaded answer, as in GenerateOphalenSurvey.
        /// </summary>
        private static Questionary GenerateFlowOphalenSurvey(int amountToRetrieve, bool isABox)
        {
            var root = new Questionary
            {
                UniqueQuestionaryIdId = Guid.NewGuid().ToString()
            };
            var aantalGeladenQuestion = AantalGeladenQuestion;
            var reasonQuestion = ReasonQuestion;
            var aantalOvermaatsQuestion = AantalOvermaatsQuestion;
            var aantalKapotQuestion = AantalKapotQuestion;
            var reasonQuestion2 = ReasonQuestion2;
            var scannedBarcodesQuestion = ScannedBarcodesQuestionGeladen;
            var remarksQuestion = RemarksQuestion;
            var reasonAndersQuestion = ReasonAndersQuestion;
            var reasonAndersQuestion2 = ReasonAndersQuestion;
            // This is a reference copy, so scannedBarcodesQuestion2 and scannedBarcodesQuestion
            // are one object; only one barcode step is registered.
            var scannedBarcodesQuestion2 = scannedBarcodesQuestion;

            AddSingleChoiceItem(reasonQuestion, NIET_AANGEBODEN, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, ADRES_NIET_BEREIKBAAR, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, CONTAINER_NIET_BEREIKBAAR, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, WEIGERING_KLANT, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, ADRES_ONJUIST, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, TE_VOL, remarksQuestion);
            AddSingleChoiceItem(reasonQuestion, NIET_GEWEEST, remarksQuestion);
            // Anders on the no-pickup list uses reasonAndersQuestion2, which ends at remarks.
            // Anders on the shortfall list uses reasonAndersQuestion, which continues to barcodes.
            AddSingleChoiceItem(reasonQuestion, ANDERS, reasonAndersQuestion2);

            AddSingleChoiceItem(reasonQuestion2, MINDER_AANGEBODEN, scannedBarcodesQuestion);
            AddSingleChoiceItem(reasonQuestion2, WEIGERING_KLANT, scannedBarcodesQuestion);
            AddSingleChoiceItem(reasonQuestion2, TE_VOL, scannedBarcodesQuestion);
            AddSingleChoiceItem(reasonQuestion2, ANDERS, reasonAndersQuestion);

            reasonAndersQuestion.DefaultNextQuestion = scannedBarcodesQuestion;
            reasonAndersQuestion2.DefaultNextQuestion = remarksQuestion;

            // As in the Flow exchange survey, only the selected count question is reachable from
            // the loaded count; the other is still registered.
            var field = isABox ? aantalKapotQuestion : aantalOvermaatsQuestion;
            aantalGeladenQuestion.DefaultNextQuestion = field;
            aantalGeladenQuestion.AddLink(new QuestionLinking<int?>
            {
                AnswerValueToEvaluate = 0,
                QuestionToValidateAnswerAgainst = aantalGeladenQuestion,
                EqualityMode = EqualityEnum.Equal,
                LinkedQuestion = reasonQuestion,
                LinkedReason = $"Aantal geladen is gelijk aan 0"
            });

            reasonQuestion.DefaultNextQuestion = remarksQuestion;

            // For example, amountToRetrieve 6 with 4 loaded fits this shortfall text and points at
            // reasonQuestion2, whose choices lead to barcodes.
            aantalOvermaatsQuestion.AddLink(new QuestionLinking<int?>
            {
                QuestionToValidateAnswerAgainst = aantalGeladenQuestion,
                AnswerValueToEvaluate = amountToRetrieve,
                EqualityMode = EqualityEnum.Smaller,
                LinkedQuestion = reasonQuestion2,
                LinkedReason = $"Aantal geladen is anders dan opgegeven: {amountToRetrieve}"
            });
            aantalOvermaatsQuestion.MaxValueDataInput = aantalGeladenQuestion;
            aantalOvermaatsQuestion.DefaultNextQuestion = scannedBarcodesQuestion2;

            aantalKapotQuestion.AddLink(new QuestionLinking<int?>
            {
                QuestionToValidateAnswerAgainst = aantalGeladenQuestion,
                AnswerValueToEvaluate = amountToRetrieve,
                EqualityMode = EqualityEnum.Smaller,
                LinkedQuestion = reasonQuestion2,
                LinkedReason = $"Aantal geladen is anders dan opgegeven: {amountToRetrieve}"
            });
            aantalKapotQuestion.MaxValueDataInput = aantalGeladenQuestion;
            aantalKapotQuestion.DefaultNextQuestion = scannedBarcodesQuestion2;

            reasonQuestion2.DefaultNextQuestion = scannedBarcodesQuestion2;
            // Every path that reaches barcodes ends at remarks, which is given no next question,
            // so remarks is the final step.
            scannedBarcodesQuestion.DefaultNextQuestion = remarksQuestion;

            root.FirstQuestion = aantalGeladenQuestion;
            root.Questions.Add(aantalGeladenQuestion);
            root.Questions.Add(aantalOvermaatsQuestion);
            root.Questions.Add(aantalKapotQuestion);
            root.Questions.Add(reasonQuestion);
            root.Questions.Add(reasonQuestion2);
            root.Questions.Add(remarksQuestion);
            root.Questions.Add(reasonAndersQuestion);
            root.Questions.Add(reasonAndersQuestion2);
            root.Questions.Add(scannedBarcodesQuestion);

            return root;
        }

        #endregion

        #region Questions

        /// <summary>
        /// Each read builds a new IntegerQuestion that accepts 0 to 100 and is obligatory. Two
        /// reads never share state, so a builder that needs one step in two places must reuse the
        /// local variable rather than read the property again.
        /// </summary>
        private static IntegerQuestion AantalGeladenQuestion
        {
            get
            {
                var aantalGeladenQuestion = new IntegerQuestion
                {
                    Description = "Aantal geladen?",
                    QuestionId = "aantal_geladen",
                    MinValue = 0,
                    MaxValue = 100,
                    Obligatory = true
                };
                return aantalGeladenQuestion;
            }
        }

        /// <summary>
        /// ReasonQuestion to ReasonQuestion4 differ only in QuestionId, so a survey with up to four
        /// reason lists keeps their answers apart. Each starts without options; AddSingleChoiceItem
        /// fills them in.
        /// </summary>
        private static MultipleChoiceQuestion ReasonQuestion
        {
            get
            {
                var reasonQuestion = new MultipleChoiceQuestion
                {
                    AllowMultipleSelect = false,
                    Description = "Reden van de volgende afwijking:",
                    Obligatory = true,
                    QuestionId = "stop_reason"
                };
                return reasonQuestion;
            }
        }

        /// <summary>
        /// Id stop_reason2; the builders use it for the second reason list, whether that list
        /// covers zero-unloaded or shortfall.
        /// </summary>
        private static MultipleChoiceQuestion ReasonQuestion2
        {
            get
            {
                var reasonQuestion2 = new MultipleChoiceQuestion
                {
                    AllowMultipleSelect = false,
                    Description = "Reden van de volgende afwijking:",
                    Obligatory = true,
                    QuestionId = "stop_reason2"
                };
                return reasonQuestion2;
            }
        }

        /// <summary>
        /// Id stop_reason3; only the exchange surveys use it, for the nothing-loaded list of the
        /// loading half.
        /// </summary>
        private static MultipleChoiceQuestion ReasonQuestion3
        {
            get
            {
                var reasonQuestion3 = new MultipleChoiceQuestion
                {
                    AllowMultipleSelect = false,
                    Description = "Reden van de volgende afwijking:",
                    Obligatory = true,
                    QuestionId = "stop_reason3"
                };
                return reasonQuestion3;
            }
        }

        /// <summary>
        /// Id stop_reason4; only the exchange surveys use it, for the shortfall list of the loading
        /// half.
        /// </summary>
        private static MultipleChoiceQuestion ReasonQuestion4
        {
            get
            {
                var reasonQuestion4 = new MultipleChoiceQuestion
                {
                    AllowMultipleSelect = false,
                    Description = "Reden van de volgende afwijking:",
                    Obligatory = true,
                    QuestionId = "stop_reason4"
                };
                return reasonQuestion4;
            }
        }

        /// <summary>
        /// Optional free text. Every builder routes its paths here as the last step.
        /// </summary>
        private static StringQuestion RemarksQuestion
        {
            get
            {
                var remarksQuestion = new StringQuestion
                {
                    Description = "Zijn er nog vragen of opmerkingen?",
                    Obligatory = false,
                    QuestionId = "opmerkingen_van_chauffeur"
                };
                return remarksQuestion;
            }
        }

        /// <summary>
        /// Obligatory free text reached from an Anders choice. Several objects with this same
        /// QuestionId can exist in one survey.
        /// </summary>
        private static StringQuestion ReasonAndersQuestion
        {
            get
            {
                var reasonAndersQuestion = new StringQuestion
                {
                    Description = "Omschrijf reden anders",
                    Obligatory = true,
                    QuestionId = "opmerkingen_van_chauffeur_anders"
                };
                return reasonAndersQuestion;
            }
        }

        /// <summary>
        /// Same question with a trailing underscore in its QuestionId, which keeps its answer
        /// separate from ReasonAndersQuestion in the exchange surveys.
        /// </summary>
        private static StringQuestion ReasonAndersQuestion2
        {
            get
            {
                var reasonAndersQuestion2 = new StringQuestion
                {
                    Description = "Omschrijf reden anders",
                    Obligatory = true,
                    QuestionId = "opmerkingen_van_chauffeur_anders_"
                };
                return reasonAndersQuestion2;
            }
        }

        /// <summary>
        /// Same 0 to 100 obligatory bounds as the other counts; only the non-Flow pickup and
        /// exchange surveys ask it.
        /// </summary>
        private static IntegerQuestion AantalVolQuestion
        {
            get
            {
                var aantalVolQuestion = new IntegerQuestion
                {
                    Description = "Aantal vol?",
                    QuestionId = "aantal_vol",
                    MinValue = 0,
                    MaxValue = 100,
                    Obligatory = true
                };
                return aantalVolQuestion;
            }
        }

        /// <summary>
        /// Used only in the Flow surveys, for parcels without a box unit.
        /// </summary>
        private static IntegerQuestion AantalOvermaatsQuestion
        {
            get
            {
                var aantalOvermaatsQuestion = new IntegerQuestion
                {
                    Description = "Aantal overmaats?",
                    QuestionId = "aantal_overmaats",
                    MinValue = 0,
                    MaxValue = 100,
                    Obligatory = true
                };
                return aantalOvermaatsQuestion;
            }
        }

        /// <summary>
        /// The non-Flow surveys always ask it after vol; the Flow surveys ask it only for box
        /// parcels.
        /// </summary>
        private static IntegerQuestion AantalKapotQuestion
        {
            get
            {
                var aantalKapotQuestion = new IntegerQuestion
                {
                    Description = "Aantal kapot?",
                    QuestionId = "aantal_kapot",
                    MinValue = 0,
                    MaxValue = 100,
                    Obligatory = true
                };
                return aantalKapotQuestion;
            }
        }

        /// <summary>
        /// The unloaded count, first step in the placement and exchange surveys and second in the
        /// empty-out survey.
        /// </summary>
        private static IntegerQuestion AantalGelostQuestion
        {
            get
            {
                var aantalGelostQuestion = new IntegerQuestion
                {
                    Description = "Aantal gelost?",
                    QuestionId = "aantal_gelost",
                    MinValue = 0,
                    MaxValue = 100,
                    Obligatory = true
                };
                return aantalGelostQuestion;
            }
        }

        /// <summary>
        /// Optional comma-separated barcode entry for placed containers; it differs from the
        /// geladen variant only by QuestionId.
        /// </summary>
        private static StringQuestion ScannedBarcodesQuestionGeplaatst
        {
            get
            {
                var scannedBarcodesQuestion = new StringQuestion
                {
                    Description = "Voer hier je barcode(s) in (gescheiden door een ,)",
                    Obligatory = false,
                    QuestionId = "gescande_containers_geplaatst"
                };
                return scannedBarcodesQuestion;
            }
        }

        /// <summary>
        /// Optional comma-separated barcode entry for loaded containers, used by the pickup and
        /// exchange surveys.
        /// </summary>
        private static StringQuestion ScannedBarcodesQuestionGeladen
        {
            get
            {
                var scannedBarcodesQuestion2 = new StringQuestion
                {
                    Description = "Voer hier je barcode(s) in (gescheiden door een ,)",
                    Obligatory = false,
                    QuestionId = "gescande_containers_geladen"
                };
                return scannedBarcodesQuestion2;
            }
        }

        /// <summary>
        /// Adds one option whose id and shown text are the same label, then registers a link from a
        /// one-element option list to nextQuestion with equalityEnum, which every caller leaves at
        /// Equal. Adding the same label twice produces two options with the same id.
        /// </summary>
        private static void AddSingleChoiceItem(MultipleChoiceQuestion questionToExtend, string questionTextAndId,
            IQuestion nextQuestion, EqualityEnum equalityEnum = EqualityEnum.Equal)
        {
            SingleChoiceOption singleChoiceOption = new SingleChoiceOption
            {
                QuestionId = questionTextAndId,
                Text = questionTextAndId
            };
            questionToExtend.PossibleOptions.Add(singleChoiceOption);
            questionToExtend.AddLink(new List<SingleChoiceOption>(new[] {singleChoiceOption}), equalityEnum,
                nextQuestion);
        }

        #endregion
    }
}
