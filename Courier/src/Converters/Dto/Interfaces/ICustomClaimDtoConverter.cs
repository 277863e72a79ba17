using Courier.Dto;

namespace Courier.Converters.Dto.Interfaces
{
    public interface ICustomClaimDtoConverter
    {
        /// <summary>
        /// Reads the claims of a token; null for null.
        /// </summary>
        CustomClaimsDto FromJson(string json);
    }
}
