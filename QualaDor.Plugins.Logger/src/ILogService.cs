/*
 * Logging contract for the app: Identify attaches a courier and domain to later entries, Screen
 * records a screen, and Debug, Info and Error take plain or formatted messages.
 */
using System;
using MvvmCross.Logging;
using Evrinor.Core.Models;

namespace QualaDor.Plugins.Logger
{
    public interface ILogService
    {
        void Identify(Courier courier, string domain);
        void Screen(string screenName);

        void Debug(string message);
        void DebugFormat(string message, params object[] list);

        void Info(string message);
        void InfoFormat(string message, params object[] list);

        void Error(string message);
        void Error(string message, Exception exception);
        void ErrorFormat(string message, params object[] list);
        void ErrorFormat(string message, Exception exception, params object[] list);
    }
}
