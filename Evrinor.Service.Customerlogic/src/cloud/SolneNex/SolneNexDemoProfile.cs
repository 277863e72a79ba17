namespace Evrinor.Service.Customerlogic.Cloud.SolneNex
{
    /// <summary>
    /// SolneNex Demo profile overrides base url so we can use it only for demonstration purposes.
    /// </summary>
    public class SolneNexDemoProfile : SolneNexProfile
    {
        /// <summary>
        /// Ignores the domain passed in and always renders the base URL for "demo".
        /// </summary>
        public override string RenderBaseUrl(string domain)
        {
            return base.RenderBaseUrl("demo");
        }
    }
}
