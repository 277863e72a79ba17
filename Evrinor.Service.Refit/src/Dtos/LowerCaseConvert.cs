/*
 * AutoMapper resolver that lower-cases each string of a list, using the current culture, into a
 * new list; null stays null.
 */
using AutoMapper;
using System.Collections.Generic;
using System.Linq;

namespace Evrinor.Service.Refit.Dtos
{
    public class LowerCaseConvert : ValueResolver<IList<string>, IList<string>>
    {
        protected override IList<string> ResolveCore(IList<string> source)
        {
            if (source == null)
            {
                return null;
            }

            return source.Select(x => x.ToLower()).ToList();
        }
    }
}
