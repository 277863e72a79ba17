/*
 * A photo answer held as an in-memory stream; its text only reports whether a picture exists,
 * taken from the shared texts, and ToString returns that same text.
 */
using System.IO;
using QualaDor.Reporter.Lib.Core.Domain;

namespace QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions
{
    public class PhotoQuestion : BaseQuestion<MemoryStream>
    {
        public override string ValueToString()
        {
            if (Value == null)
                return TextSettings.NoPictureTaken;

            return TextSettings.PictureTaken;
        }

        public override string ToString()
        {
            return ValueToString();
        }
    }
}
