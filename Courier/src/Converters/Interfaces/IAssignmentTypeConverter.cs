using Courier.Models;

namespace Courier.Converters.Interfaces
{
    public interface IAssignmentTypeConverter
    {
        /// <summary>
        /// The localised name of the assignment type.
        /// </summary>
        string ConvertToString(AssignmentType assignmentType);
    }
}
