/*
 * Runs game components under the test host the way a scene builds them: fields are set while the
 * object is inactive, then frames of 1/60 s and mouse or key input are fed in. Place handles that
 * build order, Wait turns seconds into frame counts, and Press puts a camera at the origin and the
 * pointer at the screen's middle so a click hits colliders on the +z axis. The tests cover buff
 * movement and cancelling, buff data lines, timed despawn and destroy, rotation, UV scrolling,
 * button press states, and the effect sample scene's mouse and arrow-key handling.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Buffs on an actor, and the components a scene holds, built as the scene would: fields set on an
/// inactive object before it wakes, then frames and input from the host.
/// </summary>
public class ComponentTests
{
    private const float Step = 1f / 60f;
    private static readonly Color Red = new Color(1, 0, 0, 1);

    private static void Wait(float seconds)
    {
        // The frame count is rounded: 0.25 s gives 15 frames, 0.1 s gives 6.
        for (int i = 0; i < System.Math.Round(seconds * 60); i++)
        {
            Host.Frame(Step);
        }
    }

    /// <summary>An inactive object with a component whose fields are set before it wakes.</summary>
    private static T Place<T>(string name, System.Action<T> inspector, Vector3 position = default(Vector3)) where T : Component
    {
        GameObject go = new GameObject(name);
        // Deactivating first lets the inspector action set fields before the component's wake code
        // runs. Adding it to an active object would run that code with defaults.
        go.SetActive(false);
        go.transform.position = position;
        T component = go.AddComponent<T>();
        inspector?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    /// <summary>A camera at the origin looking along +z, and a mouse press at the screen's middle.</summary>
    private static void Press(KeyCode key = KeyCode.None)
    {
        // A tagged MainCamera is created only once, so repeated presses reuse it.
        if (Camera.main == null)
        {
            new GameObject("Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
        }
        // The middle of the screen through a camera at the origin gives a ray along +z, which hits
        // colliders placed at (0, 0, z).
        Host.MousePosition = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0);
        if (key == KeyCode.None)
        {
            Host.MouseButtonDown();
        }
        else
        {
            Host.KeyDown(key);
        }
        Host.Frame(Step);
    }

    [Fact]
    public void RepelBuff()
    {
        GameBoot.Fresh();
        BuffManager buffs = SingleBase<BuffManager>.getInstance;
        List<float> progress = new List<float>();
        // The buff table loads over frames and reports progress. Reaching 1 means GetBuffTemp can
        // be read.
        buffs.ReadBuffTemp(progress.Add);
        Wait(0.2f);
        Assert.Equal(1f, progress[progress.Count - 1]);
        Assert.Equal(BuffType.Repel, buffs.GetBuffTemp(1).buffType);

        ActorBuff actor = Place<ActorBuff>("Actor", null, new Vector3(5, 1, 0));
        buffs.AddBuff(actor, BuffType.Repel);
        Wait(0.25f);
        // Partway through one Repel, the actor has moved some of the way from x = 5.
        Assert.InRange(actor.transform.position.x, 3.5f, 4.5f);
        buffs.AddBuff(actor, BuffType.Repel);
        Wait(0.5f);
        // Two stacked Repels moved the actor from x = 5 to 3, one unit each, and the second wait
        // shows it stays put once they end.
        Assert.Equal(new Vector3(3, 1, 0), actor.transform.position);
        Wait(0.5f);
        Assert.Equal(new Vector3(3, 1, 0), actor.transform.position);

        buffs.AddBuff(actor, BuffType.Repel);
        Wait(0.75f);
        Assert.Equal(new Vector3(1, 1, 0), actor.transform.position);

        buffs.AddBuff(actor, BuffType.Repel);
        Wait(0.1f);
        float x = actor.transform.position.x;
        Assert.True(x < 1f);
        // SlowDown (template 2) lists Repel (1) among the buffs it covers. Adding it mid-push
        // halts the actor where it stood.
        Assert.Contains(1, buffs.GetBuffTemp(2).listCoverBuff);
        buffs.AddBuff(actor, BuffType.SlowDown);
        Wait(0.75f);
        Assert.Equal(x, actor.transform.position.x);
    }

    [Fact]
    public void BuffTempData()
    {
        GameBoot.Fresh();
        // A data line is comma-separated, with "4-5" giving the cover list [4, 5]. GetData writes
        // back the exact same text.
        BuffTemp temp = new BuffTemp("3,Repel,1,2,4-5,0.25,0.5,0.1,2");
        Assert.Equal(BuffType.Repel, temp.buffType);
        Assert.Equal(BuffExecuteType.Duration, temp.buffExecuteType);
        Assert.Equal(new List<int> { 4, 5 }, temp.listCoverBuff);
        Assert.Equal("3,Repel,1,2,4-5,0.25,0.5,0.1,2", temp.GetData());
        temp.SetData("7,Slow,6,0,,1,2,3,0.5");
        // An empty cover field gives an empty list.
        Assert.Empty(temp.listCoverBuff);
        Assert.Equal("7,Slow,6,0,,1,2,3,0.5", temp.GetData());
        // A line with too few fields throws.
        Assert.ThrowsAny<System.Exception>(() => temp.SetData("8,Short,1,2"));
        // The file's '.' decimals read and write the same on a system that uses a decimal comma.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            temp.SetData("3,Repel,1,2,4-5,0.25,0.5,0.1,2");
            Assert.Equal(0.25f, temp.delay);
            Assert.Equal("3,Repel,1,2,4-5,0.25,0.5,0.1,2", temp.GetData());
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void TimedAndMovingComponents()
    {
        GameBoot.Fresh();
        // The spark (time 1 s) is switched off at about 1 s rather than destroyed. The smoke
        // (deadTime 1 s) is destroyed, which Unity's == null then reports.
        AutoDeSpawn spark = Place<AutoDeSpawn>("Spark", c => c.time = 1);
        FTEM_DeadTime smoke = Place<FTEM_DeadTime>("Smoke", c => c.deadTime = 1);
        Transform pivot = new GameObject("Pivot").transform;
        // 90°/s about a pivot at the origin, starting at (1, 0, 0). After 0.9 + 0.2 + 0.9 = 2 s it
        // has turned 180° to (−1, 0, 0).
        ActorBallRotate ball = Place<ActorBallRotate>("Ball", c => { c.speed = 90; c.rotatePoint = pivot; }, new Vector3(1, 0, 0));
        Material water = new Material();
        WaterUVAnimation waves = Place<WaterUVAnimation>("Water", c => { c.gameObject.AddComponent<MeshRenderer>().sharedMaterial = water; c.speed = 0.2f; c.isMove = true; });
        WaterUVAnimation still = Place<WaterUVAnimation>("Pond", c => { c.gameObject.AddComponent<MeshRenderer>().sharedMaterial = water; });
        Rigidbody anchor = new GameObject("Anchor").AddComponent<Rigidbody>();
        GameObject link = new GameObject("Link");
        link.transform.SetParent(anchor.transform);
        link.AddComponent<HingeJoint>();
        // ChainLinkJoint connects its HingeJoint to the Rigidbody on the parent, as the later
        // assertion shows.
        link.AddComponent<ChainLinkJoint>();

        Wait(0.9f);
        Assert.True(spark.gameObject.activeSelf);
        Assert.True(smoke != null);
        Assert.Same(anchor, link.GetComponent<HingeJoint>().connectedBody);
        Wait(0.2f);
        Assert.False(spark.gameObject.activeSelf);
        Assert.True(smoke == null);
        // Re-enabling restarts the spark's timer: still active after 0.9 s and off after another
        // 0.2 s.
        spark.gameObject.SetActive(true);
        Wait(0.9f);
        Assert.True(spark.gameObject.activeSelf);
        Vector3 p = ball.transform.position;
        Assert.True((new Vector3(-1, 0, 0) - p).magnitude < 0.01f, p.ToString());
        Vector2 offset = waves.GetComponent<MeshRenderer>().sharedMaterial.GetTextureOffset("_MainTex");
        Assert.Equal(0f, offset.x);
        // Offset y = 0.2 × 2 s = 0.4, with x untouched.
        Assert.Equal(0.4f, offset.y, 3);
        Wait(0.2f);
        Assert.False(spark.gameObject.activeSelf);
        Assert.Equal(Vector2.zero, still.GetComponent<MeshRenderer>().sharedMaterial.GetTextureOffset("_MainTex"));
        // The shared `water` material stays at zero while the moving renderer's material reached
        // 0.4, so the component scrolls a material of its own rather than the one it was given.
        // Without isMove, the pond does not scroll.
        Assert.Equal(Vector2.zero, water.GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void ButtonPressFollowsPointer()
    {
        GameBoot.Fresh();
        Sprite normal = new Sprite { name = "normal" }, pressed = new Sprite { name = "pressed" };
        Image image = null;
        Text label = null;
        ButtonPress press = Place<ButtonPress>("btnPlay", c =>
        {
            image = c.gameObject.AddComponent<Image>();
            image.sprite = normal;
            c.gameObject.AddComponent<Button>();
            label = new GameObject("lblPlay").AddComponent<Text>();
            label.transform.SetParent(c.transform);
            c.ListImgState = new List<ButtonPress.ImageStateBase> { new ButtonPress.ImageStateBase { Image = image, normalSprite = normal, pressSprite = pressed } };
            c.ListTxtState = new List<ButtonPress.TextStateBase> { new ButtonPress.TextStateBase { text = label, normalColor = Color.white, pressColor = Red } };
        });
        // The test never adds an EventTrigger, so ButtonPress must create one when it wakes. The
        // down and up entries are wired to it as a scene would.
        EventTrigger trigger = press.GetComponent<EventTrigger>();
        EventTrigger.Entry down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
        down.callback.AddListener(e => press.OnPointerDown());
        EventTrigger.Entry up = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
        up.callback.AddListener(e => press.OnPointerUp());
        trigger.triggers.Add(down);
        trigger.triggers.Add(up);

        trigger.OnPointerDown(new PointerEventData());
        Assert.Same(pressed, image.sprite);
        Assert.Equal(Red, label.color);
        trigger.OnPointerUp(new PointerEventData());
        Assert.Same(normal, image.sprite);
        Assert.Equal(Color.white, label.color);
        press.Btn.interactable = false;
        // Once Btn is not interactable, a press changes neither the sprite nor the colour.
        trigger.OnPointerDown(new PointerEventData());
        Assert.Same(normal, image.sprite);
        Assert.Equal(Color.white, label.color);
    }

    [Fact]
    public void EffectSampleScene()
    {
        GameBoot.Fresh();
        Animator camAnim = new GameObject("Camera").AddComponent<Animator>();
        GameObject bg = new GameObject("BG");
        FTEM_StopCam stop = Place<FTEM_StopCam>("StopCam", c => { c.gameObject.AddComponent<BoxCollider>(); c.camObject = camAnim.gameObject; }, new Vector3(0, 0, 5));
        // Each press on the StopCam collider toggles the camera animator between stopped (speed 0)
        // and running (1).
        Press();
        Assert.Equal(0f, camAnim.speed);
        Press();
        Assert.Equal(1f, camAnim.speed);
        // Each toggler is switched off before the next one is placed, so the next ray hits only
        // the new collider.
        stop.gameObject.SetActive(false);
        Place<FTEM_VisibleBG>("VisibleBG", c => { c.gameObject.AddComponent<BoxCollider>(); c.BG = bg; }, new Vector3(0, 0, 5));
        Press();
        Assert.False(bg.activeSelf);
        Press();
        Assert.True(bg.activeSelf);
        GameObject.Find("VisibleBG").SetActive(false);

        BoxCollider ground = new GameObject("Ground").AddComponent<BoxCollider>();
        ground.transform.position = new Vector3(0, 0, 20);
        // The ground's near face is at z = 20 − 2/2 = 19, where the ray from the screen middle
        // hits and effects are spawned.
        ground.size = new Vector3(40, 40, 2);
        GameObject blast = Resources.Load<GameObject>("Prefab/Effect/FTEM_Explosion_Side01");
        GameObject spatter = Resources.Load<GameObject>("Prefab/Effect/Spatter");
        GUIText name = new GameObject("Name").AddComponent<GUIText>();
        FTEM_SampleSceneGUI sample = Place<FTEM_SampleSceneGUI>("GUI", c =>
        {
            c.prefabName = name;
            c.particlePrefab = new[] { blast, spatter, blast, spatter };
        });
        // One frame lets the GUI show the name of the current prefab, index 0.
        Host.Frame(Step);
        Assert.Equal("FTEM_Explosion_Side01", name.text);
        Press();
        GameObject first = GameObject.Find("FTEM_Explosion_Side01(Clone)");
        // The explosion is raised 3 above the hit point, while Spatter later appears on it at y =
        // 0.
        Assert.Equal(new Vector3(0, 3, 19), first.transform.position);
        Press(KeyCode.LeftArrow);
        // Changing the effect destroys the previous instance. Left from index 0 wraps to the last
        // index, 3.
        Assert.True(first == null);
        Assert.Equal(3, sample.particleNum);
        Assert.Equal("Spatter", name.text);
        Press();
        Assert.Equal(new Vector3(0, 0, 19), GameObject.Find("Spatter(Clone)").transform.position);
        Press(KeyCode.RightArrow);
        // Right from index 3 wraps to 0. One more Right gives index 1, Spatter again.
        Assert.Equal(0, sample.particleNum);
        Press(KeyCode.RightArrow);
        Assert.Equal("Spatter", name.text);
    }
}
