namespace QualaDor.Reporter.Lib.Core.Interfaces
{
    /// <summary>
    /// The central controller. It also acts as the plug-in host, so plug-ins can register question
    /// types and validators on it.
    /// </summary>
    public interface IBusinessController : IPlugInHost
    {
        ILogging LoggingInstance { get; }
        IQuestionaryProvider Provider { get; set; }
        INavigator Navigator { get; set; }
    }
}
