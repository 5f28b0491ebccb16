/*
 * Asset holding two level counts: a total and a viewable total.
 */
using LitJson;
using UnityEngine;
namespace BrameTo
{
    public class TTLevelSummary : ScriptableObject
    {
        public int TotalCount;
        public int TotalViewableCount;
    }
}
