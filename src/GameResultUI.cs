/*
 * Shows the end-of-run payout. Refresh totals gold and experience from PlayerControl's
 * listTriggerObs. The player can then collect once or, when the GameResult ad is enabled, watch a
 * video for a random multiple. YieldOpen reveals the title and collect button in stages. Every
 * collect path ends in DoReward, which credits the gold, closes the view and returns GameManager
 * to Ready. It then hands the amounts to MainUI for its coin and experience animations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameResultUI : UIBase
{
    private Text lblGold;

    private Button btnCollect;
    private Button btnVideoCollect;
    private Text lblMultiple;

    private GameObject objTitle;

    private Button btnOK;

    protected override void InitView()
    {
        base.InitView();
        lblGold = this.GetChildElement<Text>("lblGold");
        btnCollect = this.GetChildElement<Button>("btnCollect").SetBtnFunc(OnBtnCollectClick);
        btnVideoCollect = this.GetChildElement<Button>("btnVideoCollect").SetBtnFunc(OnBtnVideoCollectClick);
        lblMultiple = this.GetChildElement<Text>("lblMultiple");
        objTitle = this.GetChildElement<Transform>("TitleBg").gameObject;
        btnOK = this.GetChildElement<Button>("btnOK").SetBtnFunc(OnBtnCollectClick);
    }

    protected override void Open()
    {
        base.Open();
        // btnOK is the fallback when ads are off. btnCollect stays hidden until YieldOpen
        // re-checks the ad 1.5 seconds later.
        btnOK.gameObject.SetActive(!SDKManager.IsEnabledAd(ADTrigger.GameResult));
        btnCollect.gameObject.SetActive(false);
        btnVideoCollect.gameObject.SetActive(SDKManager.IsEnabledAd(ADTrigger.GameResult));
        objTitle.SetActive(false);
        Refresh();
        TaskManager.CreateTask(YieldOpen()).Start();
    }
    IEnumerator YieldOpen()
    {
        yield return new WaitForSeconds(.5f);
        objTitle.SetActive(true);
        yield return new WaitForSeconds(1);
        btnCollect.gameObject.SetActive(SDKManager.IsEnabledAd(ADTrigger.GameResult));
    }

    void Refresh()
    {
        // Totals are rebuilt from zero on every open, and golden objects scale their price by
        // GoldenValue. For example, prices 100 and 50 with the second golden at 3 give 100 + 150 =
        // 250.
        gold = 0;
        totalExp = 0;
        double price = 0;
        int addExp;
        for (int i = 0; i < SingletonMono<PlayerControl>.Instance.listTriggerObs.Count; i++)
        {
            price = SingletonMono<PlayerControl>.Instance.listTriggerObs[i].DataTemp.Price;
            addExp = SingletonMono<PlayerControl>.Instance.listTriggerObs[i].DataTemp.DataTemp.AddExp;
            if (SingletonMono<PlayerControl>.Instance.listTriggerObs[i].IsGolden)
            {
                price *= SingletonMono<PlayerControl>.Instance.listTriggerObs[i].DataTemp.DataTemp.GoldenValue;
            }
            gold += price;
            totalExp += addExp;
        }
        lblGold.text = "$" + GameTool.GoldToString(gold);
        // Integer Random.Range excludes the maximum, so the multiple is 2 to 7.
        multiple = Random.Range(2, 8);
        lblMultiple.text = GameTool.ToLanguage(1008).Replace("#", multiple.ToString());
    }

    double gold = 0;
    int totalExp = 0;
    int multiple = 0;
    void OnBtnCollectClick()
    {
        SDKManager.LogEvent(PointName.resultNO, "");
        DoReward(1);
        // Runs after DoReward, so the view is already closed and the state is Ready when this is
        // called.
        SingletonMono<GameManager>.Instance.ShowInsertVideo();
    }
    void OnBtnVideoCollectClick()
    {
        SDKManager.ShowVideo(ADTrigger.GameResult, () =>
        {
            DoReward(multiple);
        });
    }

    void DoReward(int m)
    {
        // m is 1 for a plain collect or the rolled multiple after a video, for example 250 gold ×
        // 4 = 1000.
        double myGold = m * gold;
        SingleBase<PlayerInfo>.getInstance.Cost(ItemType.Gold, myGold);
        SingleBase<UIManager>.getInstance.Close<GameResultUI>();
        SingletonMono<GameManager>.Instance.ChangeState(GameState.Ready);
        EventManager.Call(EventNames.ShowGoldAnimation, myGold);
        SingleBase<UIManager>.getInstance.GetView<MainUI>().OnShowAddExpAni(totalExp);
    }
}
