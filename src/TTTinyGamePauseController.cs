/*
 * Routes pause, resume and remaining-play queries to the controller of the mini-game type
 * currently set in TTPlaygroundController. The type is read again on every call, so the type must
 * be set before the game is paused or queried.
 */
using BranoLio;

/// <summary>
/// 迷你游戏暂停控制器
/// </summary>
public class TTTinyGamePauseController : Singleton<TTTinyGamePauseController>
{
    public int GetLeftTimes()
    {
        // Starts at 0, so LinkUp and any type not listed below report 0 plays left.
        int count = 0;
        if(Singleton<TTPlaygroundController>.Instance.GetTinyGameType() == TinyGameType.Zuma)
        {
            count = Singleton<TTZumaController>.Instance.GetLeftTimes();
        }
        else if(Singleton<TTPlaygroundController>.Instance.GetTinyGameType() == TinyGameType.Klotski)
        {
            count = Singleton<TTKlotskiController>.Instance.GetLeftTimes();
        }
        else if (Singleton<TTPlaygroundController>.Instance.GetTinyGameType() == TinyGameType.Watermelon)
        {
            count = Singleton<TTWatermelonGameController>.Instance.GetLeftTimes();
        }
        return count;
    }

    public void PauseTinyGame()
    {
        // LinkUp goes to TTEmojiPuzzleController; Watermelon has no branch here, so pausing it
        // does nothing.
        if (Singleton<TTPlaygroundController>.Instance.GetTinyGameType() == TinyGameType.LinkUp)
        {
            Singleton<TTEmojiPuzzleController>.Instance.PauseGame();
        }
        else if (Singleton<TTPlaygroundController>.Instance.GetTinyGameType() == TinyGameType.Zuma)
        {
            Singleton<TTZumaController>.Instance.PauseGame();
        }
        else if (Singleton<TTPlaygroundController>.Instance.GetTinyGameType() == TinyGameType.Klotski)
        {
            Singleton<TTKlotskiController>.Instance.PauseGame();
        }
    }

    public void ContinueGame()
    {
        // Uses the same branches as PauseTinyGame, so each game that was paused gets its matching
        // ContinueGame.
        if (Singleton<TTPlaygroundController>.Instance.GetTinyGameType() == TinyGameType.LinkUp)
        {
            Singleton<TTEmojiPuzzleController>.Instance.ContinueGame();
        }
        else if (Singleton<TTPlaygroundController>.Instance.GetTinyGameType() == TinyGameType.Zuma)
        {
            Singleton<TTZumaController>.Instance.ContinueGame();
        }
        else if (Singleton<TTPlaygroundController>.Instance.GetTinyGameType() == TinyGameType.Klotski)
        {
            Singleton<TTKlotskiController>.Instance.ContinueGame();
        }
    }
}
