/*
 * Names a file and carries either its bytes or a file id. Each constructor sets one of File or
 * FileId and leaves the other null.
 */
using System.Collections.Generic;

namespace Survey.Models.Basic.Question
{
    public class FileResult
    {
        public FileResult(string fileName, IReadOnlyCollection<byte> file)
        {
            FileName = fileName;
            File = file;
        }
        
        public FileResult(string fileName, string fileId)
        {
            FileName = fileName;
            FileId = fileId;
        }

        public string FileName { get; }
        
        public string FileId { get; }

        public IReadOnlyCollection<byte> File { get; }
    }
}
