/*
 * Holds a single free-text remark for the REST layer.
 */
using Newtonsoft.Json;

namespace Evrinor.Service.Refit.RestObjects
{
    public class AddedComments
    {
        public string Remark { get; set; }
    }
}
