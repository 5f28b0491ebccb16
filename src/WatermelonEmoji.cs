/*
 * Physics and merge logic for one emoji. InitComponent adds a Rigidbody2D and a circle collider
 * sized from the RectTransform, both off until EnableComponent. Contact with the floor or a landed
 * emoji marks it landed, and equal-index contacts go to TTWatermelonGameController to merge. While
 * WarningLine keeps the countdown on, Update drains lineTime and ends the game once it falls under
 * 0.01 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BranoLio;
using DG.Tweening;

public class WatermelonEmoji : MonoBehaviour
{
    private Rigidbody2D mRb;
    private CircleCollider2D mCc;
    private Sequence sequence;
    private float GameOverTime = 2f;
    private bool startCount = false;
    private float lineTime = 2f;

    private int emojiIndex;
    public int EmojiIndex
    {
        get
        {
            return emojiIndex;
        }
        set
        {
            emojiIndex = value;
        }
    }

    private bool hasLanded;
    public bool HasLanded{
        get
        {
            return hasLanded;
        }
        set
        {
            hasLanded = value;
        }
    }
        


    void Start()
    {
      
    }

    public void CountDownLineTime()
    {
        startCount = true;
    }

    private void RefreshCountDownTime()
    {
        lineTime -= Time.deltaTime;
        // At 60 fps lineTime falls about 0.0167 per frame from 2, so game over follows roughly 120
        // frames of uninterrupted countdown.
        if (lineTime < 0.01f)
        {
            startCount = false;
            Singleton<TTWatermelonGameController>.Instance.SetGameOver(true);
        }
    }

    public void ResetLineTime()
    {
        lineTime = GameOverTime;
        startCount = false;
    }

    public void InitComponent()
    {
        gameObject.transform.gameObject.AddComponent<Rigidbody2D>();
        gameObject.transform.gameObject.AddComponent<CircleCollider2D>();
        mRb = gameObject.transform.GetComponent<Rigidbody2D>();
        mCc = gameObject.transform.GetComponent<CircleCollider2D>();

        // e.g. a rect 100 wide gives radius 50 in local units.
        mCc.radius = gameObject.transform.GetComponent<RectTransform>().rect.width / 2.0f;
        mRb.gravityScale = 1.5f;
        // Both stay off so the emoji can be positioned without falling or colliding until
        // EnableComponent.
        mRb.simulated = false;
        mCc.enabled = false;
        hasLanded = false;
    }

    public void EnableComponent()
    {
        mRb.simulated = true;
        mCc.enabled = true;
    }

    public void DoMergeAni()
    {
        sequence = DOTween.Sequence();

        Sequence scaleSeq = DOTween.Sequence();
        Vector3 scaleSmall = new Vector3(0.6f, 1.5f, 1f);
        Vector3 scaleBig = new Vector3(1.5f, 0.6f, 1f);
        int rotateAngle = UnityEngine.Random.Range(0, 360);

        transform.eulerAngles = new Vector3(0f, 0f, rotateAngle);
        var scale1 = transform.DOScale(scaleSmall, 0.1f);
        var scale2 = transform.DOScale(scaleBig, 0.1f);
        var scale3 = transform.DOScale(Vector3.one, 0.1f);

        // Three 0.1 s steps squash to 0.6×1.5, stretch to 1.5×0.6, then return to 1, after an
        // instant random Z rotation of 0 to 359 degrees.
        scaleSeq.Append(scale1).Append(scale2).Append(scale3);
        sequence = scaleSeq;
    }

    void Update()
    {
        if (startCount)
        {
            RefreshCountDownTime();
        }
    }

    public void DestroyWatermelon(float delay)
    {
        StartCoroutine(WaitAndDestoy(delay));
    }

    IEnumerator WaitAndDestoy(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(this.gameObject);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (Singleton<TTWatermelonGameController>.Instance.IsGameOver())
        {
            return;
        }

        // An emoji at MaxEmojiIndex ignores every collision here, so no contact marks it landed or
        // merges it.
        if (emojiIndex == Singleton<TTWatermelonGameController>.Instance.MaxEmojiIndex)
        {
            return;
        }

        if (collision.transform.name == "Floor")
        {
            hasLanded = true;
        }

        if (collision.transform.tag == "Watermelon")
        {
            // Touching a landed emoji marks this one landed, and that state is passed to the merge
            // call.
            if (collision.transform.GetComponent<WatermelonEmoji>().HasLanded)
            {
                hasLanded = true;
            }

            if (collision.transform.GetComponent<WatermelonEmoji>().EmojiIndex == emojiIndex)
            {
                // Unity calls this on both emojis of a contact, so a matching pair can reach
                // MergeWatermelonEmoji once from each side.
                Singleton<TTWatermelonGameController>.Instance.MergeWatermelonEmoji(transform, collision.transform, emojiIndex, hasLanded);
            }
        }
    }

    void OnDestroy()
    {
        if (sequence != null)
        {
            sequence.Pause();
            sequence.Kill();
        }
        transform.DOKill();
    }
}
