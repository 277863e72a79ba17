/*
 * Base for stub services: resolves the log service from the MvvmCross container on first use of
 * LogService and caches it.
 */
using MvvmCross;
using QualaDor.Plugins.Logger;
using Evrinor.Core.Interfaces;

namespace Evrinor.Service.Stubs
{
    /// <summary>
    /// The base stub service.
    /// </summary>
    public abstract class BaseStubService : IEvrinorService
    {

        private ILogService _logService;

        protected BaseStubService()
        {
        }

        protected ILogService LogService
        {
            get
            {
                // Resolution is lazy, so the container must hold an ILogService by the time this
                // getter first runs.
                _logService = _logService ?? Mvx.Resolve<ILogService>();
                return _logService;
            }
        }
    }
}
