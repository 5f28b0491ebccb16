/*
 * ScriptableObject asset, creatable from Unity's Assets menu, that holds a list of DailyBonus day
 * entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PrivaTix
{
    [CreateAssetMenu]
    public class TTDailyBonusSummary : ScriptableObject
    {
        public List<DailyBonus> dailyBonuses;

        public void Init()
        {
        }

        private void ReloadDailyBonus()
        {
        }
    }
}
