/// <summary>
/// 礼包控制器
/// </summary>
public class GiftBoxButtonController : Singleton<GiftBoxButtonController>
{
    /// <summary>
    /// Raised by RefreshGift and lowered only by RefreshGiftButtonStatus; IsRefreshGift just reads
    /// it, so whoever handles the refresh must clear it.
    /// </summary>
    private bool refreshGiftButton = false;//是否需要刷新礼包按钮
    /// <summary>
    /// Kept separate from the refresh flag; PauseGiftButton sets it and only
    /// RefreshPauseGiftButtonStatus clears it.
    /// </summary>
    private bool pauseGiftButton = false;//礼包暂停，主要用于红包封禁

    //设置礼包按钮刷新
    public void RefreshGift()
    {
        refreshGiftButton = true;
    }

    //是否需要刷新礼包按钮
    public bool IsRefreshGift()
    {
        return refreshGiftButton;
    }

    //设置礼包按钮为未刷新
    public void RefreshGiftButtonStatus()
    {
        refreshGiftButton = false;
    }

    //设置礼包按为暂停
    public void PauseGiftButton()
    {
        pauseGiftButton = true;
    }

    //是否暂停了礼包按钮
    public bool IsPauseGiftButton()
    {
        return pauseGiftButton;
    }

    //重置礼包已暂停，主要用于红包封禁
    public void RefreshPauseGiftButtonStatus()
    {
        pauseGiftButton = false;
    }
}
