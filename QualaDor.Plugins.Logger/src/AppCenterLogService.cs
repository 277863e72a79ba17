/*
 * Sends application logs to App Center. Only error-level calls reach the service, as Crashes error
 * reports, while Debug, Info and Screen calls are dropped. Identify stores the user name and
 * domain in static fields shared by every instance, so each later report carries them. Until
 * Identify runs, placeholder values are sent.
 */
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using Evrinor.Core.Models;

using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;

namespace QualaDor.Plugins.Logger
{
    public class AppCenterLogService : ILogService
    {
        /// <summary>
        /// Static, so a value set by Identify on one instance shows up in reports from all
        /// instances; it holds the placeholder until Identify runs.
        /// </summary>
        static string _userId  = "(Anonymous)";
        static string _domain = "(Unknown)";

        public AppCenterLogService()
        {
        }

        public void Debug(string message)
        {
            // intentionally left blank
        }

        public void DebugFormat(string message, params object[] list)
        {
            // intentionally left blank
        }

        public void Error(string message)
        {
            // A new, never-thrown exception gives Crashes.TrackError the exception object it
            // needs; it has no stack trace, so the detail lives in the Message property.
            Error(message, new System.Exception());
        }

        public void Error(string message, Exception exception)
        {
            // Each report carries the message plus the current login and domain as string
            // properties.
            var dictionary = new Dictionary<string, string>();

            dictionary["Message"] = message;
            dictionary["Login"]   = _userId;
            dictionary["Domain"]  = _domain;

            Crashes.TrackError(exception, dictionary);
        }

        public void ErrorFormat(string message, params object[] list)
        {
            // The message is used as the format string; a placeholder index beyond the list makes
            // string.Format throw FormatException, which is not caught here.
            Error(string.Format(message, list));
        }

        public void ErrorFormat(string message, Exception exception, params object[] list)
        {
            Error(string.Format(message, list), exception);
        }

        public void Identify(Courier courier, string domain)
        {
            // Also sets the App Center user id to domain, underscore, user name, e.g. domain "d1"
            // and user "u1" give "d1_u1".
            _userId = courier.Username;
            _domain = domain;

            Microsoft.AppCenter.AppCenter.SetUserId(_domain + "_" + _userId);

            var dictionary = new Dictionary<string, string>();
            dictionary["Login"]   = _userId;
            dictionary["Domain"]  = _domain;

            Analytics.TrackEvent("Identify", dictionary);
        }

        public void Info(string message)
        {
            // Left intentionally blank
        }

        public void InfoFormat(string message, params object[] list)
        {
            // Left intentionally blank
        }

        public void Screen(string screenName)
        {
        }

        /// <summary>
        /// Builds the same login and domain properties as Error, but sends them as an Analytics
        /// event named by messageLevel, with the text under dictionaryKey.
        /// </summary>
        void Track(string messageLevel, string actualMessage, string dictionaryKey = "Message")
        {
            var dictionary = new Dictionary<string, string>();

            dictionary[dictionaryKey] = actualMessage;
            dictionary["Login"]       = _userId;
            dictionary["Domain"]      = _domain;

            Analytics.TrackEvent(messageLevel, dictionary);
        }


        public void Trace(MvxLogLevel level, string tag, Func<string> message)
        {
            // The delegate runs even when level is not Error; e.g. tag "Net", level Error and text
            // "timeout" give "Net:Error:timeout".
            var composedMessage = tag + ":" + level.ToString() + ":" + message();

            // Only Error level is reported; every other level is discarded.
            if (level == MvxLogLevel.Error)
            {
                Error(composedMessage);
            }
        }

        public void Trace(MvxLogLevel level, string tag, string message)
        {
            var composedMessage = tag + ":" + level.ToString() + ":" + message;

            if (level == MvxLogLevel.Error)
            {
                Error(composedMessage);
            }
        }

        public void Trace(MvxLogLevel level, string tag, string message, params object[] args)
        {
            try
            {
                if (level == MvxLogLevel.Error)
                {
                    // Here message is not a format string: tag, message and the args joined by
                    // spaces are placed side by side.
                    Error(string.Format("{0} {1} {2}", tag, message, string.Join(" ", args)));
                }
            }
            catch (FormatException)
            {
                // On FormatException, reports again at Error level through this same overload,
                // passing the original level and message as args.
                Trace(MvxLogLevel.Error, tag, "Exception during trace of {0} {1} {2}", level, message);
            }
        }
    }
}
