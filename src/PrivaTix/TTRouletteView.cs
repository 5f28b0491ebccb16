/*
 * Runs the prize wheel view. It lays out the reward items around the wheel from RouletteController
 * data, blinks a light by swapping two sprites each second, and shows a banner ad while open. A
 * spin starts only after a rewarded video finishes. The wheel is then tweened to an angle from
 * RouletteController, and the reward type is read from that same angle. When the tween completes,
 * the reward is granted and announced in a toast; coin rewards also fly into the balance.
 * isRotatePause blocks new spins while one runs, and fixedAngle carries the previous spin's
 * remainder into the next.
 */
using System.Collections;
using System.Text;
using DG.Tweening;
using I2.Loc;
using BrameTo;
using BranoLio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PrivaTix
{
    public class TTRouletteView : MonoBehaviour
    {
        [SerializeField] private Transform mRouletteBg;
        [SerializeField] private Button mCloseButton;
        [SerializeField] private Button mVideoButton;
        [SerializeField] private GameObject mRewardItemPrefabObj;
        [SerializeField] private Button mBalanceButton;
        private TextMeshProUGUI mStoreCoinBalanceText;
        private Image mBalanceCoinIcon;
        private Image mLightImage;
        private Sprite light_1;
        private Sprite light_2;

        /// <summary>
        /// True while the wheel is at rest. The video button ignores taps while it is false.
        /// </summary>
        private bool isRotatePause;
        /// <summary>
        /// Set by GetRewardTypeByAngle before a spin and read when the tween completes.
        /// </summary>
        private RewardType rewardType;
        /// <summary>
        /// Remainder modulo 360 of the last spin's target. It is subtracted from the next
        /// controller angle.
        /// </summary>
        private float fixedAngle;

        private void Awake()
        {
            InitLight();
            // InitBalance must run before UpdateBalanceText, which reads the label that
            // InitBalance finds.
            InitBalance();
            UpdateBalanceText();
        }

        private void InitLight()
        {
            // The light image is found by a fixed child path, so this lookup depends on the
            // hierarchy names.
            mLightImage = transform.Find("PauseMask/content/Roulette/light").GetComponent<Image>();
            light_1 = Resources.Load("Images/RouletteView/light_1", typeof(Sprite)) as Sprite;
            light_2 = Resources.Load("Images/RouletteView/light_2", typeof(Sprite)) as Sprite;
            mLightImage.sprite = light_1;
        }
        
        private void InitBalance()
        {
            mStoreCoinBalanceText = mBalanceButton.GetComponentInChildren<TextMeshProUGUI>();
            mBalanceCoinIcon = mBalanceButton.transform.Find("coin_img").GetComponent<Image>();
        }

        private void Start()
        {
            InitButton();
            InitRoulette();
            BuildRewardItem();
            StartCoroutine(RefreshLight());
            // Paired with HideBannerAd in OnDestroy.
            MonoSingleton<TTAdsController>.Instance.ShowBannerAd("Roulette", true);
            MonoSingleton<Server>.Instance.ReportEvent("roulette");
        }

        private void OnDestroy()
        {
            MonoSingleton<TTAdsController>.Instance.HideBannerAd();
        }
        
        private void InitButton()
        {
            mCloseButton.onClick.AddListener(() =>
            {
                TTSoundController.PlayButtonClick();
                InitRoulette();
                TTWindowController.CloseView(TTViewNameConst.TT_ROULETTE_VIEW, null);
            });

            mVideoButton.onClick.AddListener(() =>
            {
                TTSoundController.PlayButtonClick();
                // Taps during a spin are ignored before any ad is requested.
                if (!isRotatePause)
                {
                    return;
                }

                if (!MonoSingleton<TTAdsController>.Instance.IsRewardedVideoLoaded())
                {
                    ToastController.ShowToast(LocalizationManager.GetTermTranslation("VideoNotReady"));
                    return;
                }

                // The video's completion callback only queues StartRotate on DoOnMainThread. The
                // spin and its UI changes then run from that queue rather than inside the ad
                // callback.
                MonoSingleton<TTAdsController>.Instance.ShowRewardedVideo(() =>
                {
                    DoOnMainThread.ExecuteOnMainThread.Enqueue(() => { StartRotate(); });
                },"Roulette");
            });

            mBalanceButton.onClick.AddListener(() =>
            {
                TTSoundController.PlayButtonClick();
                TTWindowController.ShowNormalView(TTViewNameConst.TT_STORE_VIEW);
            });
        }
        
        private void StartRotate()
        {
            // Example: fixedAngle 0 and GetAngle 1000 give z of 1000. fixedAngle becomes 280,
            // which falls in the Coin_100 range. The next spin subtracts that 280 from its new
            // angle.
            float z = Singleton<RouletteController>.Instance.GetAngle() - fixedAngle;
            fixedAngle = z % 360;
            GetRewardTypeByAngle(z);
            Debug.Log("angle" + z % 360 + "  RewardType:" + rewardType);
            // The wheel turns to -z over 5 seconds. FastBeyond360 lets it pass through full turns
            // instead of taking the shortest path.
            mRouletteBg.DORotate(new Vector3(0, 0, -z), 5f, RotateMode.FastBeyond360)
                .OnStart(() => { isRotatePause = false; })
                .OnComplete(() =>
                {
                    isRotatePause = true;
                    Singleton<RouletteController>.Instance.GetRewardByType(rewardType);
                    // Boost shows a ×10 item toast. Every other type is coins: a toast with the
                    // amount from GetCoinCountByType, a coin animation from the wheel's position
                    // and a refreshed balance.
                    if (rewardType != RewardType.Boost)
                    {
                        StringBuilder stringBuilder = new StringBuilder();
                        int coin = Singleton<RouletteController>.Instance.GetCoinCountByType(rewardType);
                        ToastController.ShowToast(stringBuilder.Append(LocalizationManager.GetTermTranslation("获得"))
                            .Append(coin).Append(LocalizationManager.GetTermTranslation("金币")).ToString());
                        ShowCoinFly(mRouletteBg.position, 20);
                        UpdateBalanceText();
                    }
                    else
                    {
                        ToastController.ShowToast(new StringBuilder().Append(LocalizationManager.GetTermTranslation("获得道具")).Append("×10").ToString());
                    }
                });
        }
        
        private void InitRoulette()
        {
            isRotatePause = true;
        }
        
        /// <summary>
        /// Loops forever, swapping the sprite every second. It ends only when Unity stops the
        /// coroutine along with this object.
        /// </summary>
        private IEnumerator RefreshLight() {
            while (true)
            {
                mLightImage.sprite = light_2;
                yield return new WaitForSeconds(1);
                mLightImage.sprite = light_1;
                yield return new WaitForSeconds(1);
            }
        }
        
        private void ShowCoinFly(Vector3 startPos, int count)
        {
            CoinAnimationController.CoinFlyAnim(mStoreCoinBalanceText,mBalanceCoinIcon.transform,startPos,Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin, 0,count,true);
        }
        
        /// <summary>
        /// Also called after a coin reward, since this view has no per-frame update.
        /// </summary>
        private void UpdateBalanceText()
        {
            if (mStoreCoinBalanceText.text !=
                Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin.ToString())
            {
                mStoreCoinBalanceText.text = Singleton<TTUserDataController>.Instance.UserBackPackData.UserCoin.ToString();
            }
        }
        
        public void GetRewardTypeByAngle(float AngleZ)
        {
            // C# % keeps the sign, so z lies in (-360, 360). Values of 328.3 and above are shifted
            // down, and values below -331.2 are shifted up, so the Boost sector around 0 is
            // continuous. Example: 340 becomes -20 and -340 becomes 20, both Boost.
            float z = AngleZ % 360;
            if (z >= 328.3f)
            {
                z -= 360;
            }
            else if (z < -331.2f)
            {
                z += 360;
            }

            // After the shift, z lies in [-331.2, 328.3), and the intervals below cover that range
            // with no gap. Every angle therefore sets a type. Each coin reward has one negative
            // interval and one positive interval.
            if (z >= -31.7f && z < 32.6f)
            {
                rewardType = RewardType.Boost;
            }
            else if ((z >= -91.1f && z < -31.7f) || (z >= 268.9f && z < 328.3f))
            {
                rewardType = RewardType.Coin_100;
            }
            else if ((z >= -149.5f && z < -91.1f) || (z >= 210.5f && z < 268.9f))
            {
                rewardType = RewardType.Coin_150;
            }
            else if ((z >= -210 && z < -149.5f) || (z >= 150 && z < 210.5f))
            {
                rewardType = RewardType.Coin_1500;
            }
            else if ((z >= -269 && z < -210) || (z >= 91 && z < 150))
            {
                rewardType = RewardType.Coin_300;
            }
            else if ((z >= -331.2f && z < -269) || (z >= 32.6f && z < 91))
            {
                rewardType = RewardType.Coin_200;
            }
        }

        private void BuildRewardItem()
        {
            // Items are spaced 360/n degrees apart on a circle of RouletteController.Radius.
            int n = RouletteController.RewardItemCount;
            GameObject prefab = mRewardItemPrefabObj;
            float r = RouletteController.Radius;
            Transform ItemsParent = mRouletteBg.Find("Items");
            float degree = 360f / n;
            for (int i = 0; i < n; i++)
            {
                GameObject item = Instantiate(prefab);
                item.transform.SetParent(ItemsParent, false);
                item.transform.localScale = Vector3.one;

               RewardType type = Singleton<RouletteController>.Instance.GetRewardTypeByIndex(i);
               string rewardDetail = Singleton<RouletteController>.Instance.GetRewardDetailByType(type);
               Sprite rewardSprite = Singleton<RouletteController>.Instance.GetSpriteByType(type);
               if (type == RewardType.Boost)
               {
                   item.transform.Find("reward_icon").GetComponent<RectTransform>().sizeDelta=Singleton<RouletteController>.Instance.GetBoostSize();
               }
               else
               {
                   item.transform.Find("reward_icon").GetComponent<RectTransform>().sizeDelta=Singleton<RouletteController>.Instance.GetCoinSize();
               }
                item.transform.Find("reward_text").GetComponent<TextMeshProUGUI>().text = rewardDetail;
                item.transform.Find("reward_icon").GetComponent<Image>().sprite = rewardSprite;

                // The sine goes to x and the cosine to y, so item 0 sits at the top and later
                // items step clockwise. With degree 60, item 1 lands at about (0.87r, 0.5r).
                float y = r * Mathf.Sin(degree * i * Mathf.Deg2Rad);
                float x = r * Mathf.Cos(degree * i * Mathf.Deg2Rad);
                item.transform.localPosition = new Vector3(y, x, 0);
                // A Z rotation of |degree*i - 360| tilts each item by its clockwise offset. With
                // degree 60, item 1 gets 300, which equals -60, and item 0 gets 360, which is
                // upright.
                item.transform.localEulerAngles = new Vector3(0, 0, Mathf.Abs(degree * i - 360));
                item.name = i.ToString();
            }
        }
    }
}
