using UnityEngine;


public class FacebookObject : MonoBehaviour
{

    void Awake()
    {

    }

    void InitCallback()
    {

    }

    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // start the game back up - we're getting focus again
            Time.timeScale = 1;
        }
    }

}
