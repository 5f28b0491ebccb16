/*
 * String identifiers for emoji packages, one per theme plus a default. Exact string comparisons
 * are case-sensitive, and JAPANESE is the only capitalised value, so it must be written as
 * declared.
 */
namespace PrivaTix
{
    /// <summary>
    ///     表情包
    /// </summary>
    public class TTEmojiPackage
    {
        /// <summary>
        ///     <para>默认</para>
        /// </summary>
        public const string DEFAULT = "default";

        public const string ANIMALS = "animals";
        public const string CAREER = "career";
        public const string FOODS = "foods";
        public const string FRUITS = "fruits";
        public const string JAPANESE = "Japanese";
        public const string SPORTS = "sports";
        public const string TRANSPORTATION = "transportation";
        public const string Clothes = "clothes";
        public const string Number = "number";
    }
}
