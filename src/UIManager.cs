/*
 * Creates, caches, layers and hides UI views, keeping one cached instance per type under the
 * type's full name. Open reuses a cached view or loads one under the UI root, then places its
 * canvas above the topmost active view. LoadView reads the root and camera set by SetUIRoot and
 * SetUICamera at load time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI管理器
/// 功能描述：负责界面的打开和关闭
/// </summary>
public class UIManager : SingleBase<UIManager>
{
    private Dictionary<string, UIBase> dicView = new Dictionary<string, UIBase>();
    private List<UIBase> listView = new List<UIBase>();

    /// <summary>
    /// UI根节点
    /// </summary>
    private Transform uiRoot;

    public Transform UIRoot
    {
        get { return uiRoot; }
    }

    /// <summary>
    /// UI相机
    /// </summary>
    private Camera uiCamera;

    public Camera UiCamera
    {
        get { return uiCamera; }
    }

    private int baseOrder = 0;

    public void SetUIRoot(Transform root)
    {
        uiRoot = root;
    }

    public void SetUICamera(Camera camera)
    {
        uiCamera = camera;
    }

    public T Open<T>() where T : UIBase
    {
        T view = GetView<T>();
        if (view == null)
        {
            view = LoadView<T>(UIRoot);
        }

        if (view.Canvas != null)
        {
            if (view.isMaxLayer)
            {
                // Max-layer views go to a fixed order of 9999, regardless of other views.
                view.Canvas.sortingOrder = 9999;
            }
            else
            {
                UIBase maxView;
                int order = GetMaxOrder(out maxView);
                // Example: with active views at 50 and 100, another type opens at 150, while
                // reopening the view already at 100 keeps 100. With no active canvas above 0, the
                // view opens at 50.
                if (maxView == null || maxView.GetType() != view.GetType())
                {
                    view.Canvas.sortingOrder = order + 50;
                }
                else
                {
                    view.Canvas.sortingOrder = order;
                }
            }
        }

        view.Show(true);
        return view;
    }

    public void Close<T>(Action CallBack = null) where T : UIBase
    {
        T view = GetView<T>();
        // With no cached view of this type, nothing happens and the callback is never stored.
        if (view == null)
        {
            return;
        }

        view.CloseCallBack = CallBack;
        view.Show(false);
    }

    public T GetView<T>() where T : UIBase
    {
        string key = typeof(T).ToString();
        if (dicView.ContainsKey(key))
        {
            return dicView[key] as T;
        }

        return null;
    }

    public T LoadView<T>(Transform parent = null) where T : UIBase
    {
        string key = typeof(T).ToString();
        T goView = default(T);
        try
        {
            // Any failure loading or instantiating the prefab is rethrown as a plain Exception
            // naming the type.
            goView = UnityEngine.Object.Instantiate(ResourcesManager.GetView<T>(true));
        }
        catch
        {
            throw new Exception("找不到资源文件错误！！！资源名：" + typeof(T).ToString());
        }

        if (goView.Canvas != null)
        {
            goView.Canvas.worldCamera = UiCamera;
        }

        if (parent == null)
        {
            goView.transform.SetParent(UIRoot);
        }
        else
        {
            goView.transform.SetParent(parent);
        }

        // SetParent keeps the world transform by default, so local scale and position are reset
        // afterwards to sit at the parent's origin.
        goView.transform.localScale = Vector3.one;
        goView.transform.localPosition = Vector3.zero;
        // Loading again replaces the dictionary entry, while the list keeps every instance ever
        // loaded.
        dicView[key] = goView;
        listView.Add(goView);

        return goView;
    }

    private int GetMaxOrder(out UIBase view)
    {
        int order = baseOrder;
        view = null;
        for (int i = 0; i < listView.Count; i++)
        {
            // The strict comparison keeps the first view on ties, and skips inactive views and
            // orders at or below baseOrder.
            if (listView[i].Canvas != null && listView[i].gameObject.activeSelf && listView[i].Canvas.sortingOrder > order)
            {
                order = listView[i].Canvas.sortingOrder;
                view = listView[i];
            }
        }

        return order;
    }
    
    /// <summary>
    /// 关闭所有页面，不包括指定界面
    /// </summary>
    public void CloseAll(params string[] views)
    {
        for (int i = 0; i < listView.Count; i++)
        {
            bool result = true;
            for (int j = 0; j < views.Length; j++)
            {
                // Matching is by substring, so an argument of Main spares every view whose
                // ViewName contains it; with no arguments, every view is hidden.
                if (listView[i].ViewName.Contains(views[j]))
                {
                    result = false;
                    break;
                }
            }

            if (result)
            {
                listView[i].Show(false);
            }
        }
    }
}
