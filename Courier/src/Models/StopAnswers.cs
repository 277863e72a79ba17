/*
 * Holds the survey answers for one assignment of a stop, together with where and when the stop was
 * completed. It is an immutable record that stays cached until it is uploaded. Through
 * ICompletionUploadable it is grouped by route and company and exposes its answers for upload.
 */
using System;
using System.Collections.Generic;
using Courier.Models.Interfaces;
using Courier.Models.Survey.Answer;

namespace Courier.Models
{
    /// <summary>
    /// The survey answers given for one assignment of a stop, waiting to be uploaded.
    /// </summary>
    public class StopAnswers : IUploadable, ICompletionUploadable
    {
        public StopAnswers(
            string routeId,
            string companyId,
            string stopId,
            string assignmentId,
            string surveyId,
            IReadOnlyCollection<Answer> answers,
            DeviceLocation deviceLocation,
            DateTimeOffset completionTimeUtc,
            bool uploaded = false)
        {
            RouteId = routeId;
            CompanyId = companyId;
            StopId = stopId;
            AssignmentId = assignmentId;
            SurveyId = surveyId;
            // Stored as given, so a null answers collection stays null.
            Answers = answers;
            DeviceLocation = deviceLocation;
            CompletionTimeUtc = completionTimeUtc;
            Uploaded = uploaded;
        }

        public string RouteId { get; }

        public string CompanyId { get; }

        public string StopId { get; }

        public string AssignmentId { get; }

        public string SurveyId { get; }

        public IReadOnlyCollection<Answer> Answers { get; }

        public DeviceLocation DeviceLocation { get; }

        public DateTimeOffset CompletionTimeUtc { get; }

        public bool Uploaded { get; }

        /// <summary>
        /// Returns a copy with Uploaded set and every other value unchanged, including the same
        /// Answers collection; this instance is not modified.
        /// </summary>
        public StopAnswers AsUploaded() =>
            new StopAnswers(RouteId, CompanyId, StopId, AssignmentId, SurveyId, Answers, DeviceLocation, CompletionTimeUtc, true);
    }
}
