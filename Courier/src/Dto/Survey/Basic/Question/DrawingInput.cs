/*
 * Drawing question whose optional default is an existing file.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Question
{
    [ExcludeFromCodeCoverage]
    public class DrawingInput : Input
    {
        public FileResult Default { get; set; }
    }
}
