/*
 * Shows a restart prompt whose countdown label starts at 5 each time the panel opens. Restart
 * closes the panel and starts a task that lowers the label once per second. After five ticks it
 * closes the panel again and switches the game to the End state. Quit stops that task and ends the
 * game at once. The task is created once and reused, and the countdown depends on Open resetting
 * closeTime.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using static TaskManager;

public class ReStartUI: UIBase
{
    #region 变量

    /// <summary>
    /// 重新开始按钮
    /// </summary>
    private Button btnReStart;

    /// <summary>
    /// 退出游戏
    /// </summary>
    private Button btnQuit;

    /// <summary>
    /// 时间Text
    /// </summary>
    private Text lblTime;

    /// <summary>
    /// 任务
    /// </summary>
    private TaskState task;

    /// <summary>
    /// 关闭时间
    /// </summary>
    private float closeTime;

    #endregion

    #region 方法
    protected override void InitView()
    {
        base.InitView();
        btnReStart = GetChildElement<Button>("btnReStart").SetBtnFunc(OnBtnReStartClick);
        btnQuit = GetChildElement<Button>("btnQuit").SetBtnFunc(OnBtnQuitClick);
        lblTime = GetChildElement<Text>("lblTime");
    }

    protected override void Open()
    {
        base.Open();
        closeTime = 5;
        lblTime.text = closeTime.ToString();
    }

    private void OnBtnReStartClick()
    {
        // Later presses reuse the stored task instead of creating another one.
        if (task == null)
        {
            task = TaskManager.CreateTask(YieldClose());
        }
        task.Start();
        SingleBase<UIManager>.getInstance.Close<ReStartUI>();
    }

    private void OnBtnQuitClick()
    {
        if (task != null)
        {
            task.Stop();
        }
        SingleBase<UIManager>.getInstance.Close<ReStartUI>();
        SingletonMono<GameManager>.Instance.ChangeState(GameState.End);
    }

    protected override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// One shared wait object serves every one-second tick.
    /// </summary>
    WaitForSeconds _waitForSeconds = new WaitForSeconds(1);


    private System.Collections.IEnumerator YieldClose()
    {
        while (closeTime > 0)
        {
            yield return _waitForSeconds;
            closeTime--;
            lblTime.text = closeTime.ToString();
        }
        SingleBase<UIManager>.getInstance.Close<ReStartUI>();
        SingletonMono<GameManager>.Instance.ChangeState(GameState.End);
    }

    #endregion
}
