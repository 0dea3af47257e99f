/*
 * Drives the in-run battle HUD and the end-of-run payout sequence. InitView caches child widgets
 * and their tweens once. OnActive and OnDisActive add and remove five event handlers in matching
 * pairs, and Open calls four of them with null so the labels match the current game and player
 * state before any event arrives. During play, ShowGoldAnimation flies pooled coin images to the
 * gold label and OnGoldMoveComplete counts them in; the two share totalGold, goldCount, goldIndex
 * and GoldPrice. When the game state becomes End, the PlayTween coroutine lists every triggered
 * obstacle with its price, then closes this view and opens GameResultUI.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 对战界面
/// </summary>
public class BattleUI : UIBase
{
    /// <summary>
    /// 引导界面对象
    /// </summary>
    private GameObject objGuide = null;
    /// <summary>
    /// 获得奖励界面
    /// </summary>
    private GameObject groupShowTime = null;
    /// <summary>
    /// 金币飞行动画父节点
    /// </summary>
    private RectTransform goldAnimation = null;
    /// <summary>
    /// 触发钱币增加动画
    /// </summary>
    private Tween.TweenScale goldTweenScale = null;

    /// <summary>
    /// Scale pulse replayed on the payout total each time PlayTween adds an obstacle; the position
    /// tween is reset in Open and played once after the last obstacle to move the total away before
    /// the view closes.
    /// </summary>
    private Tween.TweenScale resultGoldTwnScale = null;
    private Tween.TweenPosition resultGoldTwnPos = null;

    /// <summary>
    /// 距离动画
    /// </summary>
    private Tween.TweenColor twnColDistance = null;
    /// <summary>
    /// 触发障碍物
    /// </summary>
    private Text lblTriggerInfo = null;
    /// <summary>
    /// 总体钱币文本
    /// </summary>
    private Text lblTotalGold = null;
    /// <summary>
    /// 增加钱币结算文本
    /// </summary>
    private Text lblResultGold = null;
    /// <summary>
    /// 距离文本
    /// </summary>
    private Text lblDistance = null;
    /// <summary>
    /// 动画运行版本队列
    /// </summary>
    private TaskManager.TaskState tweenTask = null;
    /// <summary>
    /// 金币增长对战显示
    /// </summary>
    double totalGold = 0;
    /// <summary>
    /// Gold value per flying coin for the latest ShowGoldAnimation call; goldIndex counts coins
    /// arrived since that call and goldCount is how many coins it launched.
    /// </summary>
    double GoldPrice = 0;
    int goldIndex = 0;
    int goldCount = 0;

    /// <summary>
    /// Five indicator images, shown from the first onward by RefreshGoldenValue according to the
    /// player's GoldenCount.
    /// </summary>
    Image[] picGoldenSliderArray = new Image[5];

    /// <summary>
    /// Coin images returned by OnGoldMoveComplete, reused by ShowGoldAnimation before it creates
    /// new ones.
    /// </summary>
    Queue<Image> listGoldAniPool = new Queue<Image>();

    /// <summary>
    /// Pending coroutine that fades and hides the gold label; it is replaced on each coin arrival
    /// so the label hides only after the last one.
    /// </summary>
    TaskManager.TaskState closeGoldTask = null;
    protected override void InitView()
    {
        base.InitView();
        lblTriggerInfo = GetChildElement<Text>("lblTriggerInfo");
        lblTotalGold = GetChildElement<Text>("lblTotalGold");
        lblDistance = GetChildElement<Text>("lblDistance");
        objGuide = GetChildElement<Transform>("picGuide").gameObject;
        groupShowTime = GetChildElement<Transform>("GroupShowTime").gameObject;
        goldAnimation = GetChildElement<RectTransform>("GoldAnimation");
        // The tweens are taken from components on the labels themselves, so these labels must
        // carry TweenScale, TweenPosition and TweenColor components.
        goldTweenScale = lblTotalGold.GetComponent<Tween.TweenScale>();
        lblResultGold = GetChildElement<Text>("lblResultGold");
        resultGoldTwnScale = lblResultGold.GetComponent<Tween.TweenScale>();
        resultGoldTwnPos = lblResultGold.GetComponent<Tween.TweenPosition>();
        twnColDistance = lblDistance.GetComponent<Tween.TweenColor>();
        // Children are looked up as picGoldenSlider1 to picGoldenSlider5 to fill the five slots.
        for (int i = 0; i < picGoldenSliderArray.Length; i++)
        {
            picGoldenSliderArray[i] = GetChildElement<Image>("picGoldenSlider" + (i + 1));
        }
    }

    protected override void OnActive()
    {
        base.OnActive();
        // Every Add here has a matching Remove in OnDisActive, so an inactive view receives none
        // of these events.
        EventManager.Add(EventNames.OnTriggerObs, RefreshTrigger);
        EventManager.Add(EventNames.OnGameStateChange, OnGameStateChange);
        EventManager.Add(EventNames.ActorStateChange, OnActorStateChange);
        EventManager.Add(EventNames.PlayerDistanceChange, RefreshDistance);
        EventManager.Add(EventNames.RefreshGoldenObsValue, RefreshGoldenValue);
    }

    protected override void OnDisActive()
    {
        base.OnDisActive();
        EventManager.Remove(EventNames.OnTriggerObs, RefreshTrigger);
        EventManager.Remove(EventNames.OnGameStateChange, OnGameStateChange);
        EventManager.Remove(EventNames.ActorStateChange, OnActorStateChange);
        EventManager.Remove(EventNames.PlayerDistanceChange, RefreshDistance);
        EventManager.Remove(EventNames.RefreshGoldenObsValue, RefreshGoldenValue);
    }

    protected override void Open()
    {
        base.Open();
        // The handlers ignore their argument and read state from the singletons, so calling them
        // with null syncs the labels; if the game is already in End, this also starts PlayTween.
        OnGameStateChange(null);
        RefreshTrigger(null);
        OnActorStateChange(null);
        RefreshGoldenValue(null);
        // Hides the payout total and returns its position tween to the start, because PlayTween
        // moves the total away at the end of each run.
        lblResultGold.gameObject.SetActive(false);
        resultGoldTwnPos.OnReset();
    }



    /// <summary>
    /// 刷新障碍物触发
    /// </summary>
    /// <param name="value"></param>
    private void RefreshTrigger(object value)
    {
        // Shows the current trigger count in a larger size over the total: 3 of 10 becomes
        // <size=63>3</size>/10 in rich text.
        lblTriggerInfo.text = string.Format("<size=63>{0}</size>/{1}", SingletonMono<PlayerControl>.Instance.TriggerCount,
            PlayerInfo.TriggerTotal);
    }

    /// <summary>
    /// 游戏状态改变回调函数
    /// </summary>
    /// <param name="value"></param>
    private void OnGameStateChange(object value)
    {
        switch (SingletonMono<GameManager>.Instance.GameState)
        {
            case GameState.Ready:
                // Only a task that is running and not paused is stopped and cleared; otherwise
                // tweenTask is left as it is.
                if (tweenTask != null && tweenTask.Running && !tweenTask.Paused)
                {
                    tweenTask.Stop();
                    tweenTask = null;
                }
                break;
            case GameState.Gameing:
                // Returns the distance label's color tween to its start so the fade from the
                // previous return does not carry over.
                twnColDistance.OnReset();
                break;
            case GameState.End:
                // Starts the payout sequence, then clears the in-run total so coins in the next
                // run count from zero.
                tweenTask = TaskManager.CreateTask(PlayTween());
                tweenTask.Start();
                totalGold = 0;
                lblTotalGold.text = "";
                break;
        }
    }

    /// <summary>
    /// 角色状态改变回调函数
    /// </summary>
    /// <param name="v"></param>
    private void OnActorStateChange(object v)
    {
        // On Back, the distance label fades over the color tween's duration and YieldCloseDistance
        // hides it once that time has passed; on Action, the label is cleared and shown again.
        if (SingletonMono<PlayerControl>.Instance.ActorState == ActorState.Back)
        {
            TaskManager.CreateTask(YieldCloseDistance()).Start();
            twnColDistance.OnReset();
            twnColDistance.PlayForward();
        }
        else if (SingletonMono<PlayerControl>.Instance.ActorState == ActorState.Action)
        {
            lblDistance.text = "";
            lblDistance.gameObject.SetActive(true);
        }
        // Runs for every actor state so the label always holds the latest whole-metre distance.
        RefreshDistance(null);
    }

    /// <summary>
    /// 关闭结果延时协程
    /// </summary>
    System.Collections.IEnumerator YieldCloseDistance()
    {
        yield return new WaitForSeconds(twnColDistance.duration);
        lblDistance.gameObject.SetActive(false);
    }

    /// <summary>
    /// 刷新前进距离
    /// </summary>
    /// <param name="v"></param>
    private void RefreshDistance(object v)
    {
        // The cast truncates toward zero: 12.9 reads as 12m.
        lblDistance.text = (int)SingletonMono<PlayerControl>.Instance.MoveDistance + "m";
    }

    /// <summary>
    /// 引导箭头激活开关
    /// </summary>
    /// <param name="active"></param>
    public void OnGuideActive(bool active)
    {
        objGuide.SetActive(active);
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator PlayTween()
    {
        // Local total, separate from the totalGold field that the in-run coin animation uses.
        double totalGold = 0;
        double price = 0;
        lblResultGold.text = "";
        lblResultGold.gameObject.SetActive(true);
        int triggerCount = SingletonMono<PlayerControl>.Instance.listTriggerObs.Count;
        float timeValue = 0;
        float time;
        // Each obstacle's text animates for time seconds and the next one starts after time *
        // timeValue; the full time is waited only after the last. With 10 obstacles, time is 0.6
        // and each gap 0.3, so the list takes 9 × 0.3 + 0.6 = 3.3 seconds; with 20, time is 0.45
        // and each gap 0.18.
        if (triggerCount >= 20)
        {
            time = 9f / triggerCount;
            timeValue = 0.4f;
        }
        else if (triggerCount >= 10)
        {
            time = 6f / triggerCount;
            timeValue = 0.5f;
        }
        else if (triggerCount >= 5)
        {
            time = 3f / triggerCount;
            timeValue = 0.8f;
        }
        else
        {
            time = 2f / triggerCount;
            timeValue = 0.8f;
        }
        // Sorts the player's own list in place, grouping obstacles by type with golden ones after
        // plain ones of the same type.
        SingletonMono<PlayerControl>.Instance.listTriggerObs.Sort(ListTriggerObsSort);
        // Collects every spawned text and obstacle so they can all be despawned together after the
        // last step.
        List<GameObject> listPool = new List<GameObject>();
        for (int i = 0; i < triggerCount; i++)
        {
        
            price = SingletonMono<PlayerControl>.Instance.listTriggerObs[i].DataTemp.Price;
            Text text = PoolManager.Spawn<Text>("TweenText", GameConfig.UIItemPath, Vector3.zero, this.transform);
            text.transform.localPosition = Vector3.zero;
            if(SingletonMono<PlayerControl>.Instance.listTriggerObs[i].IsGolden)
            {
                // Golden obstacles pay their base price times the template's GoldenValue.
                price *= SingletonMono<PlayerControl>.Instance.listTriggerObs[i].DataTemp.DataTemp.GoldenValue;
            }
            text.text = "+$" + GameTool.GoldToString(price);
            Tween.TweenPosition posTween = text.GetComponent<Tween.TweenPosition>();
            posTween.OnReset();
            posTween.duration = time;
            posTween.PlayForward();
            Tween.TweenColor colorTween = text.GetComponent<Tween.TweenColor>();
            colorTween.OnReset();
            colorTween.duration = time;
            colorTween.PlayForward();
            listPool.Add(text.gameObject);
            ObsBase obs = PoolManager.Spawn<ObsBase>(SingletonMono<PlayerControl>.Instance.listTriggerObs[i].DataTemp.DataTemp.PrefabName, GameConfig.ObsPrefabPath, Vector3.zero, SingletonMono<MapControl>.Instance.ResultPoint);
            obs.Effect.SetActive(false);
            // Each obstacle model appears at the same spot under the map's ResultPoint, turned -45
            // degrees, and grows from zero to 0.7 scale using the text's scale tween duration and
            // curve.
            obs.transform.localPosition = new Vector3(0, -0.7f, 0);
            obs.transform.localEulerAngles = new Vector3(0, -45, 0);
            obs.transform.localScale = Vector3.zero;
            Tween.TweenScale scaleTween = text.GetComponent<Tween.TweenScale>();
            obs.transform.DOScale(0.7f, scaleTween.duration).SetEase(scaleTween.AnimationCurve);
            totalGold += price;
            listPool.Add(obs.gameObject);
            lblResultGold.text = "$" + GameTool.GoldToString(totalGold);
            resultGoldTwnScale.OnReset();
            resultGoldTwnScale.PlayForward();
            SingleBase<SoundManager>.getInstance.PlaySound(SoundName.ResultGetGold, false);
            PoolManager.Spawn<Transform>("Spatter", GameConfig.EffectPath, text.transform.position, this.transform);
            if (i + 1 == triggerCount)
            {
                // The last step waits the full time so its text finishes animating before the
                // pooled objects are despawned.
                yield return new WaitForSeconds(time);
            }
            else
            {
                yield return new WaitForSeconds(time * timeValue);
            }
        }
        for (int i = 0; i < listPool.Count; i++)
        {
            PoolManager.Despawn(listPool[i]);
        }
        listPool.Clear();
        // After the list, the total label moves away; the view closes 0.1 seconds after that
        // tween's duration, and then the result view opens.
        resultGoldTwnPos.PlayForward();
        yield return new WaitForSeconds(resultGoldTwnPos.duration + 0.1f);
        SingleBase<UIManager>.getInstance.Close<BattleUI>();
        SingleBase<UIManager>.getInstance.Open<GameResultUI>();
    }

    /// <summary>
    /// The sort key is ObsType * 100 plus 10 for golden, compared ascending: type 2 plain gives
    /// 200, type 2 golden 210, type 3 plain 300. Equal keys return 0, and List.Sort is not stable,
    /// so obstacles with equal keys may change order.
    /// </summary>
    private int ListTriggerObsSort(ObsBase a, ObsBase b)
    {
        int valueA = (int)a.DataTemp.ObsType * 100;
        valueA += a.IsGolden ? 10 : 0;

        int valueB = (int)b.DataTemp.ObsType * 100;
        valueB += b.IsGolden ? 10 : 0;
        if (valueA > valueB)
        {
            return 1;
        }
        else if (valueA == valueB)
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }

    private void RefreshGoldenValue(object v)
    {
        // Image i shows only when i is below GoldenCount: a count of 3 shows the first three, 0 or
        // less hides all, and 5 or more shows all five.
        for (int i = 0; i < picGoldenSliderArray.Length; i++)
        {
            picGoldenSliderArray[i].gameObject.SetActive(i < SingletonMono<PlayerControl>.Instance.GoldenCount);
        }
    }

    /// <summary>
    /// 展示奖励界面
    /// </summary>
    public void ShowGoldenView()
    {
        groupShowTime.SetActive(SingletonMono<PlayerControl>.Instance.IsGoldenReward);
    }
    /// <summary>
    /// Converts the world position to a point inside goldAnimation and launches 1 to 5 coin images
    /// from there toward the total label, each calling OnGoldMoveComplete when it arrives.
    /// </summary>
    public void ShowGoldAnimation(double gold, Vector3 pos)
    {
        // Each call restarts the coin count; arrivals of earlier coins past the new count show the
        // full total.
        goldIndex = 0;
        totalGold += gold;
        // One coin per 500 gold, at least 1 and capped at 5: 1200 gold gives 2 coins worth 600 each.
        goldCount = System.Math.Max(1, (int)(gold / 500));
        if (goldCount > 5)
        {
            goldCount = 5;
        }
        // Splitting the gold evenly lets OnGoldMoveComplete show the total minus the value of the
        // coins still in flight.
        GoldPrice = gold / goldCount;

        Vector2 posGold = GameTool.WorldToUI(pos, goldAnimation);
        for (int i = 0; i < goldCount; i++)
        {
            Image image;
            // Pooled images are reactivated; a new one is built once with the gold sprite at 75x75
            // and a GoldAnimation component, then reused through the pool.
            if (listGoldAniPool.Count > 0)
            {
                image = listGoldAniPool.Dequeue();
                image.gameObject.SetActive(true);
            }
            else
            {
                image = new GameObject("GoldAni").AddComponent<Image>();
                image.transform.SetParent(goldAnimation);
                image.transform.localScale = Vector3.one;
                image.transform.localPosition = Vector3.zero;
                image.sprite = ResourcesManager.GetSprite(GameConfig.GoldImage);
                image.rectTransform.sizeDelta = new Vector2(75, 75);
                image.gameObject.AddComponent<GoldAnimation>();
                // Layer 5 is Unity's built-in UI layer.
                image.gameObject.layer = 5;
            }
            image.rectTransform.anchoredPosition = posGold;
            GoldAnimation goldAni = image.GetComponent<GoldAnimation>();
            // Flight settings are set again on every launch, because pooled images keep the values
            // from earlier use.
            goldAni.MoveXMin = 400;
            goldAni.MoveXMax = 500;
            goldAni.flyDuration = 0.5f;
            goldAni.height = 300;
            goldAni.count = 0;
            goldAni.StartMove(lblTotalGold.transform.position, OnGoldMoveComplete);
        }
    }
    /// <summary>
    /// Counts arrivals against goldCount: with 1200 gold split into 2 coins of 600, the first
    /// arrival shows the total minus 600 and the second shows the full total.
    /// </summary>
    void OnGoldMoveComplete(GameObject gold)
    {

        goldIndex++;

        if (goldIndex >= goldCount)
        {
            lblTotalGold.text = "$" + GameTool.GoldToString(totalGold);
        }
        else
        {
            lblTotalGold.text = "$" + GameTool.GoldToString(totalGold - (goldCount - goldIndex) * GoldPrice);
        }
        if (!lblTotalGold.gameObject.activeSelf)
        {
            lblTotalGold.gameObject.SetActive(true);
        }
        // Each arrival replays the label's scale pulse, then hides the coin image and queues it
        // for reuse.
        goldTweenScale.OnReset();
        goldTweenScale.PlayForward();
        gold.SetActive(false);
        listGoldAniPool.Enqueue(gold.GetComponent<Image>());
        // Stopping the previous close task restarts the hide delay, which keeps the label visible
        // while coins keep arriving.
        if (closeGoldTask != null)
        {
            closeGoldTask.Stop();
        }
        closeGoldTask = TaskManager.CreateTask(YieldGoldTotalCloseTime());
        closeGoldTask.Start();
    }

    System.Collections.IEnumerator YieldGoldTotalCloseTime()
    {
        // Plays the label's TweenColor from group 1 and hides the label once that tween's delay
        // plus duration has passed.
        Tween.TweenColor colorTween = GameTool.GetTweenByGroup<Tween.TweenColor>(lblTotalGold.transform, 1);
        colorTween.OnReset();
        colorTween.PlayForward();
        yield return new WaitForSeconds(colorTween.duration + colorTween.delay);
        lblTotalGold.gameObject.SetActive(false);
    }
}
