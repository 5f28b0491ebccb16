/*
 * Serializable record of one day in a daily bonus: its number and name, reward type and amount,
 * topic choices, and flags for claimed, current day and topic availability.
 */
using System;
using System.Collections.Generic;
using BrameTo;

namespace PrivaTix
{
    [Serializable]
    public class DailyBonus
    {
        public static int DailyBonusType_Coins = 1;
        public static int DailyBonusType_Topic = 2;

        public int dayNum;
        public string dayName;
        public int bonusType;
        public int bonusAmount;
        public List<int> bonusTopicIds;
        public int bonusTopicId;
        public bool isGotBonus;
        public bool isCurrentDay;
        public bool isAnyTopicAvailable;
    }
}
