/*
 * Builds the delivery-app questionnaires for this customer's parcels from each parcel's delivery
 * type and free-text remark. DetectNeeds scans the remarks of a stop's parcels for trigger words
 * and pickup type, and merges what it finds into one NeedsCollection entry per need.
 * GetSurveyForParcels turns those needs into a single shared questionary plus a map from each
 * question id to the parcel ids it answers for. A pickup need switches to the pickup questionary
 * instead. UpdateParcel attaches a per-parcel questionary once, built by CreateSurveyForDelivery
 * or CreateSurveyForPickup, which read the same remark triggers directly from that one parcel.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;
using Evrinor.Core.Models;
using Evrinor.Core.Models.ReporterExtensions;
using Evrinor.Service.Customerlogic.Cloud;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Evrinor.Core.Interfaces;
using QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions;

namespace Evrinor.Service.Customerlogic.DorvaBex
{
    public class DorvaBexCustomerLogic : CloudCustomerLogic, IEvrinorCustomerLogic
    {
        /// <summary>
        /// Remark markers, matched case-sensitively with Contains; cash and contract-step lines are
        /// copied into option texts.
        /// </summary>
        private const string cashTriggerWord = "Rembours:";
        private const string contractStepTriggerWord = "CS: ";
        private const string signatureTriggerWord = "Handt";

        /// <summary>
        /// Id of the top-level choice question in both delivery and pickup questionaries, and the
        /// key GenerateMapForPickup maps first.
        /// </summary>
        private const string DELIVERED_STATUS = "DELIVERED";

        /// <summary>
        /// What one need carries: text to show on an option and the parcels that raised it.
        /// </summary>
        private class NeedDetails
        {
            public string ExtraText { get; set; }
            public List<string> BelongsToTheseParcelIDs { get; set; }

        }
        /// <summary>
        /// Holds at most one entry per need, so several parcels raising the same need share one
        /// entry.
        /// </summary>
        private class NeedsCollection : Dictionary<Needs, NeedDetails>
        {
            /// <summary>
            /// Wraps a single parcel id in a fresh list, so the collection owns every list it
            /// stores.
            /// </summary>
            public void AddOrUpdate(Needs need, string extraText, string parcelId)
            {
                AddOrUpdate(need, new NeedDetails() { ExtraText = extraText, BelongsToTheseParcelIDs = new List<string>() { parcelId } });
            }

            /// <summary>
            /// When the need exists, the incoming parcel ids are appended, and the text is appended
            /// on a new line only if it differs from the whole stored text. For example, "CS: A"
            /// then "CS: A" stays "CS: A" with two ids; then "CS: B" gives "CS: A" + newline + "CS:
            /// B". A later "CS: A" is compared with that joined text, so it is appended again. The
            /// passed details object itself is stored only for a new need.
            /// </summary>
            public void AddOrUpdate(Needs need, NeedDetails details)
            {
                if (this.ContainsKey(need))
                {
                    this[need].BelongsToTheseParcelIDs.AddRange(details.BelongsToTheseParcelIDs);
                    if (details.ExtraText != this[need].ExtraText)
                        this[need].ExtraText += Environment.NewLine + details.ExtraText;
                }
                else
                    this.Add(need, details);
            }
        }
        /// <summary>
        /// Needs a stop's parcels can raise; each changes which options or questions the shared
        /// survey gets.
        /// </summary>
        private enum Needs
        {
            CS,
            Signature,
            Cash,
            Pickup
        }
        
        /// <summary>
        /// One parcel can raise several needs, and a pickup parcel is still scanned for the remark
        /// triggers. An empty input gives an empty collection.
        /// </summary>
        private NeedsCollection DetectNeeds(IEnumerable<Parcel> selectedParcels)
        {
            NeedsCollection needs = new NeedsCollection();
            foreach (var p in selectedParcels)
            {
                if (p.DeliveryType == DeliveryType.Pickup)
                {
                    needs.AddOrUpdate(Needs.Pickup, string.Empty, p.ParcelId);
                }

                // Splitting on each character of Environment.NewLine means "\r\n" yields an empty
                // entry between lines; the empty entries are harmless because the Find calls below
                // look for a trigger word. A null Remark counts as an empty one.
                var remarkLines = (p.Remark ?? string.Empty).Split(Environment.NewLine.ToCharArray());
                // Only the first line containing the contract-step marker is kept for each parcel.
                var contractStepRemarkLine = new List<string>(remarkLines).Find(r => r.Contains((contractStepTriggerWord)));
                if (contractStepRemarkLine != null)
                {
                    needs.AddOrUpdate(Needs.CS, contractStepRemarkLine, p.ParcelId);
                }


                // Cash keeps the trigger line prefixed with the received-amount phrase, so
                // GetSurveyForParcels can append it to the delivered option.
                if (p.Remark?.Contains(cashTriggerWord) == true && remarkLines.Length != 0)
                {
                    var cashRemarkLine = new List<string>(remarkLines).Find(r => r.Contains(cashTriggerWord));
                    if (!string.IsNullOrWhiteSpace(cashRemarkLine))
                        needs.AddOrUpdate(Needs.Cash, ", remboursbedrag ontvangen" + Environment.NewLine + cashRemarkLine, p.ParcelId);
                }

                // The signature trigger is searched across the whole remark, not per line, and
                // carries no text.
                if (p.Remark?.Contains(signatureTriggerWord) == true)
                {
                    needs.AddOrUpdate(Needs.Signature, string.Empty, p.ParcelId);
                }
            }
            return needs;
        }


        /// <summary>
        /// Option ids below are the status values a chosen answer reports; delivery ones are short
        /// codes, pickup ones carry the full prefix.
        /// </summary>
        private const string BOTH_CONSIGNEE_UNKNOWN = "11";
        private const string DELIVERY_PREFIX = "DELIVERED_STATUS_";
        private const string HAS_BEEN_DELIVERD_AT_NEIGHBOURS = "21";
        private const string NOT_AT_HOME = "10";



        private const string DELIVERY_DONE = "22";

        private const string PICKUP_PREFIX = "PICKUP_STATUS_";
        private const string PICKUP_DONE = "PICKUP_STATUS_25";
        private const string PICKUP_REFUSED = "PICKUP_STATUS_3";
        private const string PICKUP_CONSIGNEE_UNKNOWN = "PICKUP_STATUS_11";

        private const string DELIVERY_NoMoneyDeliverAgain = "12";
        private const string DELIVERY_NoMoneyReturnToCustomer = "13";
        private const string DELIVERY_Refused = "30";
        private const string DELIVERY_Damaged = "DELIVERED_STATUS_DAMAGED";
        private const string DELIVERY_AdressUnknown = "DELIVERED_STATUS_ADDRESSUNKNOWN";
        private const string DELIVERY_ConsigneeUnknown = "DELIVERED_STATUS_11";

        /// <summary>
        /// Question ids key both the questions and the QuestionToParcelMapper entries.
        /// </summary>
        private const string QUESTION_ID_SIGNATURE = "SIGNATURE";
        private const string QUESTION_ID_NAME = "NAME";
        private const string QUESTION_ID_KIBCARD = "KIBNR";
        private const string QUESTION_ID_HOUSENUMBER_ADDITION = "HOUSENRADD";
        private const string QUESTION_ID_HOUSENUMBER = "HOUSENR";
        private const string QUESTION_ID_ZIPCODE = "ZIPCODE";
        private const string QUESTION_ID_REMARK = "REMARK";

        private const string KIB_BARCODE_BUTTON_TEXT = "Klik hier om kibkaart in te scannen";

        /// <summary>
        /// Builds one questionary for all selected parcels at an address. It returns it with a
        /// mapper that tells, per question id, which parcels the answer applies to. Every question
        /// is mapped to all parcels except the signature, which only covers parcels whose remark
        /// asked for one.
        /// </summary>
        public override Tuple<Questionary, QuestionToParcelMapper> GetSurveyForParcels(IEnumerable<Parcel> selectedParcels, Address address)
        {
            var questionToParcelMapper = new QuestionToParcelMapper();
            var allParcelIds = selectedParcels.Select(p => p.ParcelId);
            var surveyUsedForAllParcels = new Questionary();
            surveyUsedForAllParcels.UniqueQuestionaryIdId = Guid.NewGuid().ToString();
            // The consignee's zip code, if the address has one, pre-fills the neighbour zip
            // question.
            var consigneeZipCode = address?.ReadableAddress?.Zipcode;
            var needs = DetectNeeds(selectedParcels);

            // Reaching this branch means at least one parcel had pickup type, so the sequence is
            // non-empty. The pickup survey is built from its first parcel, whichever type that
            // parcel has, while the map covers all parcel ids.
            if (needs.ContainsKey(Needs.Pickup))
            {
                //only 1 parcel in custumorlogic for pickup
                var pickupSurvey = CreateSurveyForPickup(selectedParcels.First());
                var pickupMap = GenerateMapForPickup(allParcelIds);
                return Tuple.Create(pickupSurvey, pickupMap);
            }

            #region initial controls
            // Single-select root question; its chosen option's id is the reported status, and
            // links from options decide follow-up questions.
            var deliveryType = new MultipleChoiceQuestion()
            {
                AllowMultipleSelect = false,
                Description = "Delivery - Selecteer afhandeling",
                Obligatory = true,
                QuestionId = DELIVERED_STATUS
            };
            questionToParcelMapper.Add(deliveryType.QuestionId, allParcelIds);
            
            var deliveryDone = new SingleChoiceOption() { QuestionId = DELIVERY_DONE, Text = "Afgeleverd op locatie" };
            var notAtHome = new SingleChoiceOption() { QuestionId = NOT_AT_HOME, Text = "Niet thuis" };
            // Choosing delivery at the neighbours leads to the neighbour address questions linked
            // further down.
            var hasBeenDeliverdAtNeighbours = new SingleChoiceOption() { QuestionId = HAS_BEEN_DELIVERD_AT_NEIGHBOURS, Text = "Afgeleverd bij buren" + Environment.NewLine + "Let op: KIB achterlaten!" };

            if (needs.ContainsKey(Needs.CS))
            {
                // The contract-step text may hold several parcels' lines joined by newlines by
                // NeedsCollection.
                notAtHome.Text += Environment.NewLine + needs[Needs.CS].ExtraText;
            }


            var refused = new SingleChoiceOption() { QuestionId = DELIVERY_Refused, Text = "Geweigerd" };
            
            var refusedDamage = new SingleChoiceOption() { QuestionId = DELIVERY_Damaged, Text = "Beschadigd" };
            var refusedAdressUnknown = new SingleChoiceOption() { QuestionId = DELIVERY_AdressUnknown, Text = "Adres onbekend" };
            var refusedConsigneeUnknown = new SingleChoiceOption() { QuestionId = DELIVERY_ConsigneeUnknown, Text = "Geadresseerde onbekend / verhuisd" };

            deliveryType.PossibleOptions.Add(deliveryDone);
            deliveryType.PossibleOptions.Add(notAtHome);
            deliveryType.PossibleOptions.Add(hasBeenDeliverdAtNeighbours);
            deliveryType.PossibleOptions.Add(refused);
            deliveryType.PossibleOptions.Add(refusedDamage);
            deliveryType.PossibleOptions.Add(refusedAdressUnknown);
            deliveryType.PossibleOptions.Add(refusedConsigneeUnknown);


            // Shared follow-up for both refused and damaged, so the driver must describe either
            // outcome.
            var refuseReason = new StringQuestion()
            {
                Description = "Omschrijving",
                Obligatory = true,
                QuestionId = QUESTION_ID_REMARK
            };
            questionToParcelMapper.Add(refuseReason.QuestionId, allParcelIds);

            deliveryType.AddLink(new List<SingleChoiceOption>() { refused }, EqualityEnum.Equal, refuseReason);
            deliveryType.AddLink(new List<SingleChoiceOption>() { refusedDamage }, EqualityEnum.Equal, refuseReason);

            #endregion

            #region cashOptions
            // With a cash need, the delivered option shows the merged cash lines after a line
            // break. Two extra no-money outcomes are offered, one to offer again and one to return
            // to sender.
            if (needs.ContainsKey(Needs.Cash))
            {
                deliveryDone.Text += Environment.NewLine + needs[Needs.Cash].ExtraText;
                var cashNotReceivedDeliverAgain = new SingleChoiceOption() { QuestionId = DELIVERY_NoMoneyDeliverAgain, Text = "Geen geld, opnieuw aanbieden" };
                var cashNotReceivedReturn = new SingleChoiceOption() { QuestionId = DELIVERY_NoMoneyReturnToCustomer, Text = "Geen geld, retour afzender" };
                deliveryType.PossibleOptions.Add(cashNotReceivedDeliverAgain);
                deliveryType.PossibleOptions.Add(cashNotReceivedReturn);
            }
            #endregion
            #region name question
            // Asked only when a signature is needed: that branch links it from the delivered
            // option and from the neighbour zip code.
            var consigneeName = new StringQuestion()
            {
                Description = "Naam ontvanger",
                Obligatory = true,
                QuestionId = QUESTION_ID_NAME
            };
            questionToParcelMapper.Add(consigneeName.QuestionId, allParcelIds);
            #endregion
            // Asked after "not at home"; accepts 9 to 10 characters and offers Code39 barcode
            // scanning.
            var kibCard = new EnhancedStringQuestion()
            {
                Description = "KIB Nummer",
                Obligatory = true,
                MinLength = 9,
                MaxLength = 10,
                QuestionId = QUESTION_ID_KIBCARD,
                BarcodeButtonText = KIB_BARCODE_BUTTON_TEXT,
                EnabledBarcodeTypes = BarcodeTypes.Code39
            };
            questionToParcelMapper.Add(kibCard.QuestionId, allParcelIds);
            

            #region neighbourquestions

            // Neighbour chain: house number, then optional addition, then zip code, reached only
            // from the neighbours option.
            var neighbourHouseNumber = new IntegerQuestion()
            {
                Description = "Huisnummer buren (exclusief eventuele toevoeging)",
                Obligatory = true,
                QuestionId = QUESTION_ID_HOUSENUMBER
            };
            questionToParcelMapper.Add(neighbourHouseNumber.QuestionId, allParcelIds);


            var neighbourHouseNumberAddition = new StringQuestion()
            {
                Description = "Huisnummer toevoeging",
                Obligatory = false,
                QuestionId = QUESTION_ID_HOUSENUMBER_ADDITION
            };
            questionToParcelMapper.Add(neighbourHouseNumberAddition.QuestionId, allParcelIds);

            // Fixed length of 6 matches the space-free form the description asks for.
            var neighbourZipCode = new StringQuestion()
            {
                Description = "Postcode buren (zonder spaties)",
                Obligatory = true,
                MinLength = 6,
                MaxLength = 6,
                QuestionId = QUESTION_ID_ZIPCODE
            };
            questionToParcelMapper.Add(neighbourZipCode.QuestionId, allParcelIds);

            if (!string.IsNullOrWhiteSpace(consigneeZipCode))
            {
                // Whitespace is removed so the pre-filled value fits the length limits; for
                // example "1234 AB" becomes "1234AB".
                neighbourZipCode.Value = Regex.Replace(consigneeZipCode, @"\s+", string.Empty);
            }

            deliveryType.AddLink(new List<SingleChoiceOption>() { hasBeenDeliverdAtNeighbours }, EqualityEnum.Equal, neighbourHouseNumber);
            neighbourHouseNumber.DefaultNextQuestion = neighbourHouseNumberAddition;
            neighbourHouseNumberAddition.DefaultNextQuestion = neighbourZipCode;
            #endregion

            // Not at home leads to the KIB card number, which is the only follow-up that outcome
            // gets.
            deliveryType.AddLink(new List<SingleChoiceOption>() { notAtHome }, EqualityEnum.Equal, kibCard);
            #region customersignature
            // With a signature need, both "delivered" and the end of the neighbour chain continue
            // to the recipient's name and then the signature pad.
            if (needs.ContainsKey(Needs.Signature))
            {
                deliveryDone.Text += Environment.NewLine + "Let op: Handtekening vereist.";
                deliveryType.AddLink(new List<SingleChoiceOption>() { deliveryDone }, EqualityEnum.Equal, consigneeName);

                var signature = new SignaturePadQuestion()
                {
                    Description = "Handtekening",
                    QuestionId = QUESTION_ID_SIGNATURE
                };
                // Unlike the other questions, the signature answer maps only to the parcels whose
                // remark contained the signature trigger.
                questionToParcelMapper.Add(signature.QuestionId, needs[Needs.Signature].BelongsToTheseParcelIDs);
                surveyUsedForAllParcels.Questions.Add(signature);

                consigneeName.DefaultNextQuestion = signature;
                neighbourZipCode.DefaultNextQuestion = consigneeName;
            }
            #endregion

            // The root question is set as the start; the remaining questions are reached through
            // its links and the default-next chains.
            surveyUsedForAllParcels.FirstQuestion = deliveryType;
            surveyUsedForAllParcels.Questions.Add(deliveryType);

            surveyUsedForAllParcels.Questions.Add(consigneeName);
            surveyUsedForAllParcels.Questions.Add(refuseReason);
            surveyUsedForAllParcels.Questions.Add(kibCard);
            surveyUsedForAllParcels.Questions.Add(neighbourZipCode);
            surveyUsedForAllParcels.Questions.Add(neighbourHouseNumber);
            surveyUsedForAllParcels.Questions.Add(neighbourHouseNumberAddition);
    
            return Tuple.Create(surveyUsedForAllParcels, questionToParcelMapper);
        }

        /// <summary>
        /// Maps the three question ids the pickup questionary contains to every parcel of the stop.
        /// </summary>
        private QuestionToParcelMapper GenerateMapForPickup(IEnumerable<string> allParcelIds)
        {
            var questionToParcelMapper = new QuestionToParcelMapper();
            questionToParcelMapper.Add(DELIVERED_STATUS, allParcelIds);
            questionToParcelMapper.Add(QUESTION_ID_REMARK, allParcelIds);
            questionToParcelMapper.Add(QUESTION_ID_KIBCARD, allParcelIds);
            return questionToParcelMapper;
        }

        /// <summary>
        /// Leaves a parcel that already has a survey untouched, so calling this repeatedly builds
        /// at most one survey per parcel. Any delivery type other than Delivery gets the pickup
        /// survey.
        /// </summary>
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            if (parcelToUpdate.Survey != null)
                return parcelToUpdate;

            var consigneeZipCode = address?.ReadableAddress?.Zipcode;
            parcelToUpdate.Survey = parcelToUpdate.DeliveryType == DeliveryType.Delivery ? CreateSurveyForDelivery(parcelToUpdate, consigneeZipCode) : CreateSurveyForPickup(parcelToUpdate);
            return parcelToUpdate;
        }

        /// <summary>
        /// Single-parcel pickup questionary. Pickup done and address unknown end the survey.
        /// Refused asks for a reason, and not at home asks for the KIB card number.
        /// </summary>
        public Questionary CreateSurveyForPickup(Parcel input)
        {
            var surveyUsedForAnyParcel = new Questionary();
            surveyUsedForAnyParcel.UniqueQuestionaryIdId = Guid.NewGuid().ToString();
            // Same split as DetectNeeds; a null remark yields one empty line and no contract-step
            // match.
            var remarkLines = (input.Remark ?? string.Empty).Split(Environment.NewLine.ToCharArray());

            #region pickupOptions
            var pickupType = new MultipleChoiceQuestion()
            {
                AllowMultipleSelect = false,
                Description = "Pickup - Selecteer afhandeling",
                Obligatory = true,
                QuestionId = DELIVERED_STATUS
            };
            pickupType.PossibleOptions.Add(new SingleChoiceOption() { QuestionId = PICKUP_DONE, Text = "Opgehaald op locatie" });
            var notAtHome = new SingleChoiceOption() { QuestionId = NOT_AT_HOME, Text = "Niet thuis" };
            var pickupRefused = new SingleChoiceOption() { QuestionId = PICKUP_REFUSED, Text = "Geweigerd" };
            // Reuses the delivery address-unknown id, so both survey kinds report the same status
            // for that outcome.
            var pickupAdressUnknown = new SingleChoiceOption() { QuestionId = DELIVERY_AdressUnknown, Text = "Adres onbekend" };

            pickupType.PossibleOptions.Add(notAtHome);
            pickupType.PossibleOptions.Add(pickupRefused);
            pickupType.PossibleOptions.Add(pickupAdressUnknown);

            // Only the first contract-step line of this parcel's remark is shown under "Niet
            // thuis".
            var contractStepRemarkLine = new List<string>(remarkLines).Find(r => r.Contains((contractStepTriggerWord)));
            if(contractStepRemarkLine!=null)
            {
                notAtHome.Text += Environment.NewLine + contractStepRemarkLine;
            }


            // Asked only when the pickup is refused, through the link set just below.
            var refuseReason = new StringQuestion()
            {
                Description = "Reden geweigerd?",
                Obligatory = true,
                QuestionId = QUESTION_ID_REMARK
            };

            pickupType.AddLink(new List<SingleChoiceOption>() { pickupRefused }, EqualityEnum.Equal, refuseReason);
            var kibCard = new EnhancedStringQuestion()
            {
                Description = "KIB Nummer",
                Obligatory = true,
                MinLength = 9,
                MaxLength = 10,
                QuestionId = QUESTION_ID_KIBCARD,
                BarcodeButtonText = KIB_BARCODE_BUTTON_TEXT,
                EnabledBarcodeTypes = BarcodeTypes.Code39
            };

            // Without this link the KIB question would sit in the list with no option leading to
            // it.
            pickupType.AddLink(new List<SingleChoiceOption>() { notAtHome }, EqualityEnum.Equal, kibCard);
            #endregion

            // The root choice question starts the survey; the other two are reachable only through
            // its links.
            surveyUsedForAnyParcel.FirstQuestion = pickupType;
            surveyUsedForAnyParcel.Questions.Add(pickupType);
            surveyUsedForAnyParcel.Questions.Add(refuseReason);
            surveyUsedForAnyParcel.Questions.Add(kibCard);
            return surveyUsedForAnyParcel;
        }


        /// <summary>
        /// Single-parcel form of GetSurveyForParcels. It reads the cash, contract-step and
        /// signature triggers straight from this parcel's remark instead of using DetectNeeds, and
        /// returns no parcel map.
        /// </summary>
        public Questionary CreateSurveyForDelivery(Parcel input, string zipCodeInput)
        {
            var surveyUsedForAnyParcel = new Questionary();
            surveyUsedForAnyParcel.UniqueQuestionaryIdId = Guid.NewGuid().ToString();

            var remarkLines = (input.Remark ?? string.Empty).Split(Environment.NewLine.ToCharArray());

            #region initial controls
            var deliveryType = new MultipleChoiceQuestion()
            {
                AllowMultipleSelect = false,
                Description = "Delivery - Selecteer afhandeling",
                Obligatory = true,
                QuestionId = DELIVERED_STATUS
            };
            var deliveryDone = new SingleChoiceOption() { QuestionId = DELIVERY_DONE, Text = "Afgeleverd op locatie" };
            var notAtHome = new SingleChoiceOption() { QuestionId = NOT_AT_HOME, Text = "Niet thuis" };

            // Only the first line containing the contract-step marker is appended to the
            // not-at-home text.
            var contractStepRemarkLine = new List<string>(remarkLines).Find(r => r.Contains((contractStepTriggerWord)));
            if (contractStepRemarkLine != null)
            {
                notAtHome.Text += Environment.NewLine + contractStepRemarkLine;
            }
            var hasBeenDeliverdAtNeighbours = new SingleChoiceOption() { QuestionId = HAS_BEEN_DELIVERD_AT_NEIGHBOURS, Text = "Afgeleverd bij buren" + Environment.NewLine + "Let op: KIB achterlaten!" };
            var refused = new SingleChoiceOption() { QuestionId = DELIVERY_Refused, Text = "Geweigerd" };
            var refusedDamage = new SingleChoiceOption() { QuestionId = DELIVERY_Damaged, Text = "Beschadigd" };
            var refusedAdressUnknown = new SingleChoiceOption() { QuestionId = DELIVERY_AdressUnknown, Text = "Adres onbekend" };
            var refusedConsigneeUnknown = new SingleChoiceOption() { QuestionId = DELIVERY_ConsigneeUnknown, Text = "Geadresseerde onbekend / verhuisd" };

            deliveryType.PossibleOptions.Add(deliveryDone);
            deliveryType.PossibleOptions.Add(notAtHome);
            deliveryType.PossibleOptions.Add(hasBeenDeliverdAtNeighbours);
            deliveryType.PossibleOptions.Add(refused);
            deliveryType.PossibleOptions.Add(refusedDamage);
            deliveryType.PossibleOptions.Add(refusedAdressUnknown);
            deliveryType.PossibleOptions.Add(refusedConsigneeUnknown);


            var refuseReason = new StringQuestion()
            {
                Description = "Omschrijving",
                Obligatory = true,
                QuestionId = QUESTION_ID_REMARK
            };

            // Refused and damaged both lead to the same required description.
            deliveryType.AddLink(new List<SingleChoiceOption>() { refused }, EqualityEnum.Equal, refuseReason);
            deliveryType.AddLink(new List<SingleChoiceOption>() { refusedDamage }, EqualityEnum.Equal, refuseReason);

            #endregion

            #region cashOptions
            // The two no-money options are added whenever the remark contains the cash trigger.
            // The trigger line itself is appended straight after the delivered text, without a
            // line break before the comma.
            if (input.Remark?.Contains(cashTriggerWord) == true)
            {
                if (remarkLines.Length != 0)
                {
                    var cashRemarkLine = new List<string>(remarkLines).Find(r => r.Contains(cashTriggerWord));
                    if(!string.IsNullOrWhiteSpace(cashRemarkLine))
                        deliveryDone.Text += ", remboursbedrag ontvangen" + Environment.NewLine + cashRemarkLine;
                }

                var cashNotReceivedDeliverAgain = new SingleChoiceOption() { QuestionId = DELIVERY_NoMoneyDeliverAgain, Text = "Geen geld, opnieuw aanbieden" };
                var cashNotReceivedReturn = new SingleChoiceOption() { QuestionId = DELIVERY_NoMoneyReturnToCustomer, Text = "Geen geld, retour afzender" };
                deliveryType.PossibleOptions.Add(cashNotReceivedDeliverAgain);
                deliveryType.PossibleOptions.Add(cashNotReceivedReturn);
            }
            #endregion
            #region name question
            var consigneeName = new StringQuestion()
            {
                Description = "Naam ontvanger",
                Obligatory = true,
                QuestionId = QUESTION_ID_NAME
            };
            #endregion
            #region kibCard
            // Same 9 to 10 character, Code39-scannable KIB field as in the shared survey.
            var kibCard = new EnhancedStringQuestion()
            {
                Description = "KIB Nummer",
                Obligatory = true,
                MinLength = 9,
                MaxLength = 10,
                QuestionId = QUESTION_ID_KIBCARD,
                BarcodeButtonText = KIB_BARCODE_BUTTON_TEXT,
                EnabledBarcodeTypes = BarcodeTypes.Code39
            };
            #endregion

            #region neighbourquestions

            var neighbourHouseNumber = new IntegerQuestion()
            {
                Description = "Huisnummer buren (exclusief eventuele toevoeging)",
                Obligatory = true,
                QuestionId = QUESTION_ID_HOUSENUMBER
            };

            var neighbourHouseNumberAddition = new StringQuestion()
            {
                Description = "Huisnummer toevoeging",
                Obligatory = false,
                QuestionId = QUESTION_ID_HOUSENUMBER_ADDITION
            };

            // Exactly 6 characters, matching the space-free zip format that the pre-fill below
            // produces.
            var neighbourZipCode = new StringQuestion()
            {
                Description = "Postcode buren (zonder spaties)",
                Obligatory = true,
                MinLength = 6,
                MaxLength = 6,
                QuestionId = QUESTION_ID_ZIPCODE
            };

            // The consignee zip is passed in by UpdateParcel from the address, if one was given.
            if (!string.IsNullOrWhiteSpace(zipCodeInput))
            {
                neighbourZipCode.Value = Regex.Replace(zipCodeInput, @"\s+", string.Empty);
            }

            // Neighbour chain: house number, optional addition, then zip code.
            deliveryType.AddLink(new List<SingleChoiceOption>() { hasBeenDeliverdAtNeighbours }, EqualityEnum.Equal, neighbourHouseNumber);
            neighbourHouseNumber.DefaultNextQuestion = neighbourHouseNumberAddition;
            neighbourHouseNumberAddition.DefaultNextQuestion = neighbourZipCode;
            #endregion

            deliveryType.AddLink(new List<SingleChoiceOption>() { notAtHome }, EqualityEnum.Equal, kibCard);
            #region customersignature
            // The signature trigger anywhere in the remark adds the name and signature steps after
            // delivered and after the neighbour zip code. Without it, nothing here links to the
            // name question.
            if (input.Remark?.Contains(signatureTriggerWord) == true)
            {
                deliveryDone.Text += Environment.NewLine + "Let op: Handtekening vereist.";

                deliveryType.AddLink(new List<SingleChoiceOption>() { deliveryDone }, EqualityEnum.Equal, consigneeName);

                var signature = new SignaturePadQuestion()
                {
                    Description = "Handtekening",
                    QuestionId = QUESTION_ID_SIGNATURE
                };
                // The signature question exists in this survey only when a signature is required.
                surveyUsedForAnyParcel.Questions.Add(signature);

                consigneeName.DefaultNextQuestion = signature;
                neighbourZipCode.DefaultNextQuestion = consigneeName;
            }
            #endregion

            // Root question starts the flow; follow-ups depend on the links set above.
            surveyUsedForAnyParcel.FirstQuestion = deliveryType;
            surveyUsedForAnyParcel.Questions.Add(deliveryType);
            surveyUsedForAnyParcel.Questions.Add(consigneeName);
            surveyUsedForAnyParcel.Questions.Add(refuseReason);
            surveyUsedForAnyParcel.Questions.Add(kibCard);
            surveyUsedForAnyParcel.Questions.Add(neighbourZipCode);
            surveyUsedForAnyParcel.Questions.Add(neighbourHouseNumber);
            surveyUsedForAnyParcel.Questions.Add(neighbourHouseNumberAddition);
            return surveyUsedForAnyParcel;
        }
    }
}
