/*
 * Physics body for one emoji in the watermelon game. It starts frozen, is switched on later, and
 * reports a collision with an equal emoji through MergeAction.
 */
using UnityEngine;
using System;

public class TinyWatermelonEmoji : MonoBehaviour
{
    
    private Rigidbody2D mRb;
    private CircleCollider2D mCc;

    /// <summary>
    /// Receives this transform, the other transform and their shared index when two equal emojis
    /// touch.
    /// </summary>
    public Action<Transform, Transform, int> MergeAction;

    private int emojiIndex;
    public int EmojiIndex
    {
        get { return emojiIndex; }
        set { emojiIndex = value; }
    }
    
    // Start is called before the first frame update
    private void Start()
    {
        
    }

    public void InitComponent()
    {
        mRb = transform.GetComponent<Rigidbody2D>();
        mCc = transform.GetComponent<CircleCollider2D>();
        
        // InitComponent must run before EnableComponent, which uses the cached components. The
        // radius is half the rect width, for example 40 for an emoji 80 wide.
        mCc.radius = transform.GetComponent<RectTransform>().rect.width / 2;
        
        mRb.simulated = false;    // unable to move when genreate at first time.
        mCc.enabled = false;
    }

    public void EnableComponent()
    {
        mRb.simulated = true;
        mCc.enabled = true;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Emojis already at MaxEmojiIndex never merge.
        if (emojiIndex  == TTWatermelonGameController.Instance.MaxEmojiIndex) return;
        // Unity sends this callback to both bodies, so each equal pair can invoke MergeAction
        // twice, with the transforms swapped.
        if (collision.transform.tag == "Watermelon" && collision.transform.GetComponent<TinyWatermelonEmoji>().EmojiIndex == emojiIndex )
        {
            MergeAction(transform, collision.transform, EmojiIndex);
        }
    }

    // Update is called once per frame
    private void Update() 
    {
        
        
        
    }
}
