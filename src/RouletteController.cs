/*
 * Runs a six-slot prize wheel: GetAngle picks a weighted random spin angle, a slot index is turned
 * into a reward type, and that type selects the label, sprite, coin amount and payout. Payouts
 * write straight into the user's backpack data and save at once, so every GetRewardByType call
 * grants the reward again.
 */
using System.Text;
using PrivaTix;
using UnityEngine;

/// <summary>
/// 大转盘控制器
/// </summary>
public class RouletteController : Singleton<RouletteController>
{
    /// <summary>
    /// Slot count; 360 / 6 = 60, the same step as the angles GetAngle returns.
    /// </summary>
    public static int RewardItemCount = 6;//奖励数量
    public static float Radius = 270f;//半径
    
    /// <summary>
    /// 通过索引获得对应的奖励类型
    /// </summary>
    /// <param name="index">索引.</param>
    public RewardType GetRewardTypeByIndex(int index)
    {
        // Any index outside 0 to 5, such as 6 or -1, falls through to this default and yields
        // Coin_100.
        RewardType type = RewardType.Coin_100;

        // Slots are not ordered by value: 0 is Boost, then 100, 150, 1500, 300 and 200 coins.
        switch (index)
        {
            case 0:
                type = RewardType.Boost;
                break;
            case 1:
                type = RewardType.Coin_100;
                break;
            case 2:
                type = RewardType.Coin_150;
                break;
            case 3:
                type = RewardType.Coin_1500;
                break;
            case 4:
                type = RewardType.Coin_300;
                break;
            case 5:
                type = RewardType.Coin_200;
                break;
            default:
                break;
        }
        return type;
    }

    /// <summary>
    /// 获得对应奖励类型的详细信息
    /// </summary>
    /// <returns>The reward detail by type.</returns>
    /// <param name="type">Type.</param>
    public string GetRewardDetailByType(RewardType type)
    {
        // Stays empty for any type not matched below.
        string detail = "";

        if (type == RewardType.Boost)
        {

            // Builds the localized item term plus a fixed ×10, the same 10 of each item that
            // RewardBoost grants; the coin branches below do the same with their amount, e.g.
            // Coin_300 gives the coin term followed by ×300.
            detail = new StringBuilder(I2.Loc.LocalizationManager.GetTermTranslation("道具")).Append("×10").ToString();
        }
        else if (type == RewardType.Coin_200)
        {

            detail = new StringBuilder(I2.Loc.LocalizationManager.GetTermTranslation("金币")).Append("×200").ToString();
        }
        else if (type == RewardType.Coin_300)
        {

            detail = new StringBuilder(I2.Loc.LocalizationManager.GetTermTranslation("金币")).Append("×300").ToString();
        }
        else if (type == RewardType.Coin_1500)
        {

            detail = new StringBuilder(I2.Loc.LocalizationManager.GetTermTranslation("金币")).Append("×1500").ToString();
        }
        else if (type == RewardType.Coin_150)
        {

            detail = new StringBuilder(I2.Loc.LocalizationManager.GetTermTranslation("金币")).Append("×150").ToString();
        }
        else if (type == RewardType.Coin_100)
        {

            detail = new StringBuilder(I2.Loc.LocalizationManager.GetTermTranslation("金币")).Append("×100").ToString();
        }

        return detail;
    }

    /// <summary>
    /// 获得对应奖励类型的图片
    /// </summary>
    /// <returns>The sprite by type.</returns>
    /// <param name="type">奖励类型.</param>
    public Sprite GetSpriteByType(RewardType type)
    {
        // Both sprites are loaded on every call; Resources.Load gives null if a path is missing,
        // and the as-cast then yields null.
        var boostSprite = Resources.Load("Images/RouletteView/tools", typeof(Sprite)) as Sprite;

        var coinSprite = Resources.Load("Images/RouletteView/coin", typeof(Sprite)) as Sprite;

        var sprite = coinSprite;

        // Only Boost gets the item sprite; every other type, including unlisted ones, shows coins.
        if (type == RewardType.Boost)
        {
            sprite = boostSprite;
        }
        else
        {
            sprite = coinSprite;
        }

        return sprite;
    }

    /// <summary>
    /// 获取道具图片大小
    /// </summary>
    /// <returns>The boost size.</returns>
    public Vector2 GetBoostSize()
    {
        return new Vector2(145, 132);
    }

    /// <summary>
    /// 获取金币图片大小
    /// </summary>
    /// <returns>The coin size.</returns>
    public Vector2 GetCoinSize()
    {
        return new Vector2(141, 147);
    }

    /// <summary>
    /// 根据类型获得奖励的金币数
    /// </summary>
    /// <returns>The amount by type.</returns>
    /// <param name="type">Type.</param>
    public int GetCoinCountByType(RewardType type)
    {
        // Boost and any unlisted type give 0 coins.
        var count = 0;
        if (type == RewardType.Coin_100)
        {
            count = 100;
        }
        else if (type == RewardType.Coin_150)
        {
            count = 150;
        }
        else if (type == RewardType.Coin_1500)
        {
            count = 1500;
        }
        else if (type == RewardType.Coin_200)
        {
            count = 200;
        }
        else if (type == RewardType.Coin_300)
        {
            count = 300;
        }
        return count;
    }

    /// <summary>
    /// 领取对应奖励
    /// </summary>
    /// <param name="type">Type.</param>
    public void GetRewardByType(RewardType type)
    {

        // Boost is checked first because GetCoinCountByType would give it 0 coins.
        if (type == RewardType.Boost)
        {
            RewardBoost();
        }
        else
        {
            var count = GetCoinCountByType(type);

            RewardCoin(count);
        }
    }

    /// <summary>
    /// 领取金币
    /// </summary>
    public void RewardCoin(int count)
    {
        // Adds count as given and saves at once, so each call is a separate, persisted grant.
        TTUserDataController.Instance.UserBackPackData.UserCoin += count;
        TTUserDataController.Instance.SaveData();
    }

    /// <summary>
    /// 领取道具
    /// </summary>
    public void RewardBoost()
    {
        // Boost grants 10 of each of the three item kinds, then saves once.
        TTUserDataController.Instance.UserBackPackData.ItemHintCount += 10;
        TTUserDataController.Instance.UserBackPackData.ItemRecallCount += 10;
        TTUserDataController.Instance.UserBackPackData.ItemRefreshCount += 10;
        TTUserDataController.Instance.SaveData();
    }

    /// <summary>
    /// 获得转动的角度
    /// </summary>
    /// <returns>The angle.</returns>
    public float GetAngle()
    {
        // Stays 0 if roll is exactly 1.0, since the float Random.Range can return its max and no
        // branch below covers it; that is the same result as the 0-degree case.
        float result = 0.0f;

        // The cumulative thresholds set the odds: 0 degrees 5%, 60 20%, 120 15%, 180 5%, 240 25%,
        // 300 30%.
        float roll = Random.Range(0.0f, 1.0f);

        if (roll < 0.05)
        {
            // The int Random.Range excludes its max, so every branch adds 3 or 4 full turns; e.g.
            // roll 0.3 lands in the 120 branch and returns 1200 or 1560.
            result = 360 * Random.Range(3, 5);
        }
        else if (roll < 0.25)
        {
            result = 60 + 360 * Random.Range(3, 5);
        }
        else if (roll < 0.4)
        {
            result = 120 + 360 * Random.Range(3, 5);
        }
        else if (roll < 0.45)
        {
            result = 180 + 360 * Random.Range(3, 5);
        }
        else if (roll < 0.7)
        {
            result = 240 + 360 * Random.Range(3, 5);
        }
        else if (roll < 1.0)
        {
            result = 300 + 360 * Random.Range(3, 5);
        }

        return result;
    }
}
