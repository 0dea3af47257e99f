/// <summary>
/// 角色皮肤界面实例
/// </summary>
public class SkinPageItem : UIBase
{
    /// <summary>
    /// 角色皮肤管理界面实例对象数组，数量默认6
    /// </summary>
    SkinItem[] skinArray = new SkinItem[Count];

    /// <summary>
    /// 表示角色皮肤管理界面数量
    /// </summary>
    public static int Count = 6;

    private int index;
    /// <summary>
    /// 提供外部获得当前界面对象索引
    /// <![CDATA[
    /// 索引为0-5
    /// ]]>
    /// </summary>
    public int Index
    {
        get { return index; }
    }

    protected override void InitView()
    {
        base.InitView();
        // Cells are looked up as children named SkinItem1 up to SkinItem6 when Count is 6.
        for (int i = 0; i < skinArray.Length; i++)
        {
            skinArray[i] = GetChildElement<SkinItem>("SkinItem" + (i + 1).ToString());
        }
    }

    /// <summary>
    /// 刷新皮肤界面
    /// </summary>
    /// <param name="skinDataItems"></param>
    /// <param name="index"></param>
    public void RefreshItem(SkinDataItem[] skinDataItems, int index)
    {
        // Stores the page's position so callers can read it through Index.
        this.index = index;
        // skinDataItems may hold at most Count entries, one per cell; a null entry hides its cell,
        // and cells beyond the array's length are left untouched.
        for (int i = 0; i < skinDataItems.Length; i++)
        {
            skinArray[i].gameObject.SetActive(skinDataItems[i] != null);
            if (skinDataItems[i] != null)
            {
                skinArray[i].OnRefresh(skinDataItems[i]);
            }
        }
    }
}
