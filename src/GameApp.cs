/*
 * Boots the game and drives the startup loading chain: Start hands the UI root and camera to
 * UIManager, then OnStartUp initializes services, starts a one-second game timer and opens
 * LoadSceneUI. Loading runs in three stages on that one screen: scene prefabs up to 0.4 progress,
 * obstacle prefabs up to 0.9, then the Main scene up to 1. Each later stage is started from the
 * completion callback given to LoadSceneUI.Init. Once Main is loaded it either shows the first-run
 * guide animation or checks the offline reward. Pause, resume and quit record when the player left
 * and feed CheckOffLineReward through values stored with PlayerPrefsTools.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 游戏核心
/// </summary>

public class GameApp : SingletonMono<GameApp>
{
	/// <summary>
	/// Keyed by Application.version, it holds that version's first-launch time in whole seconds,
	/// either loaded from PlayerPrefs in OnStartUp or set once by SetVersionTime.
	/// </summary>
	private static Dictionary<string, double> DicVersionTime = new Dictionary<string, double>();
	public List<GameObject> ListDontDestroyObj = new List<GameObject>();
	public Transform UIRoot;
	public Camera UICamera;
	public Text fontText;

	[HeaderAttribute("动画结束时间")]
	public float GuideAnimationDuration;

	/// <summary>
	/// Sets how many scene prefabs the first loading stage spawns; it sizes the array and the
	/// progress steps in YieldLoadSceneAsset.
	/// </summary>
	int LoadSceneTotal = 20;//预加载场景物体个数
	Dictionary<string, int> dicPreLoadObsTotal = new Dictionary<string, int>(); //预加载障碍物个数
	int PreLoadObsTotal = 0;//预加载障碍物个数总和
	[HideInInspector]
	public Font NormalFont;
	private LoadSceneUI _loadSceneUi;
	private AsyncOperation _asyncOperation;
	private TaskManager.TaskState taskGuideAnimation;

	/// <summary>
	/// Stays true until the first pause, so a resume callback that comes before any pause does not
	/// run the offline check.
	/// </summary>
	bool isStart = true;
	WaitForSeconds _waitForSeconds = new WaitForSeconds(1f);
	public static double GameTime;

	public static double LastLoginTime {
		get {
			return PlayerPrefsTools.GetData(PlayerPrefsKey.LastLoginTimeKey, 0d);
		}
		private set {
			PlayerPrefsTools.SetData(PlayerPrefsKey.LastLoginTimeKey, value);
		}
	}

	public static double OffLineTime {
		get {
			if (PlayerPrefs.HasKey(PlayerPrefsKey.OffLineTimeKey)) {
				return PlayerPrefsTools.GetData(PlayerPrefsKey.OffLineTimeKey, 0d);
			}
			return GameTool.GetTime();
		}
		private set {
			PlayerPrefsTools.SetData(PlayerPrefsKey.OffLineTimeKey, value);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		for (int i = 0; i < ListDontDestroyObj.Count; i++) {
			DontDestroyOnLoad(ListDontDestroyObj[i].gameObject);
		}
		// SingletonMono.Awake already destroys a duplicate's own GameObject; this also destroys
		// the duplicate's listed objects, which the loop above had just marked DontDestroyOnLoad.
		if (this != SingletonMono<GameApp>.Instance) {
			for (int i = 0; i < ListDontDestroyObj.Count; i++) {
				Destroy(ListDontDestroyObj[i].gameObject);
			}
		}
	}

	protected override void Start()
	{
		base.Start();

		SingleBase<UIManager>.getInstance.SetUIRoot(UIRoot);
		SingleBase<UIManager>.getInstance.SetUICamera(UICamera);
		OnStartUp();
	}

	protected override void Update()
	{
		base.Update();
	}

	void OnStartUp()
	{
		SDKManager.LogEvent(PointName.entergametotal, "");
		SingleBase<DownloadGameConfig>.getInstance.DownloadConfig();
		// Restores this version's stored first-launch time, so GetVersionTime keeps the value from
		// earlier runs instead of resetting it to now.
		if (PlayerPrefs.HasKey(Application.version)) {
			DicVersionTime[Application.version] = PlayerPrefsTools.GetData(Application.version, 0d);
		}
		GameTool.GetServerTime();
		NormalFont = fontText.font;
		LanguageManager.SetNormalLanguage();
		SingleBase<DataModuleManger>.getInstance.RegisterDataModule();
		SingleBase<PlayerInfo>.getInstance.Init();
		SingleBase<SoundManager>.getInstance.Init();
		TaskManager.CreateTask(OnGameTimer()).Start();
		LoadSceneAsset();
	}

	//获取版本启动时间
	public static double GetVersionTime()
	{
		// On the first call for a version with nothing stored, the current time becomes the
		// version time.
		if (!DicVersionTime.ContainsKey(Application.version)) {
			SetVersionTime(DateTime.Now);
		}
		return DicVersionTime[Application.version];
	}

	//设置版本启动时间
	public static void SetVersionTime(DateTime time)
	{
		if (!DicVersionTime.ContainsKey(Application.version)) {
			// The constant is the tick count of the Unix epoch and a tick is 100 ns, so this gives
			// whole seconds since the epoch, truncated by long division; it is written only if the
			// version has no entry yet.
			DicVersionTime[Application.version] = (time.Ticks - 621355968000000000L) / 10000000L;
			PlayerPrefsTools.SetData(Application.version, DicVersionTime[Application.version]);
			Debug.Log("设置版本时间:" + Application.version + "     " + DicVersionTime[Application.version]);
		}
	}

	void LoadSceneAsset()
	{
		_loadSceneUi = SingleBase<UIManager>.getInstance.Open<LoadSceneUI>();
		// A target of 0.4 with isReset true starts the shared loading screen for the first stage;
		// the next stage begins in LoadSceneAssetComplete.
		_loadSceneUi.Init(0.4f, LoadSceneAssetComplete, true);

		TaskManager.CreateTask(YieldLoadSceneAsset()).Start();
	}

	IEnumerator YieldLoadSceneAsset()
	{
		// Spawns one prefab per frame, 1000 units above the origin, and keeps each one until all
		// LoadSceneTotal exist; only then does it despawn them together.
		Transform[] tArray = new Transform[LoadSceneTotal];
		for (int i = 0; i < LoadSceneTotal; i++) {
			yield return null;
			Transform tSpawn = PoolManager.Spawn<Transform>("Scene", GameConfig.ScenePath, Vector3.up * 1000);
			// Maps spawn i onto 0 to 0.4: with 20 spawns, i = 9 gives 10/20*0.4 = 0.2 and the last
			// spawn gives 0.4.
			float progress = (i + 1f) / LoadSceneTotal * 0.4f;
			tArray[i] = tSpawn;
			_loadSceneUi.SetProgress(progress);
		}
		for (int i = 0; i < tArray.Length; i++) {
			PoolManager.Despawn(tArray[i].gameObject);
		}
	}

	void LoadSceneAssetComplete()
	{
		// PreLoadObsTotal sums these counts, 50 + 50 = 100, and must be set before LoadObsAsset
		// because it sizes the array in YieldLoadObsAsset.
		dicPreLoadObsTotal["ObsTest1"] = 50;
		dicPreLoadObsTotal["ObsTest2"] = 50;
		foreach (var kvp in dicPreLoadObsTotal) {
			PreLoadObsTotal += kvp.Value;
		}
		LoadObsAsset();
	}

	void LoadObsAsset()
	{
		// With isReset false, the bar stays where the first stage left it while the target moves
		// to 0.9.
		_loadSceneUi.Init(0.9f, LoadSceneObsComplete, false);

		TaskManager.CreateTask(YieldLoadObsAsset()).Start();
	}

	IEnumerator YieldLoadObsAsset()
	{
		ObsBase[] tArray = new ObsBase[PreLoadObsTotal];
		int count = 0;
		foreach (var kvp in dicPreLoadObsTotal) {
			for (int i = 0; i < kvp.Value; i++) {
				yield return null;
				ObsBase oTemp = PoolManager.Spawn<ObsBase>(kvp.Key, GameConfig.ObsPrefabPath, Vector3.up * 1000);
				count++;
				// Maps obstacles onto 0.4 to 0.9: with 100 in total, count 50 gives 0.5*0.5 + 0.4
				// = 0.65 and count 100 gives 0.9.
				float progress = ((float)count / PreLoadObsTotal) * 0.5f + 0.4f;
				_loadSceneUi.SetProgress(progress);
				// count was already incremented, so count - 1 is this spawn's slot across all
				// keys.
				tArray[count - 1] = oTemp;
			}
		}
		for (int i = 0; i < tArray.Length; i++) {
			PoolManager.Despawn(tArray[i].gameObject);
		}
	}

	void LoadSceneObsComplete()
	{
		LoadScene(SceneType.Main, OnLoadSceneComplete, false);
	}

	/// <summary>
	/// 加载场景
	/// </summary>
	public void LoadScene(SceneType sceneType, Action<SceneType> OnLoadComplete = null, bool isReset = true)
	{
		// This is handed to LoadSceneUI.Init as the completion callback; it closes the loading
		// screen, sets up the Main scene, then clears _asyncOperation and calls OnLoadComplete
		// with the scene type.
		Action callback = () => {
			SingleBase<UIManager>.getInstance.Close<LoadSceneUI>();
			switch (sceneType) {
				case SceneType.Main:
					SingletonMono<GameManager>.Instance.ChangeState(GameState.Ready);
					SingletonMono<MapControl>.Instance.Init();
					// The flag is saved before the animation plays, so the guide shows only on the
					// first Main load; otherwise the guide object is destroyed and the offline
					// reward is checked at once.
					if (!PlayerPrefsTools.GetData(PlayerPrefsKey.IsShowGuideAnimation, false)) {
						PlayerPrefsTools.SetData(PlayerPrefsKey.IsShowGuideAnimation, true);
						ShowGuideAnimation();
					} else {
						CheckOffLineReward();
						Destroy(SingletonMono<MapControl>.Instance.GuideAnimationParent);
					}

					break;
			}
			_asyncOperation = null;
			OnLoadComplete?.Invoke(sceneType);
		};
		_loadSceneUi.Init(1f, callback, isReset);
		// The SceneType value is used as the scene's build index.
		_asyncOperation = SceneManager.LoadSceneAsync((int)sceneType);
		TaskManager.CreateTask(YieldLoadScene()).Start();
	}

	IEnumerator YieldLoadScene()
	{
		while (true) {
			// Maps scene load progress onto 0.9 to 1; the loop ends once the operation reports 1.
			_loadSceneUi.SetProgress(0.9f + 0.1f * _asyncOperation.progress);
			if (_asyncOperation.progress >= 1) {
				break;
			}
			yield return null;
		}
	}

	void OnLoadSceneComplete(SceneType sceneType)
	{
	}

	//检查离线收益
	void CheckOffLineReward()
	{
		bool isCheat;
		// A clock earlier than this version's first launch or the last stored login sets isCheat:
		// no reward is given and LastLoginTime is not moved back.
		long nowTime = GameTool.GetTime();
		if (nowTime < GetVersionTime()) {
			isCheat = true;
		} else if (nowTime < LastLoginTime) {
			isCheat = true;
		} else {
			isCheat = false;
			LastLoginTime = nowTime;
		}
		// When nothing is stored, OffLineTime falls back to the current time, so the difference is
		// near 0 and no reward is given.
		if (!isCheat && OffLineTime > 0) {
			double time = nowTime - OffLineTime;
			// Absences of a minute or more go to OffLineUI; shorter ones pay gold pro rata per
			// minute, so 30 s with OffLineReward 10 gives 30*10/60 = 5.
			if (time >= 60) {
				SingleBase<UIManager>.getInstance.Open<OffLineUI>().Refresh(time);
			} else {
				if (time > 0) {
					double gold = (time * PlayerInfo.OffLineReward) / 60d;
					SingleBase<PlayerInfo>.getInstance.SendReward(ItemType.Gold, gold, false);
				}
			}
		}
	}

	void ShowGuideAnimation()
	{
		SingletonMono<MapControl>.Instance.GuideAnimationParent.SetActive(true);
		taskGuideAnimation = TaskManager.CreateTask(OnGuideAnimationEnd());
		taskGuideAnimation.Start();
	}

	IEnumerator OnGuideAnimationEnd()
	{
		yield return new WaitForSeconds(GuideAnimationDuration);
		// The task is cleared before SkipGuideAnimation, so that method's stop check finds no task
		// and leaves alone the coroutine that is calling it.
		taskGuideAnimation = null;
		SDKManager.LogEvent(PointName.completeguide, "");
		SkipGuideAnimation();
	}

	/// <summary>
	/// Ends the guide either when the timer finishes or when called directly; a running timer is
	/// stopped first so it cannot call this a second time.
	/// </summary>
	public void SkipGuideAnimation()
	{
		if (taskGuideAnimation != null && taskGuideAnimation.Running && !taskGuideAnimation.Paused) {
			taskGuideAnimation.Stop();
		}
		Destroy(SingletonMono<MapControl>.Instance.GuideAnimationParent);
		CheckOffLineReward();
		SingletonMono<GameManager>.Instance.ChangeState(GameState.Gameing);
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus) {
			// Pausing and quitting store the moment the player left, for the offline reward; only a
			// resume after a pause checks it.
			OffLineTime = GameTool.GetTime();
			isStart = false;
		} else if (!isStart) {
			CheckOffLineReward();
		}
		EventManager.Call(EventNames.APPLICATION_PAUSE, pauseStatus);
	}

	void OnApplicationFocus(bool hasFocus)
	{
		EventManager.Call(EventNames.APPLICATION_FOCUS);
	}

	void OnApplicationQuit()
	{
		OffLineTime = GameTool.GetTime();
		EventManager.Call(EventNames.APPLICATION_Quit);
	}

	int bannerLoadCd = 0;
	/// <summary>
	/// Each second adds 1 to GameTime and raises ON_GAME_TIMER.
	/// </summary>
	IEnumerator OnGameTimer()
	{
		while (true) {
			yield return _waitForSeconds;
			GameTime += 1;
			EventManager.Call(EventNames.ON_GAME_TIMER);
			// The counter climbs from 0 to 15 and fires on the following tick, so the banner and
			// the insert video load run every 16 seconds.
			if (bannerLoadCd == 15) {
				bannerLoadCd = 0;
				SDKManager.ShowBanner(true);
				SDKManager.LoadInsertVideo();
			} else {
				bannerLoadCd++;
			}
		}
	}
}
