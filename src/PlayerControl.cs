/*
 * Runs one round for the player's ball: it idles, dashes forward over a skill-derived distance,
 * then travels back to its start, while a touch drag moves the ball sideways within the map's
 * limits. ChangeActorState sets the state and resets what each phase needs, and each frame Move
 * hands work to ActionMove, BackMove or SuperBackMove by state. Obstacle-hit events count hits and
 * golden hits; enough golden hits start a golden reward, and reaching the hit limit outside a
 * reward switches to SuperBack. Both return legs end in EndGame, which goes back to Run and
 * reports the round as ended.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PlayerControl : SingletonMono<PlayerControl> {
    public Transform Point; // 角色弯曲主要起点
    [Header("模型")]
    public Transform Actor; // 模型变换
    public Transform CameraPoint1; // 摄像机角度1
    public Camera camera; // 摄像机
    public Transform BallPoint; // 球体变换
    public Animator ActorAnimator; // 动画角色动画器
    public Transform ActorBallPoint; // 菜单面板球点
    private GameObject actorObjBall; // 会动的球
    private GameObject objBall; // 球对象
    // 车辆冲击数量
    private float triggerCount;
    /// <summary>
    /// Counts hits made while no golden reward is active; it is reset to 0 when the state changes
    /// to Run.
    /// </summary>
    public float TriggerCount => triggerCount;
    // 达成黄金车数量
    private int goldenCount;
    public int GoldenCount {
        get => goldenCount;
        private set => goldenCount = value;
    }
    // 是否触发黄金车奖励
    private bool isGoldenReward;

    /// <summary>
    /// Setting this to false ends the reward: the golden count restarts and, if the hit limit was
    /// already reached, the SuperBack that OnTriggerObs holds back during a reward starts now.
    /// </summary>
    public bool IsGoldenReward {
        get => isGoldenReward;
        set {
            isGoldenReward = value;
            // 黄金车奖励结束
            if (!isGoldenReward) {
                GoldenCount = 0;
                // 刷新黄金车数量
                EventManager.Call(EventNames.RefreshGoldenObsValue, null);
                // 冲击数量达到上限就执行超级返回
                if (TriggerCount >= PlayerInfo.TriggerTotal) {
                    ChangeActorState(ActorState.SuperBack);
                }
            }
        }
    }

    [Header("角色待机位移速度")]
    public float ActorRunSpeed = 1f; // 角色移动速度
    [Header("破坏时的位移速度")]
    public float BackMoveSpeed = 1f; // 角色返回时移动速度
    [Header("前进时间")]
    public float ActionTime = 2f; // 冲刺时间
    [Header("破坏完成返回起点时间")]
    public float SuperBackTime = 2f; // 超级返回时间
    [Header("回来时延迟时间")]
    public float BackDelay = 0.5f; // 返回时延迟
    [Header("回来时延迟时间（破坏数量达到上限）")]
    public float SuperBackDelay = 0.5f; // 超级返回时延迟

    /// <summary>
    /// Length of the forward leg, read from PlayerInfo.MaxDistance each time Action begins, so a
    /// skill or skin change affects only the next dash.
    /// </summary>
    private float maxDistance; // 最大移动距离
    private bool isMove; // 是否移动
    public bool IsMove {
        get => isMove;
        private set => isMove = value;
    }

    private ActorState actorState;
    /// <summary>
    /// Every assignment raises ActorStateChange, even when the new state equals the old one.
    /// </summary>
    public ActorState ActorState {
        get => actorState;
        private set {
            actorState = value;
            EventManager.Call(EventNames.ActorStateChange);
        }
    }

    /// <summary>
    /// Distance covered in the current leg only; it restarts at 0 when Action or Back begins, and
    /// when SuperBack interrupts Action.
    /// </summary>
    private float moveDistance; // 移动距离
    public float MoveDistance {
        get => moveDistance;
        private set { moveDistance = value; }
    }

    [Header("手指滑动偏移量")]
    public float TouchOffset = 0.1f; // x轴滑动偏移量
    [Header("滑动后球跟随的时间")]
    public float LineFollowDruation = 0.5f; // 滑块滑动后跟随的时间

    private bool isTouching; // 是否点击中
    private Vector3 startTouchPos; // 点击开始位置
    private Vector3 lastTouchPos; // 移动的最后位置

    #region 消障按钮奖励
    [Header("达成黄金车奖励目标")]
    public int GoldenTotal = 5; // 达成黄金车奖励数量
    [Header("黄金车刷新数量")]
    public int GoldenRefreshTotal = 30;
    [Header("黄金车刷新范围")]
    public float GoldenTotalRefreshRange = 150;
    #endregion

    public float CameraFieldOfViewMin = 45;
    public float CameraFieldOfViewMax = 60;

    /// <summary>
    /// Subscribes to the focus, obstacle-hit and skin-change events, then enters Run, sets the
    /// camera to CameraPoint1 at the widest field of view, and spawns the ball models for the
    /// equipped skin.
    /// </summary>
    public void Init() {
        EventManager.Add(EventNames.APPLICATION_FOCUS, APPLICATION_FOCUS);
        EventManager.Add(EventNames.OnTriggerObs, OnTriggerObs);
        EventManager.Add(EventNames.EquipSkinChange, OnEquipSkinChange);
        // 角色状态
        ChangeActorState(ActorState.Run);
        // 球初始位置
        BallPoint.localPosition = new Vector3(0, 10, -55);
        camera.fieldOfView = CameraFieldOfViewMax;
        // 摄像机初始角度
        camera.transform.eulerAngles = CameraPoint1.rotation.eulerAngles;
        camera.transform.position = CameraPoint1.position;
        ActorAnimator.Play("Idle");
        OnEquipSkinChange(null);
    }

    /// <summary>
    /// Move runs before TouchEvent, so a frame's sideways drag is applied after that frame's
    /// forward or backward step.
    /// </summary>
    protected override void Update() {
        // 角色移动
        Move();
        TouchEvent();
    }

    // 角色言行
    public void StartGame() {
        TaskManager.CreateTask(YieldAction()).Start();
    }
    /// <summary>
    /// After StartGame the camera zooms in over 0.5 s, the run animation starts, and 1 s later
    /// Action begins; 0.1 s after that the ball moves to its play spot, the map is built and the
    /// camera zooms back out, about 1.6 s in total.
    /// </summary>
    IEnumerator YieldAction() {
        camera.DOFieldOfView(CameraFieldOfViewMin, 0.5f);
        yield return new WaitForSeconds(0.5f);
        ActorAnimator.Play("Run");
        yield return new WaitForSeconds(1f);
        // 执行冲刺
        ChangeActorState(ActorState.Action);
        yield return new WaitForSeconds(0.1f);
        BallPoint.DOLocalMove(new Vector3(0, 1, -3), 0.5f);
        // 创建地形
        MapControl.Instance.InitGameMap();
        camera.DOFieldOfView(CameraFieldOfViewMax, 0.4f);
    }

    /// <summary>
    /// Ends any drag first so a held finger cannot keep steering, then enters Run, which resets the
    /// ball and the hit count, marks the game as ended and turns the camera back to CameraPoint1
    /// over 1 s.
    /// </summary>
    private void EndGame() {
        OnTouchEnd();
        ChangeActorState(ActorState.Run);
        GameManager.Instance.ChangeState(GameState.End);
        camera.transform.DORotate(CameraPoint1.rotation.eulerAngles, 1);
        camera.transform.DOMove(CameraPoint1.position, 1);
    }

    // 切换角色状态
    public void ChangeActorState(ActorState actorState) {
        // Read before ActorState is overwritten, because SuperBack must know whether it is
        // interrupting the forward leg.
        bool fromAction = ActorState == ActorState.Action;
        ActorState = actorState;
        switch (actorState) {
            // 待机状态
            case ActorState.Run:
                BallPoint.localPosition = new Vector3(0, 10, -55);
                ActorAnimator.Play("Idle");
                IsMove = false;
                triggerCount = 0;
                break;
            // 变形状态
            case ActorState.Action:
                maxDistance = PlayerInfo.MaxDistance;
                // The hit list is emptied at the start of each dash, so it only holds hits from
                // the current run.
                listTriggerObs.Clear();
                // 角色移动状态为真
                IsMove = true;
                MoveDistance = 0;
                break;
            // 返回状态
            case ActorState.Back:
                IsMove = true;
                // Back returns over exactly the distance dashed; e.g. after an 80-unit dash
                // backMaxDistance is 80 and MoveDistance counts up from 0 again.
                backMaxDistance = MoveDistance;
                MoveDistance = 0;
                backDelay = 0;
                break;
            // 超级返回
            case ActorState.SuperBack:
                // From the forward leg it returns over the distance travelled, as Back does; during
                // Back it keeps MoveDistance and backMaxDistance as they are.
                if (fromAction) {
                    backMaxDistance = MoveDistance;
                    MoveDistance = 0;
                }
                IsMove = true;
                superBackDelay = 0;
                break;
        }
    }

    #region 角色移动处理
    public List<ObsBase> listTriggerObs = new List<ObsBase>(); // 存储所有冲击的障碍物


    /// <summary>
    /// Only single-touch begin and end phases are read, while an active drag goes on every frame
    /// through OnTouching, which reads Input.mousePosition rather than the touch itself.
    /// </summary>
    private void TouchEvent() {
        if (Input.touchCount == 1) {
            if (Input.GetTouch(0).phase == TouchPhase.Began) {
                OnTouchStart();
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                OnTouchEnd();
            }
        }
        if (isTouching) {
            OnTouching();
        }
    }

    private void OnTouchStart() {
        // Drags are ignored in Run and SuperBack, so the ball can only be steered during Action
        // and Back.
        if (ActorState == ActorState.Run || ActorState == ActorState.SuperBack) {
            return;
        }
        isTouching = true;
        startTouchPos = Input.mousePosition;
        lastTouchPos = startTouchPos;
    }
    private void OnTouching() {

        if (ActorState == ActorState.Run || ActorState == ActorState.SuperBack) {
            return;
        }
        // The first drag completes the guide: it is stored as done, time resumes after the freeze
        // set in ActionMove, and the guide hint is hidden.
        if (PlayerPrefsTools.GetData(PlayerPrefsKey.IsGuideComplete, false) == false) {
            PlayerPrefsTools.SetData(PlayerPrefsKey.IsGuideComplete, true);
            Time.timeScale = 1;
            SingleBase<UIManager>.getInstance.GetView<BattleUI>().OnGuideActive(false);
        }
        // 设置球体变换移动，将滑动x屏幕乘以滑动偏移量加上原本变换
        float nextPosX = (Input.mousePosition.x - lastTouchPos.x) * TouchOffset + BallPoint.localPosition.x;
        // 最大范围处理
        if (nextPosX > MapControl.Instance.MaxXRange.localPosition.x) {
            nextPosX = MapControl.Instance.MaxXRange.localPosition.x;
        }
        // 最小范围处理
        else if (nextPosX < MapControl.Instance.MinXRange.localPosition.x) {
            nextPosX = MapControl.Instance.MinXRange.localPosition.x;
        }
        BallPoint.localPosition = new Vector3(nextPosX, BallPoint.localPosition.y, BallPoint.localPosition.z);
        // Updating lastTouchPos every frame makes each shift a per-frame change rather than the
        // distance from where the touch began.
        lastTouchPos = Input.mousePosition;
    }
    private void OnTouchEnd() {
        isTouching = false;
    }

    /// <summary>
    /// 角色移动方法 
    /// </summary>
    private void Move() {
        // 开始角色移动
        if (IsMove) {
            // 角色移动状态
            switch (ActorState) {
                // 待机状态
                case ActorState.Run:
                    break;
                // 变形状态
                case ActorState.Action:
                    ActionMove();
                    break;
                // 返回状态
                case ActorState.Back:
                    BackMove();
                    break;
                // 超级返回
                case ActorState.SuperBack:
                    SuperBackMove();
                    break;
            }
        }
    }

    private void ActionMove() {
        // Speed is maxDistance / ActionTime, so a dash lasts about ActionTime seconds whatever its
        // length; e.g. 100 units over 2 s moves 50 per second, and the final step is cut so
        // MoveDistance lands exactly on maxDistance.
        var step = maxDistance / ActionTime * Time.deltaTime;
        if (MoveDistance + step > maxDistance) {
            step = maxDistance - MoveDistance;
        }
        MoveDistance += step;
        // 当前移动距离
        Point.transform.Translate(Vector3.forward * step);
        EventManager.Call(EventNames.PlayerDistanceChange);
        // 当前距离大于最大移动距离则执行移动完成执行返回
        if (MoveDistance >= maxDistance) {
            ChangeActorState(ActorState.Back);
            // On first play the guide opens and time freezes at the turning point, until
            // OnTouching sees the first drag.
            if (PlayerPrefsTools.GetData(PlayerPrefsKey.IsGuideComplete, false) == false) {
                SingleBase<UIManager>.getInstance.GetView<BattleUI>().OnGuideActive(true);
                Time.timeScale = 0;
            }
        }
    }

    private float backDelay; // 时间后摇延迟
    private float superBackDelay; // 超级返回延迟
    private float backMaxDistance; // 返回最大距离

    private void BackMove() {
        // 返回前延迟
        float step = 0;
        // Back first waits BackDelay seconds, then returns at a fixed BackMoveSpeed per second,
        // unlike the forward leg, whose speed depends on its length.
        if (backDelay < BackDelay) {
            backDelay += Time.deltaTime;
        }
        else {
            step = Time.deltaTime * BackMoveSpeed;
            MoveDistance += step;
            Point.transform.Translate(Vector3.forward * step * -1);
            // 剩余返回距离小于等于35时执行球回正
            if (backMaxDistance - MoveDistance <= 35) {
                BallPoint.DOLocalMove(new Vector3(0, 10, -45), 0.5f);
            }
            // 返回距离大于等于最大距离则结束
            if (MoveDistance >= backMaxDistance) {
                EndGame();
            }
        }
    }
    /// <summary>
    /// After SuperBackDelay it returns at maxDistance / SuperBackTime per second, with the final
    /// step cut to land on backMaxDistance; when entered from Back, MoveDistance already holds the
    /// distance returned, so only the rest is travelled.
    /// </summary>
    public void SuperBackMove() {
        if (superBackDelay < SuperBackDelay) {
            superBackDelay += Time.deltaTime;
        }
        else {
            var step = maxDistance / SuperBackTime * Time.deltaTime;
            if (MoveDistance + step > backMaxDistance) {
                step = backMaxDistance - MoveDistance;
            }
            MoveDistance += step;
            Point.transform.Translate(Vector3.forward * step * -1);
            // 剩余返回距离小于等于55时执行球回正
            if (backMaxDistance - MoveDistance <= 55) {
                BallPoint.DOLocalMove(new Vector3(0, 10, -45), 0.5f);
            }
            // 返回距离大于等于最大距离则结束
            if (MoveDistance >= backMaxDistance) {
                EndGame();
            }
        }
    }

    /// <summary>
    /// Outside a golden reward a hit adds to TriggerCount, golden hits also add to GoldenCount, and
    /// the camera shakes more strongly; during a reward hits are not counted and the shake is
    /// weaker.
    /// </summary>
    private void OnTriggerObs(object value) {
        var obs = (ObsBase)value;
        // 触碰障碍物添加
        if (IsGoldenReward == false) {
            triggerCount += 1;
            // 如果是黄金车则执行奖励机制
            if (obs.IsGolden) {
                GoldenCount += 1;
                EventManager.Call(EventNames.RefreshGoldenObsValue);
            }
            // 如果黄金车数量大于设定的数量则执行黄金车奖励
            if (GoldenCount >= GoldenTotal) {
                SDKManager.LogEvent(PointName.goldtime);
                IsGoldenReward = true;
                SingleBase<SoundManager>.getInstance.PlaySound(SoundName.ShowTime);
                SingleBase<UIManager>.getInstance.GetView<BattleUI>().ShowGoldenView();
                // 载入奖励地图
                MapControl.Instance.LoadGoldenReward(obs.DataTemp.DataTemp.ID);
            }
            // 冲击镜头发生震动
            camera.DOShakePosition(0.1f, 0.5f, 10, 90);
            SingleBase<SoundManager>.getInstance.Vibrate();
        }
        else {
            // 冲击镜头发生震动
            camera.DOShakePosition(0.1f, 0.2f, 10, 90);
            SingleBase<SoundManager>.getInstance.Vibrate();
        }
        // 车辆触碰执行障碍物执行冲撞方法
        obs.OnTrigger();
        listTriggerObs.Add(obs);
        // 检查黄金车奖励生成条件
        MapControl.Instance.OnTriggerObs(obs);
        // 触碰障碍物大于设定值
        if (TriggerCount >= PlayerInfo.TriggerTotal) {
            if (IsGoldenReward == false) {
                // 如果非黄金突破状态执行超级返回状态
                ChangeActorState(ActorState.SuperBack);
            }
        }
    }

    private IEnumerator YieldStartMove(float time) {
        yield return new WaitForSeconds(time);
        IsMove = true;
    }
    #endregion

    /// <summary>
    /// Any focus event ends the current drag, so a touch lost while the app is away cannot leave
    /// isTouching set.
    /// </summary>
    private void APPLICATION_FOCUS(object value) {
        OnTouchEnd();
    }

    /// <summary>
    /// Replaces both ball models with the equipped skin's prefab: the one under BallPoint used in
    /// play and the one under ActorBallPoint; old instances go back to the pool first, and each new
    /// one is reset to its parent's origin.
    /// </summary>
    private void OnEquipSkinChange(object value) {
        if (objBall != null) {
            PoolManager.Despawn(objBall);
        }
        objBall = PoolManager.Spawn(DataModuleManger.GetDataModule<SkinDataModule>().EquipSkin.DataTemp.Prefab, GameConfig.BallRenderPath, Vector3.zero, BallPoint).gameObject;
        objBall.transform.localPosition = Vector3.zero;
        objBall.transform.localRotation = Quaternion.identity;
        if (actorObjBall != null) {
            PoolManager.Despawn(actorObjBall);
        }
        actorObjBall = PoolManager.Spawn(DataModuleManger.GetDataModule<SkinDataModule>().EquipSkin.DataTemp.Prefab, GameConfig.BallRenderPath, Vector3.zero, ActorBallPoint).gameObject;
        actorObjBall.transform.localPosition = Vector3.zero;
        actorObjBall.transform.localRotation = Quaternion.identity;
    }
}
