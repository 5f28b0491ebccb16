/*
 * Runs a repeating daily check-in reward cycle from two stored values, LastCheckTime and
 * CurrentDailyCheckInDays. Init first clears the streak once seven days have been claimed and a
 * new day has begun, then loads the bonus table asset. Init must run before any lookup, because
 * GetBonusByDayIndex reads that asset. Each lookup derives the day index from the stored values,
 * picks the table entry and writes display flags and the chosen topic onto it; GetTodayBonus pays
 * that entry and advances the streak.
 */
using System.Collections.Generic;
using BrameTo;
using BranoLio;
using UnityEngine;

namespace PrivaTix
{
    public class TTDailyBonusController: MonoSingleton<TTDailyBonusController>
    {

        private TTDailyBonusSummary DailyBonusSummary;
        
        public void Init()
        {
            ResetCheckInDaysIfNeeded();
            LoadDailyBonusSummaryAssets();
        }

        private void ResetCheckInDaysIfNeeded()
        {
            var lastCheckInTime = Singleton<TTUserDataController>.Instance.UserDailyData.LastCheckTime;
            var currCheckInDays = Singleton<TTUserDataController>.Instance.UserDailyData.CurrentDailyCheckInDays;
            // Resets only when seven days are claimed and at least one natural day has passed
            // since the last claim, so a streak completed today is kept until the next day.
            if (TimeUtils.DiffNaturalDay(TimeUtils.GetCurrentUTSeconds(), lastCheckInTime) >= 1 &&
                currCheckInDays >= 7)
            {
                Singleton<TTUserDataController>.Instance.UserDailyData.CurrentDailyCheckInDays = 0;
                Singleton<TTUserDataController>.Instance.UserDailyData.CurrentDailyCheckInDays = 0;
                Singleton<TTUserDataController>.Instance.SaveData();
            }
        }

        public void GetTodayBonus(bool isDouble)
        {
            if (IsTodayGetDailyBonus())
            {
                return;
            }

            DailyBonus bonus = GetCurrentDailyBonus();
            // A topic reward whose topics are all unlocked (bonusTopicId -1) falls back to paying
            // coins.
            if (bonus.bonusType == DailyBonus.DailyBonusType_Coins || !bonus.isAnyTopicAvailable)
            {
                int realBonus = bonus.bonusAmount;
                if (isDouble)
                {
                    realBonus *= 2;
                }
                Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin += realBonus;
            }
            else
            {
                
                // Topic rewards unlock the chosen topic and also add bonusAmount coins, doubled
                // when isDouble is set.
                int realBonus = bonus.bonusAmount;
                if (isDouble)
                {
                    realBonus *= 2;
                }
                Singleton<TTTopicController>.Instance.PureUnlockNewTopic(bonus.bonusTopicId);
                Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin += realBonus;
            }

            // Stamping the time makes IsTodayGetDailyBonus true for the rest of the day, so a
            // second call returns early.
            Singleton<TTUserDataController>.Instance.UserDailyData.LastCheckTime = TimeUtils.GetCurrentUTSeconds();
            Singleton<TTUserDataController>.Instance.UserDailyData.CurrentDailyCheckInDays += 1;
            Singleton<TTUserDataController>.Instance.SaveData();
        }

        private void LoadDailyBonusSummaryAssets()
        {
            DailyBonusSummary = Resources.Load<TTDailyBonusSummary>("Data/DailyBonus/TTDailyBonusSummary");
            DailyBonusSummary.Init();
        }

        public DailyBonus GetCurrentDailyBonus()
        {
            if (IsTodayGetDailyBonus())
            {
                return null;
            }

            int index = GetCurrentDailyBonusIndex();
            // The index is 1-based while the table is 0-based; e.g. with three days claimed and
            // the last claim yesterday, the index is 4 and the entry read is 3.
            return GetBonusByDayIndex(index - 1);
        }

        public int GetCurrentDailyBonusIndex()
        {
            var lastCheckInTime = Singleton<TTUserDataController>.Instance.UserDailyData.LastCheckTime;
            var currCheckInDays = Singleton<TTUserDataController>.Instance.UserDailyData.CurrentDailyCheckInDays;
            // After a new natural day the index points at the next unclaimed day; on the same day
            // it stays on the day just claimed.
            if (TimeUtils.DiffNaturalDay(TimeUtils.GetCurrentUTSeconds(), lastCheckInTime) >= 1)
            {
                return currCheckInDays + 1;
            }
            else
            {
                return currCheckInDays;
            }
        }

        public bool IsTodayGetDailyBonus()
        {
            var updateTime = Singleton<TTUserDataController>.Instance.UserDailyData.LastCheckTime;
            var currentTime = TimeUtils.GetCurrentUTSeconds();
            if (TimeUtils.isSameDay(updateTime, currentTime))
            {
                return true;
            }

            return false;
        }

        public DailyBonus GetBonusByDayIndex(int index)
        {
            int currIndex = GetCurrentDailyBonusIndex();
            // The index wraps modulo the table size, and the returned entry is the table's own
            // object, so the flags set below stay on it between calls.
            DailyBonus item = DailyBonusSummary.dailyBonuses[index % DailyBonusSummary.dailyBonuses.Count];
            // dayNum is compared with the current 1-based index: later days are upcoming, the
            // matching day counts as claimed only if it was claimed today, and earlier days count
            // as claimed.
            if (item.dayNum > currIndex)
            {
                item.isCurrentDay = false;
                item.isGotBonus = false;
            }
            else if(item.dayNum == currIndex)
            {
                item.isCurrentDay = true;
                item.isGotBonus = IsTodayGetDailyBonus();

            }
            else
            {
                item.isGotBonus = true;
                item.isCurrentDay = false;
            }

            if (item.bonusType == DailyBonus.DailyBonusType_Topic)
            {
                List<int> topicIdList = item.bonusTopicIds;
                item.bonusTopicId = -1;
                // Picks the first still-locked topic id in list order; -1 remains if every one is
                // unlocked.
                foreach (var id in topicIdList)
                {
                    if (!Singleton<TTTopicController>.Instance.IsUnlocked(id))
                    {
                        item.bonusTopicId = id;
                        break;
                    }
                }

                if (item.bonusTopicId == -1)
                {
                    item.isAnyTopicAvailable = false;
                }
                else
                {
                    item.isAnyTopicAvailable = true;
                }
            }
            return item;
        }
    }
}
