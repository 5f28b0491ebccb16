/*
 * Keeps one in-memory ES3File for the player's save data, created in the constructor and recreated
 * if it is null. Changes made through GetES3Helper stay in memory until SaveAllToFile syncs them
 * to storage.
 */
using UnityEngine;


namespace BranoLio
{
    /// <summary>
    /// 管理玩家数据（读取及保存数据）
    /// </summary>
    public class EasyDataHelper : Singleton<EasyDataHelper>
    {
        private ES3File _saveDatafile;


        public EasyDataHelper()
        {
            _saveDatafile = new ES3File();
        }

        /// <returns>The data from memory.</returns>
        public ES3File GetES3Helper()
        {
            if (_saveDatafile == null)
            {
                _saveDatafile = new ES3File();
            }
            
            return _saveDatafile;
        }

        //主动save到硬盘接口
        public void SaveAllToFile()
        {
            // 调用该方法在任何时机均可，且只需要调用一次即可
            _saveDatafile.Sync();
        }
    }
}
