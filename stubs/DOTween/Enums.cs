// Stand-in for DOTween (Demigiant): the enums the game names or that are the defaults of the calls it
// makes. Only the values in use are declared: the eases the game picks (Ease), the loop kinds
// (LoopType), and the rotation modes (RotateMode: Fast = the shortest way, FastBeyond360 = the full given
// angle).
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InCubic,
        InOutCubic,
        InQuint,
        InCirc,
        InBack,
        OutBack,
        OutElastic
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }
}
