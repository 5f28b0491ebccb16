/*
 * Persists the player's coin balance, the recall, hint and refresh item counts, and the piggy-bank
 * video count and coins, each under its own key through the ES3 helper. Init loads all six values.
 * The fields are public, and changes stay in memory until Save writes them all back. With nothing
 * stored, a player starts with 0 coins, 5 of each item and an empty piggy bank.
 */
using BrameTo;
using BranoLio;

namespace PrivaTix
{
    public class TTUserBackPackData : TTUserDataBase
    {
        /// <summary>
        /// Storage keys. Renaming one leaves the old value behind, and the field then loads its
        /// default.
        /// </summary>
        public const string TIMOJI_USER_BACK_PACK_COIN = "TIMOJI_USER_BACK_PACK_COIN";
        public const string TIMOJI_USER_BACK_PACK_ITEM_RECALL = "TIMOJI_USER_BACK_PACK_ITEM_RECALL";
        public const string TIMOJI_USER_BACK_PACK_ITEM_HINT = "TIMOJI_USER_BACK_PACK_ITEM_HINT";
        public const string TIMOJI_USER_BACK_PACK_ITEM_REFRESH = "TIMOJI_USER_BACK_PACK_ITEM_REFRESH";
        public const string TIMOJI_USER_PIGGY_BANK_VIDEO_TIMES = "TIMOJI_USER_PIGGY_BANK_VIDEO_TIMES";
        public const string TIMOJI_USER_PIGGY_BANK_COIN = "TIMOJI_USER_PIGGY_BANK_COIN";

        public int UserCoin;
        public int ItemRecallCount;
        public int ItemHintCount;
        public int ItemRefreshCount;
        public int PiggyBankVideoTimes;
        public int PiggyBankCoin;

        /// <summary>
        /// Public entry point for loading, since Load is protected.
        /// </summary>
        public void Init()
        {
            Load();
        }

        public override void Save()
        {
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save(TIMOJI_USER_BACK_PACK_COIN, UserCoin);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save(TIMOJI_USER_BACK_PACK_ITEM_RECALL, ItemRecallCount);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save(TIMOJI_USER_BACK_PACK_ITEM_HINT, ItemHintCount);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save(TIMOJI_USER_BACK_PACK_ITEM_REFRESH, ItemRefreshCount);
            Singleton<EasyDataHelper>.Instance.GetES3Helper()
                .Save(TIMOJI_USER_PIGGY_BANK_VIDEO_TIMES, PiggyBankVideoTimes);
            Singleton<EasyDataHelper>.Instance.GetES3Helper().Save(TIMOJI_USER_PIGGY_BANK_COIN, PiggyBankCoin);
        }

        protected override void Load()
        {
            UserCoin = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load(TIMOJI_USER_BACK_PACK_COIN, 0);
            // Each item count defaults to 5 when no value is stored, so a new player can use every
            // item.
            ItemRecallCount = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load(TIMOJI_USER_BACK_PACK_ITEM_RECALL, 5);
            ItemHintCount = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load(TIMOJI_USER_BACK_PACK_ITEM_HINT, 5);
            ItemRefreshCount = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load(TIMOJI_USER_BACK_PACK_ITEM_REFRESH, 5);
            PiggyBankVideoTimes = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load(TIMOJI_USER_PIGGY_BANK_VIDEO_TIMES, 0);
            PiggyBankCoin = Singleton<EasyDataHelper>.Instance.GetES3Helper().Load(TIMOJI_USER_PIGGY_BANK_COIN, 0);
        }
    }
}
