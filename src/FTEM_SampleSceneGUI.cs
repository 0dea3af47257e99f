/*
 * Runs a click-to-spawn particle demo: each left click casts a ray from the main camera through
 * the cursor and instantiates the selected prefab where it hits, while the arrow keys cycle the
 * selection and the current prefab's name is written to prefabName every frame. effectPrefab holds
 * only the latest instance, so switching destroys that one and leaves earlier spawns in place.
 */
using UnityEngine;

public class FTEM_SampleSceneGUI : MonoBehaviour
{
    public GUIText prefabName;
    public GameObject[] particlePrefab;
    public int particleNum;
    private GameObject effectPrefab;

    void Start()
    {
    }

    void Update()
    {
        //如果按下鼠标，实例化。
        if (Input.GetMouseButtonDown(0))
        {
            // Indices 0 to 2 spawn 3 units above the hit point and every later index spawns on it;
            // the ray reaches at most 1000 units, and a miss spawns nothing.
            if (particleNum < 3)
            {
                RaycastHit hit;
                if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000))
                {
                    effectPrefab = Instantiate(particlePrefab[particleNum],
                    new Vector3(hit.point.x, hit.point.y + 3, hit.point.z),
        Quaternion.Euler(0, 0, 0));
                }
            }
            else
            {
                RaycastHit hit;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000))
                {
                    effectPrefab = Instantiate(particlePrefab[particleNum],
                    new Vector3(hit.point.x, hit.point.y, hit.point.z),
        Quaternion.Euler(0, 0, 0));
                }
            }

        }
        //左箭头切换向前一个特效
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            Destroy(effectPrefab);
            particleNum--;
            // Wraps around: with 5 prefabs, Left from index 0 goes to 4, and Right from 4 goes
            // back to 0.
            if (particleNum < 0)
            {
                particleNum = particlePrefab.Length - 1;
            }
        }
        //右箭头切换向后一个特效
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            Destroy(effectPrefab);
            particleNum++;
            if (particleNum > particlePrefab.Length - 1)
            {
                particleNum = 0;
            }
        }
        //显示当前预设
        prefabName.text = particlePrefab[particleNum].name;
    }
}
