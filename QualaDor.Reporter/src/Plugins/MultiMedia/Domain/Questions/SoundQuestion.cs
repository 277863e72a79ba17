/*
 * A sound answer held as a stream; its text shows only the question id, never anything from the
 * audio.
 */
using System.IO;
using QualaDor.Reporter.Lib.Core.Domain;

namespace QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions
{
    public class SoundQuestion : BaseQuestion<Stream>
    {
        public override string ValueToString()
        {
            return string.Format("SoundQuestion ID: {0}", QuestionId);
        }
    }
}
