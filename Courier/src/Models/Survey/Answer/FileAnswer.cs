namespace Courier.Models.Survey.Answer
{
    /// <summary>
    /// A file answer. Its bytes are kept until the file is uploaded; the upload id the server gave
    /// it is what the answer sends.
    /// </summary>
    public class FileAnswer : Answer
    {
        public FileAnswer(string id, string filename, byte[] data, string uploadId = null) : base(id)
        {
            Filename = filename;
            Data = data;
            UploadId = uploadId;
        }

        public string Filename { get; }

        public byte[] Data { get; }

        /// <summary>
        /// Null until the file is uploaded.
        /// </summary>
        public string UploadId { get; set; }
    }
}
