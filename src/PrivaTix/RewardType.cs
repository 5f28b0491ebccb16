/*
 * The prizes on the roulette wheel: a booster, or a number of coins.
 */
namespace PrivaTix
{
    public enum RewardType
    {
        Boost,
        Coin_100,
        Coin_150,
        Coin_200,
        Coin_300,
        Coin_1500
    }
}
