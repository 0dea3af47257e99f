/*
 * Runs the game's state machine: ChangeState stores the new state, broadcasts it, then runs the
 * handler for Ready, Gameing or End. These handlers swap the main and battle UIs, start play and
 * count finished games. On Ready, a delayed task may turn on the finger guide, which entering play
 * cancels. ShowInsertVideo weighs the finished-game counter against the player's total games to
 * decide on an interstitial video.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 游戏管理器
/// </summary>
public class GameManager : SingletonMono<GameManager>
{
    private GameState _gameState;

    public GameState GameState
    {
        get { return _gameState; }
        private set
        {
            _gameState = value;
            // Every assignment refreshes, even to the current state, so setting the same state
            // reruns its handler.
            RefreshGameState();
        }
    }

  
    /// <summary>
    /// 切换游戏状态
    /// </summary>
    /// <param name="state"></param>
    public void ChangeState(GameState state)
    {
        GameState = state;
    }

    /// <summary>
    /// 刷新游戏状态
    /// </summary>
    private void RefreshGameState()
    {
        // Listeners hear of the change before the UI switch below runs.
        EventManager.Call(EventNames.OnGameStateChange, _gameState);
        switch (GameState)
        {
            case GameState.Ready:
                OnGameReady();
                break;
            case GameState.Gameing:
                OnGameing();
                break;
            case GameState.End:
                OnGameEnd();
                break;
        }
    }

    private void OnGameReady()
    {
        UIManager.getInstance.Close<BattleUI>();
        UIManager.getInstance.Open<MainUI>();
        CheckFingerGuide();
    }

    private void OnGameing()
    {
        SDKManager.LogEvent(PointName.entergame, "");
        // Only a task that is running and not paused is stopped and dropped here.
        if (CheckFingerGuideTask != null && CheckFingerGuideTask.Running && !CheckFingerGuideTask.Paused)
        {
            CheckFingerGuideTask.Stop();
            CheckFingerGuideTask = null;
        }

        IsCheckFingerGuide = false;
        EventManager.Call(EventNames.ShowFingerGuide, false);
        UIManager.getInstance.Close<MainUI>();
        UIManager.getInstance.Open<BattleUI>();
        PlayerControl.Instance.StartGame();
        //只有在开始游戏的时候才会播放
        SingleBase<SoundManager>.getInstance.PlaySound(SoundName.StartGame);
    }

    private void OnGameEnd()
    {
        SingleBase<PlayerInfo>.getInstance.SendReward(ItemType.GameTotal, 1);
        // Counts games ended since the last interstitial; ShowInsertVideo resets it.
        insertVideoGameNum++;
    }

    private int gameTotal;

    /// <summary>
    /// 插屏广告
    /// </summary>
    private int insertVideoGameNum = 0;

    public void ShowInsertVideo()
    {
        if (GameConfig.IsInsertVideoOpen)
        {
            double gameTotal = SingleBase<PlayerInfo>.getInstance.GetItemType(ItemType.GameTotal);
            if (gameTotal >= GameConfig.InsertOpenNum)
            {
                int showNum = 0;
                foreach (var temp in GameConfig.DicInsertVideoConfig)
                {
                    // Ranges are open below and closed above, and a later match overrides an
                    // earlier one; with no match, showNum stays 0 and any count passes. For
                    // example, a range of 5 to 10 mapped to 2 shows the video at 7 total games
                    // once two games have ended since the last one.
                    if (gameTotal > temp.Key[0] && gameTotal <= temp.Key[1])
                    {
                        showNum = temp.Value;
                    }
                }

                if (insertVideoGameNum >= showNum)
                {
                    insertVideoGameNum = 0;
                    SDKManager.ShowInsertVideo();
                }
            }
        }
    }

    /// <summary>
    /// 手指引导动画
    /// </summary>
    public static bool IsCheckFingerGuide;

    private TaskManager.TaskState CheckFingerGuideTask;

    /// <summary>
    /// 检查手指引导动画
    /// </summary>
    private void CheckFingerGuide()
    {
        // The guide starts only when the saved flag is set, and the flag defaults to false.
        if (PlayerPrefsTools.GetData(PlayerPrefsKey.IsShowGuideAnimation, false))
        {
            CheckFingerGuideTask = TaskManager.CreateTask(YieldCheckFingerGuide());
            CheckFingerGuideTask.Start();
        }
    }

    private IEnumerator YieldCheckFingerGuide()
    {
        yield return new WaitForSeconds(GameConfig.CheckFingerGuideTime);
        StartCheckFingerGuide();
    }

    private void StartCheckFingerGuide()
    {
        IsCheckFingerGuide = true;
        EventManager.Call(EventNames.ShowFingerGuide, true);
    }
}
