/*
 * The device quality tier that TTLoadingGame.CheckDevice answers.
 */
namespace PrivaTix
{
    public enum QualityLevel
    {
        Ultra
    }
}
