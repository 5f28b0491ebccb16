// Stand-in for I2 Localization's LocalizationManager: looks terms up in the game's translation
// table. That table (the I2Languages asset) is not here, so every term translates
// to itself, and the current language is English ("en"). The parameters mirror the calls in src/;
// with English (not right-to-left) and no parameters applied, none of them changes the result.
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguageCode
        {
            get { return "en"; }
        }

        public static string GetTranslation(string Term)
        {
            // No table: the term is its own translation in every language.
            return Term;
        }

        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0,
            bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null,
            string overrideLanguage = null)
        {
            return GetTranslation(Term);
        }
    }
}
