/*
 * While a landed watermelon stays inside this trigger, plays the controller warning at most once
 * per 5 seconds: a hit clears needShowWarning and a coroutine restores it 5 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WarningArea : MonoBehaviour
{
    bool needShowWarning = true;
    private void OnTriggerStay2D(Collider2D collision)
    {
        // Any object tagged Watermelon must carry WatermelonEmoji or this check throws.
        if (collision.tag == "Watermelon" && collision.transform.GetComponent<WatermelonEmoji>().HasLanded && needShowWarning)
        {
            Debug.Log("Warning!!!!!!!!");
            needShowWarning = false;
            SetWarningEnable();
            Singleton<TTWatermelonGameController>.Instance.PlayWarning();
        }
    }

    void SetWarningEnable()
    {
        StartCoroutine(WaitAndSetWarningEnable());
    }

    IEnumerator WaitAndSetWarningEnable()
    {
        yield return new WaitForSeconds(5f);
        needShowWarning = true;
    }

}
