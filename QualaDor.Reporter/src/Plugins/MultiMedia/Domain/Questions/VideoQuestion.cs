/*
 * A video answer held as a stream; its text shows only the question id, never anything from the
 * video.
 */
using System.IO;
using QualaDor.Reporter.Lib.Core.Domain;

namespace QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions
{
    public class VideoQuestion : BaseQuestion<Stream>
    {
        public override string ValueToString()
        {
            return string.Format("VideoQuestion ID: {0}", QuestionId);
        }
    }
}
