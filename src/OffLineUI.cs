/*
 * Shows the gold earned while offline and pays it once or, via the OffLineReward video, times a
 * random multiple. Refresh must be called with the offline time to set the amount and multiple.
 * Until it is called, rewardGold and multiple keep their previous values. DoReward credits the
 * gold, closes the view and triggers the coin animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class OffLineUI : UIBase
{
    private Text lblOffLineValue;
    private Button btnCollect;
    private Button btnVideo;
    private Text lblMultiple;

    protected override void InitView()
    {
        base.InitView();
        lblOffLineValue = this.GetChildElement<Text>("lblOffLineValue");
        btnCollect = this.GetChildElement<Button>("btnCollect").SetBtnFunc(OnBtnCollectClick);
        btnVideo = this.GetChildElement<Button>("btnVideo").SetBtnFunc(OnBtnVideoClick);
        lblMultiple = this.GetChildElement<Text>("lblMultiple");
    }

    protected override void Open()
    {
        base.Open();
        // Only the video button depends on the ad setting, so btnCollect is always available.
        btnVideo.gameObject.SetActive(SDKManager.IsEnabledAd(ADTrigger.OffLineReward));
    }

    public void Refresh(double offlineTime)
    {
        double goldRate = PlayerInfo.OffLineReward;
        // For example, offlineTime 600 at a rate of 30 gives 600 × 30 / 60 = 300 gold.
        rewardGold = offlineTime * goldRate / 60;
        lblOffLineValue.text = "+$" + GameTool.GoldToString(rewardGold);
        // Integer range, so the multiple is 2 to 7.
        multiple = Random.Range(2, 8);
        lblMultiple.text = multiple + "倍";
    }

    int multiple = 0;
    double rewardGold = 0;
    void OnBtnCollectClick()
    {
        DoReward(1);
    }
    void OnBtnVideoClick()
    {
        SDKManager.ShowVideo(ADTrigger.OffLineReward, () => { DoReward(multiple); });
    }

    void DoReward(int m)
    {
        double myGold = rewardGold * m;
        SingleBase<PlayerInfo>.getInstance.SendReward(ItemType.Gold, myGold);
        SingleBase<UIManager>.getInstance.Close<OffLineUI>();
        EventManager.Call(EventNames.ShowGoldAnimation, myGold);
    }
}
