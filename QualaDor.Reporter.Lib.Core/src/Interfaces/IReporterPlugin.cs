using System;
using QualaDor.Reporter.Lib.Core.Domain;

namespace QualaDor.Reporter.Lib.Core.Interfaces
{
    /// <summary>
    /// A plug-in attaches itself to a host through Subscribe. It is disposable, so it can release
    /// what it registered.
    /// </summary>
    public interface IReporterPlugin: IDisposable
    {
        string Name { get; }
        string Description { get;}
        IPlugInHost Host { get; }
       void Subscribe(IPlugInHost host);
    }
}
