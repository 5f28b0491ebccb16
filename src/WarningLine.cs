/*
 * Reacts only to landed watermelons, and only while the game is not over. Entering plays the
 * controller warning, staying keeps that emoji's countdown running, and leaving resets it to full.
 * So only an emoji that rests across the line long enough ends the game.
 */
using UnityEngine;

public class WarningLine : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (Singleton<TTWatermelonGameController>.Instance.IsGameOver())
        {
            return;
        }

        if (collision.tag == "Watermelon" && collision.transform.GetComponent<WatermelonEmoji>().HasLanded)
        {
            Singleton<TTWatermelonGameController>.Instance.PlayWarning();
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (Singleton<TTWatermelonGameController>.Instance.IsGameOver())
        {
            return;
        }

        if (collision.tag == "Watermelon" && collision.transform.GetComponent<WatermelonEmoji>().HasLanded)
        {
            // CountDownLineTime only sets a flag, so calling it on every physics step is harmless.
            collision.transform.GetComponent<WatermelonEmoji>().CountDownLineTime();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (Singleton<TTWatermelonGameController>.Instance.IsGameOver())
        {
            return;
        }

        if (collision.tag == "Watermelon" && collision.transform.GetComponent<WatermelonEmoji>().HasLanded)
        {
            collision.transform.GetComponent<WatermelonEmoji>().ResetLineTime();
        }
    }
}
