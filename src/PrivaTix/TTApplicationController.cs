/*
 * Saves user data when the app is paused or quits, but only after Init has set the init flag, so
 * lifecycle events that arrive before initialization write nothing.
 */
using UnityEngine;
using BrameTo;

namespace PrivaTix
{
    public class TTApplicationController : MonoSingleton<TTApplicationController>
    {
        private bool mIsInit;

        /// <summary>
        /// Returns Unity's Debug.isDebugBuild value unchanged.
        /// </summary>
        public static bool isDebugBuild
        {
            get
            {
                if (Debug.isDebugBuild)
                {
                    return true;
                }

                return false;
            }
        }

        public void Init()
        {
            if (mIsInit)
            {
                return;
            }
            mIsInit = true;
        }
        
        
        void OnApplicationPause(bool pauseStatus)
        {
            if(!mIsInit)
            {
                return;
            }
            // Resuming (false) does nothing; only going into the background saves.
            if (pauseStatus) //application pause   
            {
                Singleton<TTUserDataController>.Instance.SaveData();
            }
        }

        void OnApplicationQuit()
        {
            if(!mIsInit)
            {
                return;
            }
            Singleton<TTUserDataController>.Instance.SaveData();
        }
    }
}
