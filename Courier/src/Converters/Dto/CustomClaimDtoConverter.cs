/*
 * Deserializes custom claims from JSON with Newtonsoft.Json and returns null when the input is
 * null.
 */
using Courier.Converters.Dto.Interfaces;
using Courier.Dto;
using Newtonsoft.Json;

namespace Courier.Converters.Dto
{
    public class CustomClaimDtoConverter : ICustomClaimDtoConverter
    {
        public CustomClaimsDto? FromJson(string? json) => json != null ? JsonConvert.DeserializeObject<CustomClaimsDto>(json) : null;
    }
}
