/*
 * Turns answered survey questions into a flat dictionary of question id to value, and packs each
 * parcel's stored answers into an extension object for the server. RenderSurveyAnswers walks the
 * answered questions of a Questionary through a Navigator and hands each one to the Convert
 * overload that matches its concrete question type at runtime. Render then wraps each parcel's
 * answers, with its survey version, in a LegExtension. Both methods return null rather than an
 * empty result when there is nothing to send, so callers must check for null.
 */
using System.Collections.Generic;

using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions;
using QualaDor.Reporter.Lib.Core.Navigation;
using System.Linq;
using Evrinor.Core.Models;
using System;
using Newtonsoft.Json;
using Evrinor.Core.Models.ReporterExtensions;
using Evrinor.Service.Refit.RestObjects;
using System.Reactive;

namespace Evrinor.Service.Refit.ExtensionRenderer
{
    public static class ReporterExtensionRenderer
    {
        // Marks the default version of the format that is send to server
        private const string DEFAULT_VERSION = "1.0";

        public static IList<LegExtension> Render(IEnumerable<Evrinor.Core.Models.Parcel> parcels)
        {
            // Count() enumerates the whole sequence once just to test for emptiness; a null or
            // empty input yields null, not an empty list.
            if (parcels == null || parcels.Count() == 0)
            {
                return null;
            }

            // Parcels without survey answers are dropped, so the result can be shorter than the
            // input; each remaining parcel gives one LegExtension keyed by its ParcelId.
            return parcels
                .Where(x => x.SurveyAnswers != null)
                .Select(parcel => new LegExtension(parcel.ParcelId, new DeliveredExtension(parcel.Survey.SurveyVersion, parcel.SurveyAnswers.Extension)))
                .Where(y => y != null && y.Extension != null)
                .ToList();
        }

        public static SurveyAnswers RenderSurveyAnswers(Questionary questionary, List<string> questionIDs = null)

        {
            if (questionary == null || !questionary.Questions.Any())
            {
                return null;
            }

            // The cast to dynamic resolves the Convert overload at runtime on the question's real
            // type, e.g. a StringQuestion goes to Convert(StringQuestion), and a type with no
            // matching overload fails at runtime. When questionIDs is given, only those ids are
            // kept. ToDictionary throws if two questions share a QuestionId.
            var extension = new Navigator(questionary).GetQuestions(QualaDor.Reporter.Lib.Core.Interfaces.QuestionFilterMode.Answered)
                .Where(x => x.IsFilledIn)
                .Where(x => questionIDs == null || questionIDs.Contains(x.QuestionId))
                .Select(y => (KeyValuePair<string, object>)Convert((dynamic)y))
                .ToDictionary(x => x.Key, x => x.Value);

            // An empty dictionary, for instance when no answered question is in questionIDs, is
            // reported as null.
            if (extension == null || !extension.Any())
            {
                return null;
            }

            return new SurveyAnswers(extension);
        }

        // Below the question based extensions rendering
        static KeyValuePair<string, object> Convert(IntegerQuestion numericQuestion)
        {
            // Only filled-in questions reach these overloads, so a missing value throws rather
            // than producing a key with nothing behind it.
            if (numericQuestion.Value.HasValue)
            {
                return new KeyValuePair<string, object>(numericQuestion.QuestionId, numericQuestion.Value);
            }
            else
            {
                throw new ArgumentException("Converting a filled in IntegerQuestion, but no value is present");
            }
        }

        static KeyValuePair<string, object> Convert(TimedMultipleChoiceQuestion mpQuestion)
        {
            if (mpQuestion.Value.Count == 0)
            {
                throw new ArgumentException("Converting a filled in TimedMultipleChoiceQuestion, but no value is present");
            }

            // Only the moment of answering is sent, as an ISO 8601 round-trip string, or an empty
            // string when none was recorded; the chosen options are not part of the value.
            return new KeyValuePair<string, object>(mpQuestion.QuestionId, mpQuestion.AnsweredOn.HasValue ? mpQuestion.AnsweredOn.Value.ToString("O") : "");
        }

        static KeyValuePair<string, object> Convert(MultipleChoiceQuestion mpQuestion)
        {
            if (mpQuestion.AllowMultipleSelect)
            {
                throw new NotSupportedException("Converting of mp select is not supported yet.");
            }

            if (mpQuestion.Value.Count == 0)
            {
                throw new ArgumentException("Converting a filled in MultipleChoiceQuestion, but no value is present");
            }

            // With single select the first entry of Value is the chosen option, and its own
            // QuestionId becomes the answer value.
            var selectedItem = mpQuestion.Value.First();
            return new KeyValuePair<string, object>(mpQuestion.QuestionId, selectedItem.QuestionId);
        }

        static KeyValuePair<string, object> Convert(StringQuestion stringQuestion)
        {

            if (stringQuestion.Value == null)
            {
                // A missing answer on an optional question is sent as an empty string; only an
                // obligatory one is an error.
                if (stringQuestion.Obligatory == false)
                {
                    return new KeyValuePair<string, object>(stringQuestion.QuestionId, string.Empty);
                }
                else
                {
                    throw new ArgumentException("Converting a filled in StringQuestion, but no value is present");
                }
            }

            return new KeyValuePair<string, object>(stringQuestion.QuestionId, stringQuestion.Value);

        }

        static KeyValuePair<string, object> Convert(SignaturePadQuestion spQuestion)
        {
            if (spQuestion.Value == null)
            {
                throw new ArgumentException("Converting a filled in SignaturePadQuestion, but no value is present");
            }

            // The signature is stored as its Json.NET serialization, so the dictionary holds a
            // JSON string rather than the object.
            string value = JsonConvert.SerializeObject(spQuestion.Value);
            return new KeyValuePair<string, object>(spQuestion.QuestionId, value);
        }
    }
}
