/*
 * Renders one day's cell in the daily bonus panel. UpdateStatus reads the claimed and current-day
 * flags from a DailyBonus and toggles eight serialized child objects into one of three looks:
 * claimed, today, or another day. It then writes the bonus amount into the amount text.
 */
using TMPro;
using BranoLio;
using UnityEngine;
using UnityEngine.UI;

namespace PrivaTix
{
    public class TTDailyBonusItem : MonoBehaviour
    {
        [SerializeField] Image ItemDefaultBg;
        [SerializeField] Image ItemCurrentBg;

        [SerializeField] Image ItemAlreadyGotBg;
        [SerializeField] Image ItemAlreadyGotTip;
        [SerializeField] TextMeshProUGUI ItemAlreadyGotTxt;

        [SerializeField] TextMeshProUGUI ItemTitleTxt;
        [SerializeField] TextMeshProUGUI ItemBonusTxt;

        [SerializeField] Image ItemCoinImg;

        private bool _isGotBonus;
        private bool _isCurrentDay;

        /// <summary>
        /// The claimed flag is checked before the current-day flag, so a day that is both claimed
        /// and current shows the claimed look. For example, isGotBonus true and isCurrentDay true
        /// take the first branch, which hides the amount and the coin.
        /// </summary>
        public void UpdateStatus(DailyBonus dailyBonus)
        {
            _isGotBonus = dailyBonus.isGotBonus;
            _isCurrentDay = dailyBonus.isCurrentDay;

            if (_isGotBonus)
            {
                ItemCurrentBg.gameObject.SetActive(false);
                ItemDefaultBg.gameObject.SetActive(false);
                ItemAlreadyGotBg.gameObject.SetActive(true);
                ItemAlreadyGotTip.gameObject.SetActive(true);
                ItemAlreadyGotTxt.gameObject.SetActive(true);
                ItemTitleTxt.gameObject.SetActive(true);
                ItemBonusTxt.gameObject.SetActive(false);
                ItemCoinImg.gameObject.SetActive(false);
            }
            else if (_isCurrentDay)
            {
                // Today's look keeps the default background active and shows the current-day
                // background with it.
                ItemDefaultBg.gameObject.SetActive(true);
                ItemCurrentBg.gameObject.SetActive(true);
                ItemAlreadyGotBg.gameObject.SetActive(false);
                ItemAlreadyGotTip.gameObject.SetActive(false);
                ItemAlreadyGotTxt.gameObject.SetActive(false);
                ItemTitleTxt.gameObject.SetActive(true);
                ItemBonusTxt.gameObject.SetActive(true);
                ItemCoinImg.gameObject.SetActive(true);
            }
            else
            {
                // This case covers a day that is neither claimed nor current. It shows only the
                // default background, along with the title, amount and coin.
                ItemDefaultBg.gameObject.SetActive(true);
                ItemCurrentBg.gameObject.SetActive(false);
                ItemAlreadyGotBg.gameObject.SetActive(false);
                ItemAlreadyGotTip.gameObject.SetActive(false);
                ItemAlreadyGotTxt.gameObject.SetActive(false);
                ItemTitleTxt.gameObject.SetActive(true);
                ItemBonusTxt.gameObject.SetActive(true);
                ItemCoinImg.gameObject.SetActive(true);
            }
            // This runs after every branch, so the amount text is refreshed even while it is
            // hidden in the claimed look.
            ItemBonusTxt.SetText(dailyBonus.bonusAmount.ToString());
        }
    }
}
