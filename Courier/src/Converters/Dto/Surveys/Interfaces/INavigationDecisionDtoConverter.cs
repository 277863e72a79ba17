/*
 * Contract mapping a navigation decision DTO onto the survey engine's NavigationDecision.
 */
using Survey.Models.Basic;

namespace Courier.Converters.Dto.Surveys.Interfaces
{
    public interface INavigationDecisionDtoConverter
    {
        NavigationDecision ToNavigationDecision(Courier.Dto.Survey.Basic.NavigationDecision navigationDecisionDto);
    }
}
