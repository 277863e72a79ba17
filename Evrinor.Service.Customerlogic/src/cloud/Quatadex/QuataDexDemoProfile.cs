/*
 * RenderBaseUrl ignores the given domain and always passes "demo" to the base.
 */
namespace Evrinor.Service.Customerlogic.Cloud.Quatadex
{
    public class QuatadexDemoProfile : QuatadexProfile
    {
        override public string RenderBaseUrl(string domain)
        {
            return base.RenderBaseUrl("demo");
        }
    }
}
