/*
 * Plays a one-shot merge splash: after an optional delay the object moves to the given local
 * position, turns to a random Z angle and is sized to 1.2 times the passed size. Its Image then
 * fades out over 0.8 seconds and the object destroys itself. A size of 100x100 gives 120x120.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PrivaTix;
using UnityEngine;
using UnityEngine.UI;

public class MergeLiquid : MonoBehaviour
{
    private void Start()
    {
    }

    public void PlayMergeLiquid(Vector3 localPos, Vector2 size, float delay = 0f)
    {
        StartCoroutine(WaitDoAni(localPos, size, delay));
    }

    public IEnumerator WaitDoAni(Vector3 localPos, Vector2 size, float delay)
    {
        yield return new WaitForSeconds(delay);
        base.transform.localPosition = localPos;
        int randRotation = Random.Range(0, 360);
        base.transform.eulerAngles = new Vector3(0f, 0f, randRotation);
        base.transform.GetComponent<RectTransform>().sizeDelta = size * 1.2f;
        // A delay of exactly zero skips the merge sound.
        if (delay != 0f)
        {
            TTSoundController.PlayMerge();
        }
        base.transform.GetComponent<Image>().DOFade(0f, 0.8f).SetEase(Ease.InQuint)
            .OnComplete(delegate
            {
                Object.Destroy(base.gameObject);
            });
    }

    private void OnDestroy()
    {
        base.transform.DOKill();
    }

    private void Update()
    {
    }
}
