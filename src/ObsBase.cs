/*
 * Drives one pooled obstacle. Init readies it, and Update moves it forward at a speed drawn
 * between SpeedMin and SpeedMax until it stops. Touching a collider under the player's BallPoint
 * raises an OnTriggerObs event. OnTrigger stops and despawns it, plays a sound, and spawns an
 * explosion and a price label. The IsGolden setter swaps the mesh material between the template's
 * golden and plain materials and copies the flag onto GolderShan.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObsBase : MonoBehaviour {
    [Header("障碍类型")]
    public ObsType ObsType;
    [Header("最小速度")]
    public float SpeedMin =10;
    [Header("最大速度")]
    public float SpeedMax =15;

    public float SpeedRotationMin = 1;
    public float SpeedRotationMax = 5;
    /// <summary>
    /// These lazy lookups cache on first use: the renderer on the first child, GolderShan on that
    /// renderer's object, the collider and rigidbody here, and the child named Weiqi as Effect.
    /// </summary>
    public GolderShan GoldenShan {
        get {
            if (goldenShan == null) {
                goldenShan = MeshRenderer.GetComponent<GolderShan>();
            }
            return goldenShan;
        }
    }
    private GolderShan goldenShan;
    public MeshRenderer MeshRenderer {
        get {
            if (meshRenderer == null) {
                meshRenderer = transform.GetChild(0).GetComponent<MeshRenderer>();
            }
            return meshRenderer;
        }
    }
    public BoxCollider Collider {
        get {
            if (collider == null) {
                collider = transform.GetComponent<BoxCollider>();
            }
            return collider;
        }
    }
    public Rigidbody Rigidbody {
        get {
            if (rigidbody == null) {
                rigidbody = transform.GetComponent<Rigidbody>();
            }
            return rigidbody;
        }
    }
    public GameObject Effect {
        get {
            if (effect == null) {
                effect = transform.Find("Weiqi").gameObject;
            }
            return effect;
        }
    }
    private MeshRenderer meshRenderer;
    private BoxCollider collider;
    private Rigidbody rigidbody;
    private GameObject effect;
    public bool IsDie { get; private set; }
    public ObsDataItem DataTemp { get { return dataTemp; } }
    /// <summary>
    /// 是否为金币
    /// </summary>
    public bool IsGolden {
        get {
            return isGolden;
        }
        set {
            isGolden = value;
            string mat = isGolden ? DataTemp.DataTemp.GoldenMaterial : dataTemp.DataTemp.Material;
            MeshRenderer.material = ResourcesManager.Load<Material>(mat, GameConfig.ObsMaterialPath);
            if (isGolden) {
                GoldenShan.IsGolden = true;
            } else {
                GoldenShan.IsGolden = false;
            }
        }
    }

    /// <summary>
    /// 动态生成的数据暂存
    /// </summary>

    private ObsDataItem dataTemp;
    private bool isGolden = false;
    private bool isMove =false;
    private bool isRotation = false;
    private float speed;
    private float rotateSpeed;
    private bool isLeft;
    /// <summary>
    /// Readies a pooled instance for reuse: it restores movement, the trigger collider, the
    /// kinematic body and the effect, draws a new speed and turns golden off.
    /// </summary>
    public void Init(ObsDataItem dataTemp) {
        isMove = true;
        this.dataTemp = dataTemp;
        IsDie = false;
        Collider.isTrigger = true;
        Collider.enabled = true;
        Rigidbody.isKinematic = true;
        speed = UnityEngine.Random.Range(SpeedMin, SpeedMax);
        Effect.SetActive(true);
        IsGolden = false;
    }

    private void Update() {
        Move();
    }
    private void OnTriggerEnter(Collider other) {
        // IsDie blocks later triggers, and only colliders under BallPoint count.
        if (!IsDie && other.transform.IsChildOf(PlayerControl.Instance.BallPoint)) {
            EventManager.Call(EventNames.OnTriggerObs, this);
        }
    }
    public void OnTrigger() {
        // isLeft records that the ball passed on the obstacle's left side; Move uses it to choose
        // the spin direction.
        if (PlayerControl.Instance.BallPoint.position.x < this.transform.position.x) {
            isLeft = true;
        }
        IsDie = true;
        isMove = false;
        Collider.enabled = false;
        OnDes();
        // A golden obstacle pays Price times GoldenValue, for example 20 × 3 = 60.
        double price = dataTemp.Price;
        if (isGolden) {
            price = price * DataTemp.DataTemp.GoldenValue;
            SoundManager.getInstance.PlaySound(SoundName.GoldenObsBoom, false);
        } else {
            SoundManager.getInstance.PlaySound(SoundName.ObsBoom, false);
        }
        PoolManager.Spawn<Transform>("FTEM_Explosion_Side01", GameConfig.EffectPath, transform.position+Vector3.up*1);
       var p=  PoolManager.Spawn<ObsPriceItem>("ObsPriceItem", GameConfig.UIItemPath, new Vector3(transform.position.x, -70, transform.position.z));
        p.Show("+$" + GameTool.GoldToString(price), isGolden);
    }
    IEnumerator YieldDespawn(float time) {
        yield return new WaitForSeconds(time);
        OnDes();
    }
    /// <summary>
    /// Stops motion and returns the object to the pool, leaving the collider as a trigger for the
    /// next Init.
    /// </summary>
    public void OnDes() {
        isRotation = false;
        isMove = false;
        Collider.isTrigger = true;
        PoolManager.Despawn(this.gameObject);
    }

    /// <summary>
    /// Movement takes precedence; spinning happens only after movement stops and isRotation is set.
    /// </summary>
    private void Move() {
        if (isMove) {
            transform.Translate(Vector3.forward * speed * Time.deltaTime);
            return;
        }
        if (isRotation) {
            transform.Rotate(transform.up, isLeft ? rotateSpeed : rotateSpeed * -1);
        }

    }
}
