/*
 * Shows one day cell of the daily bonus list from a DailyBonus. A claimed day shows only the
 * "already got" marker. An unclaimed day shows either the wallpaper with its topic sprite or the
 * coin visual, each with a highlight when it is the current day. The amount text is set in every
 * case.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PrivaTix
{
	public class TTSeventhDayBonusItem : MonoBehaviour
	{
		#region Serializable
		[SerializeField]
		private GameObject CoinBonus;

		[SerializeField]
		private Image CoinBonusCurrentBg;

		[SerializeField]
		private GameObject WallpaperBonus;

		[SerializeField]
		private Image WallpaperBonusCurrentBg;

		[SerializeField]
		private GameObject AlreadyGot;

		[SerializeField]
		private TextMeshProUGUI ItemBonusTxt;

		[SerializeField]
		private Image WallpaperImage;
		#endregion

		#region private members
		private bool IsGotBonus = false;

		private bool IsCurrentBonus = false;

		private bool IsWallpaperBonus = false;
		#endregion

		public void UpdateStatus(DailyBonus dailyBonus)
		{
			IsGotBonus = dailyBonus.isGotBonus;
			IsCurrentBonus = dailyBonus.isCurrentDay;
			// Whether the cell shows a wallpaper depends only on isAnyTopicAvailable; bonusType is
			// not consulted here.
			IsWallpaperBonus = dailyBonus.isAnyTopicAvailable;

			// A claimed state takes precedence over both bonus kinds and hides them.
			if (IsGotBonus) {
				AlreadyGot.SetActive (true);
				CoinBonus.SetActive (false);
				WallpaperBonus.SetActive (false);
			} else if (IsWallpaperBonus) {
				AlreadyGot.SetActive (false);
				CoinBonus.SetActive (false);
				WallpaperBonus.SetActive (true);
				if (IsCurrentBonus) {
					WallpaperBonusCurrentBg.gameObject.SetActive (true);
				} else {
					WallpaperBonusCurrentBg.gameObject.SetActive (false);
				}
				Sprite sp = (Sprite)Resources.Load (TTTopicController.Instance.
				GetTopicPathByIndex (dailyBonus.bonusTopicId), typeof(Sprite));
				WallpaperImage.sprite = sp;
			} else {
				AlreadyGot.SetActive (false);
				CoinBonus.SetActive (true);
				WallpaperBonus.SetActive (false);
				if (IsCurrentBonus) {
					CoinBonusCurrentBg.gameObject.SetActive (true);
				} else {
					CoinBonusCurrentBg.gameObject.SetActive (false);
				}
			}
				
			// Runs after all three branches, so even a claimed cell shows its bonus amount.
			ItemBonusTxt.SetText (dailyBonus.bonusAmount.ToString());
		}
	}
}
