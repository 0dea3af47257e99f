/*
 * Offers a gold bonus that is granted only through the AddGold video callback, while the No button
 * just closes the view. Open sizes the reward from the player's three skill levels. DoReward
 * credits it, closes the view and fires the coin animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetGoldUI : UIBase
{
    private Text lblGold;
    private Button btnVideo;
    private Button btnNo;
    protected override void InitView()
    {
        base.InitView();
        lblGold = this.GetChildElement<Text>("lblReward");
        btnVideo = this.GetChildElement<Button>(nameof(btnVideo)).SetBtnFunc(OnBtnVideoClick);
        btnNo = this.GetChildElement<Button>(nameof(btnNo)).SetBtnFunc(OnBtnNoClick);
    }

    protected override void Open()
    {
        base.Open();

        int dLevel = SingleBase<PlayerInfo>.getInstance.GetPlayerSkillLevel(PlayerSkillType.Distance);
        int oLevel = SingleBase<PlayerInfo>.getInstance.GetPlayerSkillLevel(PlayerSkillType.OffLine);
        int tLevel = SingleBase<PlayerInfo>.getInstance.GetPlayerSkillLevel(PlayerSkillType.TriggerTotal);
        int rLevel = dLevel + oLevel + tLevel;
        // The reward is 500 per combined skill level, for example levels 3, 2 and 1 give 6 × 500 =
        // 3000.
        gold = rLevel * 500;
        lblGold.text = "$" + GameTool.GoldToString(gold);
    }

    void OnBtnVideoClick()
    {
        // DoReward is handed to ShowVideo as its callback, and no other path grants this reward.
        SDKManager.ShowVideo(ADTrigger.AddGold, DoReward);
    }
    double gold = 0;
    void DoReward()
    {
        SingleBase<PlayerInfo>.getInstance.SendReward(ItemType.Gold, gold);
        SingleBase<UIManager>.getInstance.Close<GetGoldUI>();
        EventManager.Call(EventNames.ShowGoldAnimation,gold);
    }
    void OnBtnNoClick()
    {
        SingleBase<UIManager>.getInstance.Close<GetGoldUI>();
    }
}
