/*
 * Groups question ids under parcel ids. Add appends to a parcel's list and creates that list the
 * first time the parcel is seen. GetAll returns one MapItem per parcel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evrinor.Core.Models.ReporterExtensions
{
    public class MapItem
    {
        public string ParcelID { get; set; }
        public List<string> QuestionIDs { get; set; }
    }

    public class QuestionToParcelMapper
    {
        Dictionary<string, List<string>> internalMap;

        /// <summary>
        /// Counts distinct parcel ids, not questions: two questions added for one parcel give 1.
        /// </summary>
        public int CountParcels => internalMap.Count;

        public QuestionToParcelMapper()
        {
            internalMap = new Dictionary<string, List<string>>();
        }

        /// <summary>
        /// A question added twice for the same parcel is stored twice; a null parcelId throws from
        /// the Dictionary.
        /// </summary>
        public void Add(string questionid, string parcelId)
        {
            if (internalMap.ContainsKey(parcelId))
            {
                internalMap[parcelId].Add(questionid);
            }
            else
            {
                internalMap.Add(parcelId, new List<string>() { questionid });
            }
        }

        /// <summary>
        /// Adds the question under every parcel in turn, so ("q1", ["p1","p2"]) gives CountParcels
        /// 2.
        /// </summary>
        public void Add(string questionid, IEnumerable<string> parcelIds)
        {
            foreach (var pid in parcelIds)
            {
                Add(questionid, pid);
            }
        }

        public List<MapItem> GetAll()
        {
            var result = new List<MapItem>(internalMap.Count);
            foreach(var kvp in internalMap)
            {
                // QuestionIDs is the mapper's own list, so changing it changes the mapper.
                result.Add(new MapItem() { ParcelID = kvp.Key, QuestionIDs = kvp.Value });
            }
            return result;
        }

    }
}
