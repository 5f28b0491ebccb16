/*
 * Runs a countdown timer that starts at MAX_TIME and drains by frame time while unpaused, and
 * shows it each frame as a fill amount and a 0 to 3 star display. Start leaves the timer paused,
 * so callers must call StartProgress before it runs. AddTime adds 5 seconds, and the score and
 * star count are read from the remaining time. Awake also moves the element down by the top
 * safe-area height when a vertical safe area is present.
 */
using DG.Tweening;
using BrameTo;
using SuperScrollView;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PrivaTix.GameView
{
    public class GameStatus : MonoBehaviour
    {
        [SerializeField]
        private Image mProgressImg;
        [SerializeField]
        private Image mGreyStar1;
        [SerializeField]
        private Image mGreyStar2;
        [SerializeField]
        private Image mGreyStar3;
        [SerializeField]
        private Image mStar1;
        [SerializeField]
        private Image mStar2;
        [SerializeField]
        private Image mStar3;

        /// <summary>
        /// Full timer value; the fill amount and the star thresholds are fractions of it.
        /// </summary>
        private const float MAX_TIME = 100.0f;
        private float mCurrentTime;
        /// <summary>
        /// Shown in the Inspector, but Start sets it to true, so the timer always begins paused.
        /// </summary>
        [SerializeField]
        private bool mIsPaused;

        void Start()
        {
            mCurrentTime = MAX_TIME;
            mIsPaused = true;
        }

        public int GetCurrentScore()
        {
            // Truncates toward zero, so 42.9 remaining gives 42. A slightly negative remainder
            // after the last frame also gives 0.
            return (int)mCurrentTime;
        }

        public void ResetProgress()
        {
            mCurrentTime = MAX_TIME;
            PauseProgress();
        }

        /// <summary>
        /// Empties the timer without pausing it; Update then stops decrementing because the time is
        /// no longer above zero, and the stars drop to 0.
        /// </summary>
        public void ClearProgress()
        {
            mCurrentTime = 0;
        }

        public void PauseProgress()
        {
            mIsPaused = true;
        }

        public void StartProgress()
        {
            mIsPaused = false;
        }

        public bool IsPause()
        {
            return mIsPaused;
        }

        /// <summary>
        /// Below 20% of MAX_TIME gives 0 stars, below 50% gives 1, below 80% gives 2, otherwise 3;
        /// for example 65 remaining is 0.65, so 2 stars.
        /// </summary>
        public int GetStarCount()
        {
            if (mCurrentTime / MAX_TIME < 0.2f)
            {
                return 0;
            }
            else if (mCurrentTime / MAX_TIME < 0.5f)
            {
                return 1;
            }
            else if (mCurrentTime / MAX_TIME < 0.8f)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }

        /// <summary>
        /// Capped at MAX_TIME, so 98 becomes 100, not 103. Also works while paused.
        /// </summary>
        public void AddTime()
        {
            mCurrentTime += 5.0f;
            if (mCurrentTime >= MAX_TIME)
            {
                mCurrentTime = MAX_TIME;
            }
        }

        void Update()
        {
            // Decrements only while above zero, so the time can fall below zero by at most one
            // frame's delta and then stays there.
            if (mCurrentTime > 0 && !mIsPaused)
            {
                mCurrentTime -= Time.deltaTime;
            }

            // Refreshed every frame, even while paused, so ResetProgress and AddTime show at once.
            mProgressImg.fillAmount = mCurrentTime / MAX_TIME;

            // Uses the same thresholds as GetStarCount; the two must change together to agree.
            if (mCurrentTime / MAX_TIME < 0.2f)
            {
                mStar1.gameObject.SetActive(false);
                mStar2.gameObject.SetActive(false);
                mStar3.gameObject.SetActive(false);
            }
            else if (mCurrentTime / MAX_TIME < 0.5f)
            {
                mStar1.gameObject.SetActive(true);
                mStar2.gameObject.SetActive(false);
                mStar3.gameObject.SetActive(false);
            }
            else if (mCurrentTime / MAX_TIME < 0.8f)
            {
                mStar1.gameObject.SetActive(true);
                mStar2.gameObject.SetActive(true);
                mStar3.gameObject.SetActive(false);
            }
            else
            {
                mStar1.gameObject.SetActive(true);
                mStar2.gameObject.SetActive(true);
                mStar3.gameObject.SetActive(true);
            }
        }

        void Awake()
        {
            SetUiLayout();
        }

        private void SetUiLayout()
        {
            if (!BranoLio.SafeAreaManager.VerticalSafeAreaIsPresent)
            {
                return;
            }

            var rectTransform = GetComponent<RectTransform>();
            var newPos = rectTransform.localPosition;
            // Subtracting from y moves the element down, below the top inset.
            newPos.y -= BranoLio.SafeAreaManager.TopSafeAreaHeight;
            rectTransform.localPosition = newPos;

            rectTransform.ForceUpdateRectTransforms();
        }
    }
}
