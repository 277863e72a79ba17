/*
 * Fills message templates positionally, prefixes the bound source's type name and hands the line
 * to a Splat logger, echoing it to the console with time and level when enabled. Bind returns a
 * new instance that keeps the logger and console flag, so the root service and each bound copy
 * write to the same sink.
 */
using System;
using System.Text.RegularExpressions;
using EvriNor.Mobile.Core.Services.Interfaces;
using Splat;

namespace EvriNor.Mobile.Core.Services
{
    /// <summary>
    /// Writes each entry, prefixed with its source, to Splat's log (which the app can point
    /// anywhere) and, when asked, to the console as well.
    /// </summary>
    public class LoggingService : ILoggingService
    {
        /// <summary>
        /// A hole is braces holding at least one character, none of them a brace: "{name}" matches,
        /// "{}" does not.
        /// </summary>
        private static readonly Regex Hole = new Regex(@"\{[^{}]+\}");

        private readonly bool _writeToConsole;
        private readonly string _source;
        private readonly IFullLogger _logger;

        public LoggingService(bool writeToConsole, IFullLogger logger = null)
            : this(writeToConsole, null, logger)
        {
        }

        private LoggingService(bool writeToConsole, string source, IFullLogger logger)
        {
            _writeToConsole = writeToConsole;
            _source = source;
            // Falls back to the registered log manager's logger, then to a debug logger when no
            // manager or logger is found.
            _logger = logger
                ?? Locator.Current.GetService<ILogManager>()?.GetLogger(typeof(LoggingService))
                ?? new WrappingFullLogger(new DebugLogger());
        }

        public void Information(string messageTemplate, params object[] propertyValues)
        {
            var message = Render(messageTemplate, propertyValues);
            _logger.Info(message);
            WriteToConsole("INF", message, null);
        }

        public void Error(System.Exception exception, string messageTemplate, params object[] propertyValues)
        {
            var message = Render(messageTemplate, propertyValues);
            _logger.Error(exception, message);
            WriteToConsole("ERR", message, exception);
        }

        public ILoggingService Bind(object source) =>
            new LoggingService(_writeToConsole, source?.GetType().Name, _logger);

        /// <summary>
        /// Fills the template's holes with the values in order; holes without a value stay as
        /// written.
        /// </summary>
        private string Render(string messageTemplate, object[] propertyValues)
        {
            var index = 0;
            // index advances only when a value is used, so "{a} {b}" with the single value "x"
            // gives "x {b}"; a null value is written as "null".
            var message = Hole.Replace(messageTemplate ?? string.Empty, hole =>
                propertyValues != null && index < propertyValues.Length
                    ? propertyValues[index++]?.ToString() ?? "null"
                    : hole.Value);

            return _source == null ? message : $"[{_source}] {message}";
        }

        private void WriteToConsole(string level, string message, System.Exception exception)
        {
            if (!_writeToConsole)
            {
                return;
            }

            // Local time to the millisecond, as in "14:03:07.250 INF [LoginPage] Activated".
            Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {level} {message}");
            if (exception != null)
            {
                Console.WriteLine(exception);
            }
        }
    }
}
