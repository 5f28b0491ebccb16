/*
 * Stores, on the single shared controller, the free boost last asked for; a later request replaces
 * it.
 */
namespace PrivaTix
{
    public class FreeBoostController : MonoSingleton<FreeBoostController>
    {
        #region public function or variable
        public enum BoostType
        {
            Recall = 0,
            Hint = 1,
            Refresh = 2,
        }

        public void SetBoostWanted(BoostType boostType)
        {
            mBoostWanted = boostType;
        }

        public BoostType GetBoostWanted()
        {
            return mBoostWanted;
        }
        #endregion

        #region private function or variable
        /// <summary>
        /// Starts as Recall, the enum's zero value, until a boost is set.
        /// </summary>
        private BoostType mBoostWanted;

        #endregion
    }
}
