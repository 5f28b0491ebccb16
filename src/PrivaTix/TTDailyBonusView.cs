/*
 * Drives the daily bonus panel. Start caches the stored last check time, wires the close and claim
 * buttons, fills all seven day cells, sets the claim button state, shows a banner ad and reports
 * an event. Update compares the stored check time with the cached copy every frame. When the two
 * differ, it repeats the fill and the button refresh, so a claim made in the separate get-bonus
 * view appears here without any callback. OnDestroy hides the banner that Start showed.
 */
using TMPro;
using UnityEngine.UI;
using UnityEngine;

namespace PrivaTix
{
    public class TTDailyBonusView : MonoBehaviour
    {
        [SerializeField]Button CloseButton;

        [SerializeField]TTDailyBonusItem DayOneItem;
        [SerializeField]TTDailyBonusItem DayTwoItem;
        [SerializeField]TTDailyBonusItem DayThreeItem;
        [SerializeField]TTDailyBonusItem DayFourItem;
        [SerializeField]TTDailyBonusItem DayFiveItem;
        [SerializeField]TTDailyBonusItem DaySixItem;
        [SerializeField]TTSeventhDayBonusItem DaySevenItem;

        [SerializeField]private Button GetBonusBtn;
        [SerializeField]private TextMeshProUGUI AlreadyGotBonusText;
        /// <summary>
        /// This is a cached copy of UserDailyData.LastCheckTime. It serves only as a change marker
        /// for Update and is never used in arithmetic here.
        /// </summary>
        private long LastCheckInTime;

        void Start()
        {
            // The value is cached before the first refresh, so Update does not repeat that refresh
            // on the next frame unless the stored value has changed.
            LastCheckInTime = Singleton<TTUserDataController>.Instance.UserDailyData.LastCheckTime;
            CloseButton.onClick.AddListener(() =>
            {
                TTSoundController.PlayButtonClick();
                TTWindowController.CloseView(TTViewNameConst.TT_DAILY_BONUS_VIEW);
            });

            GetBonusBtn.onClick.AddListener(() =>
            {
                TTSoundController.PlayButtonClick();
                // The claim itself happens in another view. This panel notices it only through the
                // check-time polling in Update.
                TTWindowController.ShowNormalView(TTViewNameConst.TT_GET_DAILY_BONUS_VIEW);
            });
            UpdateBonus();
            UpdateButton();
            MonoSingleton<TTAdsController>.Instance.ShowBannerAd("DailyBonus");
            MonoSingleton<BrameTo.Server>.Instance.ReportEvent("daily_bonus");
        }

        private void OnDestroy()
        {
            MonoSingleton<TTAdsController>.Instance.HideBannerAd();
        }

        /// <summary>
        /// The cells map to day indexes 0 through 6 in order. The seventh cell is a different
        /// component type but takes the same UpdateStatus call with index 6.
        /// </summary>
        private void UpdateBonus()
        {
            DayOneItem.UpdateStatus(MonoSingleton<TTDailyBonusController>.Instance.GetBonusByDayIndex(0));
            DayTwoItem.UpdateStatus(MonoSingleton<TTDailyBonusController>.Instance.GetBonusByDayIndex(1));
            DayThreeItem.UpdateStatus(MonoSingleton<TTDailyBonusController>.Instance.GetBonusByDayIndex(2));
            DayFourItem.UpdateStatus(MonoSingleton<TTDailyBonusController>.Instance.GetBonusByDayIndex(3));
            DayFiveItem.UpdateStatus(MonoSingleton<TTDailyBonusController>.Instance.GetBonusByDayIndex(4));
            DaySixItem.UpdateStatus(MonoSingleton<TTDailyBonusController>.Instance.GetBonusByDayIndex(5));
            DaySevenItem.UpdateStatus(MonoSingleton<TTDailyBonusController>.Instance.GetBonusByDayIndex(6));
        }

        private void UpdateButton()
        {
            // Exactly one of the two objects ends up active: the already-got text once today's
            // bonus is taken, and the claim button otherwise.
            if (MonoSingleton<TTDailyBonusController>.Instance.IsTodayGetDailyBonus())
            {
                AlreadyGotBonusText.gameObject.SetActive(true);
                GetBonusBtn.gameObject.SetActive(false);
            }
            else
            {
                AlreadyGotBonusText.gameObject.SetActive(false);
                GetBonusBtn.gameObject.SetActive(true);
            }
        }

        void Update()
        {
            // Any difference triggers the refresh, including a value that moves backwards. The
            // cached value is updated first, so each change is handled only once.
            if (LastCheckInTime != Singleton<TTUserDataController>.Instance.UserDailyData.LastCheckTime)
            {
                LastCheckInTime = Singleton<TTUserDataController>.Instance.UserDailyData.LastCheckTime;
                UpdateBonus();
                UpdateButton();
            }
        }
    }
}
