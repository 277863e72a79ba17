using System;

namespace EvriNor.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// Writes the app's log. Messages are templates whose {named} holes take the values in order.
    /// </summary>
    public interface ILoggingService
    {
        void Information(string messageTemplate, params object[] propertyValues);

        void Error(System.Exception exception, string messageTemplate, params object[] propertyValues);

        /// <summary>
        /// A logger whose entries name the given object as their source.
        /// </summary>
        ILoggingService Bind(object source);
    }
}
