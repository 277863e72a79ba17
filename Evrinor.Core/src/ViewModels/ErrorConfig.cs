/*
 * Holds, for each kind of error, the message to show and an optional callback, for use by view
 * model error handling. The constructor sets the three messages and the unauthorized callback.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Evrinor.Core.ViewModels
{
    public class ErrorConfig
    {
        public string ConnectionError { get; private set; }
        /// <summary>
        /// The Expression-typed callbacks are expression trees and must be compiled before they can
        /// run.
        /// </summary>
        public Expression<Func<Task>> ConnectionErrorMethod { get; private set; }

        public string UnauthorizedError { get; private set; }
        public Expression<Func<Task>> UnauthorizedErrorMethod { get; private set; }

        /// <summary>
        /// A plain delegate, unlike the others, and publicly settable after construction.
        /// </summary>
        public Func<Task> InvalidOperationErrorMethod { get; set; }

        public string GenericError { get; private set; }
        public Expression<Func<Task>> GenericErrorMethod { get; private set; }

        public ErrorConfig(string connectionError, string unauthorizedError, string genericError, Expression<Func<Task>> unauthorizedErrorMethod = null)
        {
            ConnectionError = connectionError;
            UnauthorizedError = unauthorizedError;
            GenericError = genericError;
            UnauthorizedErrorMethod = unauthorizedErrorMethod;
        }
    }
}
