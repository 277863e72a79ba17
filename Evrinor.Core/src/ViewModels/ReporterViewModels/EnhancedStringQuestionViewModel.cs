/*
 * Closes BaseReporterQuestionViewModel over EnhancedStringQuestion and string, adding no members
 * of its own.
 */
using Evrinor.Core.Models.ReporterExtensions;

namespace Evrinor.Core.ViewModels.ReporterViewModels
{
	public class EnhancedStringQuestionViewModel : BaseReporterQuestionViewModel<EnhancedStringQuestion, string>
	{

	}
}
