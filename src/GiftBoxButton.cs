/*
 * Sliding gift button that opens the video-coin view. Awake records the world X, computes a hidden
 * spot 1125 units to the right in local space and deactivates the object; Start parks the button
 * there and wires the click. ShowButton slides it back to the recorded X over one second. A click
 * plays a sound, opens the view, hides the button again and pauses the gift button controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PrivaTix;

public class GiftBoxButton : MonoBehaviour
{
    private float formerPosX;
    Vector3 hidePos;
	void Awake ()
    {
        formerPosX = transform.position.x;
        Debug.Log("PosX: " + formerPosX);
        hidePos = new Vector3(transform.localPosition.x + 1125, transform.localPosition.y, transform.localPosition.z);
        this.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        HideButton();

        InitButton();
    }

    void ShowButton()
    {
        this.transform.DOMoveX(formerPosX, 1);
    }

    void HideButton()
    {
        this.transform.localPosition = hidePos;
    }

    IEnumerator WaitAndShowGift()
    {
        yield return new WaitForSeconds(40f);
        ShowButton();
    }

    void InitButton()
    {
        transform.GetComponent<Button>().onClick.AddListener(() => 
        {
            TTSoundController.PlayButtonClick();
            TTWindowController.ShowNormalView(TTViewNameConst.TT_VIDEO_COIN_VIEW);
            HideButton();
            Singleton<GiftBoxButtonController>.Instance.PauseGiftButton();
        });
    }

    // Update is called once per frame
    void Update ()
    {
		
	}
}
