/*
 * Credits the coins that the current mini-game round earned to the player's saved coin total.
 */
using I2.Loc;
using TMPro;
using PrivaTix;
using UnityEngine;
using UnityEngine.UI;
using BrameTo;
using BranoLio;

/// <summary>
/// 奖励金币控制器
/// </summary>
public class TTRewardCoinController : Singleton<TTRewardCoinController>
{
    public int baseCoinCount
    {
        get
        {
            // Any type other than Zuma or Klotski, LinkUp included, reads the watermelon
            // controller's count.
            if (Singleton<TTPlaygroundController>.Instance.GetTinyGameType() == TinyGameType.Zuma)
            {
                return Singleton<TTZumaController>.Instance.GetCurCoin();
            } else if(Singleton<TTPlaygroundController>.Instance.GetTinyGameType() == TinyGameType.Klotski)
            {
                return Singleton<TTKlotskiController>.Instance.GetcurLevelCoin();
            }
            else
            {
                return Singleton<TTWatermelonGameController>.Instance.GetCurCoin();
            }
        }
    }

    public void ReceiveCoin(int n)
    {
        // n multiplies the round's coins, so 12 coins with n = 2 add 24, saved at once.
        TTUserDataController.Instance.UserBackPackData.UserCoin += baseCoinCount * n;

        TTUserDataController.Instance.SaveData();
    }

    public int GetCurrentCoin()
    {
        return TTUserDataController.Instance.UserBackPackData.UserCoin;
    }
}
