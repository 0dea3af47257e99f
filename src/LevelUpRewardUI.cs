/*
 * Pays the gold reward defined for the player's current level; MainUI opens it when a level-up is
 * flagged. Collect pays it once. When the PlayerLevelUp ad is enabled, a video pays it times a
 * random multiple. Both paths end in DoReward, which credits the gold, closes the view and fires
 * the coin animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpRewardUI : UIBase
{
    private Text lblReward;
    private Button btnVideo;
    private Button btnCollect;
    private Text lblMultiple;

    private Button btnOK;
    protected override void InitView()
    {
        base.InitView();
        lblReward = this.GetChildElement<Text>("lblReward");
        btnVideo = this.GetChildElement<Button>("btnVideoCollect").SetBtnFunc(OnBtnVideoClick);
        btnCollect = this.GetChildElement<Button>("btnCollect").SetBtnFunc(OnBtnCollectClick);
        lblMultiple = this.GetChildElement<Text>("lblMultiple");
        btnOK = this.GetChildElement<Button>("btnOK").SetBtnFunc(OnBtnCollectClick);
    }

    protected override void Open()
    {
        base.Open();
        // With ads off only btnOK shows, and it collects once. With ads on, btnCollect and the
        // video button show instead.
        btnOK.gameObject.SetActive(!SDKManager.IsEnabledAd(ADTrigger.PlayerLevelUp));
        btnCollect.gameObject.SetActive(SDKManager.IsEnabledAd(ADTrigger.PlayerLevelUp));
        btnVideo.gameObject.SetActive(SDKManager.IsEnabledAd(ADTrigger.PlayerLevelUp));
        // The range is 1 to 7, so a video can pay just the base amount. For example, 200 gold at
        // multiple 1 pays 200.
        multiple = Random.Range(1, 8);
        rewardGold = GameTool.ToDouble(PlayerInfo.PlayerDataModule.GetCurrData.DataTemp.RewardGold);
        lblReward.text = "$" + GameTool.GoldToString(rewardGold);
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
        SDKManager.ShowVideo(ADTrigger.PlayerLevelUp, () =>
        {
            DoReward(multiple);
        });
    }

    void DoReward(int m)
    {
        // For example, a reward of 200 with a video multiple of 5 pays 1000.
        double myGold = rewardGold * m;
        SingleBase<PlayerInfo>.getInstance.SendReward(ItemType.Gold, myGold);
        SingleBase<UIManager>.getInstance.Close<LevelUpRewardUI>();
        EventManager.Call(EventNames.ShowGoldAnimation,myGold);
    }
}
