// The host's part that Unity scene files would hold: builds scene 0 (GameApp and the UI root) and
// registers the builder of scene 1 (map, player, camera). Only objects and inspector values, no game logic.
using Android;
using UnityEngine;
using UnityEngine.UI;

public static class SceneSetup
{
    /// <summary>The Canvas root that GameApp hands to UIManager; the host looks up views under it.</summary>
    public static Transform UIRoot;

    public static void Boot()
    {
        Host.RegisterJava("com.unity3d.player.UnityPlayer", new UnityPlayerStandIn());
        Host.RegisterScene(1, BuildMain);
        BuildLoading();
    }

    /// <summary>Scene 0: GameApp with its UI root, UI camera and the text that gives the normal font.</summary>
    private static void BuildLoading()
    {
        GameObject root = Node("UIRoot", null, Vector3.zero);
        root.AddComponent<Canvas>();
        UIRoot = root.transform;
        GameObject uiCamera = Node("UICamera", null, Vector3.zero);
        GameObject app = Node("GameApp", null, Vector3.zero);
        app.SetActive(false);
        GameApp gameApp = app.AddComponent<GameApp>();
        gameApp.UIRoot = root.transform;
        gameApp.UICamera = uiCamera.AddComponent<Camera>();
        gameApp.fontText = Node("FontText", app.transform, Vector3.zero).AddComponent<Text>();
        gameApp.GuideAnimationDuration = 10f;
        gameApp.ListDontDestroyObj.Add(root);
        gameApp.ListDontDestroyObj.Add(uiCamera);
        app.SetActive(true);
    }

    /// <summary>Scene 1: the track (two ground pieces), the player rig and the main camera.</summary>
    private static void BuildMain()
    {
        GameObject map = Node("MapControl", null, Vector3.zero);
        GameObject player = Node("Player", null, Vector3.zero);
        map.SetActive(false);
        player.SetActive(false);

        Transform point = Node("Point", player.transform, Vector3.zero).transform;
        GameObject ball = Node("BallPoint", point, new Vector3(0, 10, -55));
        ball.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        GameObject actor = Node("Actor", point, Vector3.zero);
        GameObject actorBall = Node("ActorBallPoint", actor.transform, new Vector3(0, 1, 1.5f));
        ActorBallRotate rotate = actorBall.AddComponent<ActorBallRotate>();
        rotate.rotatePoint = actor.transform;
        rotate.speed = 90;
        Transform cameraPoint = Node("CameraPoint1", point, new Vector3(0, 8, -14)).transform;
        cameraPoint.eulerAngles = new Vector3(25, 0, 0);
        GameObject cameraObject = Node("Main Camera", point, cameraPoint.localPosition);
        cameraObject.tag = "MainCamera";

        PlayerControl control = player.AddComponent<PlayerControl>();
        control.isDontDestroy = false;
        control.Point = point;
        control.Actor = actor.transform;
        control.ActorAnimator = actor.AddComponent<Animator>();
        control.ActorBallPoint = actorBall.transform;
        control.BallPoint = ball.transform;
        control.CameraPoint1 = cameraPoint;
        control.camera = cameraObject.AddComponent<Camera>();
        control.ActorRunSpeed = 5;
        control.ActionTime = 2;
        control.BackMoveSpeed = 100;
        control.SuperBackTime = 1;
        control.BackDelay = 0.3f;
        control.SuperBackDelay = 0.3f;
        control.GoldenTotalRefreshRange = 50;

        MapControl mapControl = map.AddComponent<MapControl>();
        mapControl.isDontDestroy = false;
        mapControl.PlayerPoint = point;
        mapControl.MapItemLength = GroundLength;
        mapControl.MapArray = new MapItem[] { Ground("Map1", map.transform, -GroundLength / 2), Ground("Map2", map.transform, GroundLength / 2) };
        mapControl.MinXRange = Node("MinXRange", map.transform, new Vector3(-2.25f, 0, 0)).transform;
        mapControl.MaxXRange = Node("MaxXRange", map.transform, new Vector3(2.25f, 0, 0)).transform;
        mapControl.ObsParent = Node("ObsParent", map.transform, Vector3.zero).transform;
        mapControl.SceneParent = Node("SceneParent", map.transform, Vector3.zero).transform;
        mapControl.ResultPoint = Node("ResultPoint", map.transform, new Vector3(0, 0, -100)).transform;
        mapControl.GuideAnimationParent = Node("GuideAnimation", map.transform, Vector3.zero);
        mapControl.GuideAnimationParent.SetActive(false);

        player.SetActive(true);
        map.SetActive(true);
    }

    /// <summary>Long enough that the player always has ground behind it when the other piece leapfrogs ahead.</summary>
    private const float GroundLength = 200;

    /// <summary>A ground piece GroundLength long from z, its collider on a child under the track.</summary>
    private static MapItem Ground(string name, Transform parent, float z)
    {
        GameObject go = Node(name, parent, new Vector3(0, 0, z));
        MapItem item = go.AddComponent<MapItem>();
        item.StartPoint = Node("StartPoint", go.transform, Vector3.zero).transform;
        item.EndPoint = Node("EndPoint", go.transform, new Vector3(0, 0, GroundLength)).transform;
        item.Collider = Node("Ground", go.transform, new Vector3(0, -0.5f, GroundLength / 2)).AddComponent<BoxCollider>();
        item.Collider.size = new Vector3(6, 1, GroundLength);
        return item;
    }

    private static GameObject Node(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = localPosition;
        return go;
    }
}
