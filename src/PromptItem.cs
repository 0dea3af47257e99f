/*
 * Displays a short pooled text prompt that can be animated. The static Show spawns a PromptItem
 * from the pool under a parent, sets its world rotation and a uniform local scale (0.01 by
 * default), and then applies the PromptData. The instance Show depends on Awake having already
 * cached the Text child and its tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示显示对象
/// </summary>
public class PromptItem : MonoBehaviour
{
    /// <summary>
    /// 文本对象
    /// </summary>
    Text lblText = null;
    /// <summary>
    /// 动画组
    /// </summary>
    Tween.TweenBase[] twnArray = null;
    /// <summary>
    /// 显示提示
    /// </summary>
    /// <param name="pos"></param>
    public static PromptItem Show(Vector3 pos, Transform parent, Quaternion quaternion, PromptData data, float scale = 0.01f)
    {
        // The position comes from the spawn call; rotation and scale are set on every reuse, so
        // values from earlier use do not carry over.
        var promptItem = PoolManager.Spawn<PromptItem>("PromptItem", GameConfig.UIItemPath, pos, parent);
        promptItem.transform.rotation = quaternion;
        promptItem.transform.localScale = Vector3.one * scale;
        promptItem.Show(data);
        return promptItem;
    }

    private void Awake()
    {
        lblText = GameTool.FindObj<Text>(this.transform, "Text");
        // All TweenBase components on the Text are cached once here and restarted together by
        // Show.
        twnArray = lblText.GetComponents<Tween.TweenBase>();
    }

    public void Show(PromptData data)
    {
        // When isTween is false the tweens are left as they are; the text, size and color are set
        // either way.
        if (data.isTween)
        {
            for (int i = 0; i < twnArray.Length; i++)
            {
                twnArray[i].OnReset();
                twnArray[i].PlayForward();
            }
        }
        lblText.text = data.text;
        lblText.fontSize = data.fontSize;
        lblText.color = data.textColor;
    }

    /// <summary>
    /// 提示数据
    /// </summary>
    public struct PromptData
    {
        /// <summary>
        /// 提示文本
        /// </summary>
        public string text;
        /// <summary>
        /// 是否启用动画显示
        /// </summary>
        public bool isTween;
        /// <summary>
        /// 文本字体大小
        /// </summary>
        public int fontSize;
        /// <summary>
        /// 文本颜色
        /// </summary>
        public Color textColor;

        /// <summary>
        /// 构造函数1
        /// </summary>
        /// <param name="text"></param>
        public PromptData(string text = "")
        {
            // The first three overloads all use white text; only the fourth takes a color.
            this.text = text;
            this.isTween = true;
            this.fontSize = 100;
            this.textColor = Color.white;
        }

        /// <summary>
        /// 构造函数2
        /// </summary>
        /// <param name="text"></param>
        /// <param name="isTween"></param>
        public PromptData(string text = "", bool isTween = true)
        {
            this.text = text;
            this.isTween = isTween;
            this.fontSize = 100;
            this.textColor = Color.white;
        }
        /// <summary>
        /// 构造函数3
        /// </summary>
        /// <param name="text"></param>
        /// <param name="isTween"></param>
        /// <param name="fontSize"></param>
        public PromptData(string text = "", bool isTween = true, int fontSize = 100)
        {
            this.text = text;
            this.isTween = isTween;
            this.fontSize = fontSize;
            this.textColor = Color.white;
        }

        /// <summary>
        /// 构造函数4
        /// </summary>
        /// <param name="text"></param>
        /// <param name="isTween"></param>
        /// <param name="fontSize"></param>
        /// <param name="color"></param>
        public PromptData(string text = "", bool isTween = true, int fontSize = 100, Color color = new Color())
        {
            // Unlike the other overloads, this one defaults the color to new Color(), with all
            // channels zero, which is fully transparent.
            this.text = text;
            this.isTween = isTween;
            this.fontSize = fontSize;
            this.textColor = color;
        }
    }
}
