/*
 * Drawing question whose answer and optional default are each a single FileResult.
 */
namespace Survey.Models.Basic.Question
{
    public class Drawing : Input<FileResult>
    {
        public Drawing(string id, bool mandatory, FileResult @default) : base(id, mandatory)
        {
            Default = @default;
        }

        public FileResult Default { get; }
    }
}
