using System;
using UnityEngine;

/// <summary>
/// Base of every view and view item: set up once on Awake, shown and hidden through Show.
/// </summary>
public class UIBase : MonoBehaviour
{
    /// <summary>
    /// Keeps the view on top (sorting order 9999) when UIManager opens it.
    /// </summary>
    public bool isMaxLayer;

    /// <summary>
    /// Runs once after the view has been closed through Show(false).
    /// </summary>
    public Action CloseCallBack;

    private Canvas canvas;

    /// <summary>
    /// The view's own Canvas, or null.
    /// </summary>
    public Canvas Canvas
    {
        get
        {
            if (canvas == null)
            {
                canvas = GetComponent<Canvas>();
            }
            return canvas;
        }
    }

    /// <summary>
    /// The view's class name.
    /// </summary>
    public string ViewName
    {
        get { return GetType().ToString(); }
    }

    /// <summary>
    /// True activates the view and opens it; false deactivates it, closes it and runs CloseCallBack.
    /// </summary>
    public void Show(bool isShow)
    {
        if (isShow)
        {
            gameObject.SetActive(true);
            Open();
        }
        else
        {
            gameObject.SetActive(false);
            Close();
            Action callBack = CloseCallBack;
            CloseCallBack = null;
            callBack?.Invoke();
        }
    }

    private void Awake()
    {
        InitView();
    }

    private void OnEnable()
    {
        OnActive();
    }

    private void OnDisable()
    {
        OnDisActive();
    }

    /// <summary>
    /// Looks up the view's elements; runs once, on Awake.
    /// </summary>
    protected virtual void InitView()
    {
    }

    /// <summary>
    /// Runs each time the view becomes active.
    /// </summary>
    protected virtual void OnActive()
    {
    }

    /// <summary>
    /// Runs each time the view becomes inactive.
    /// </summary>
    protected virtual void OnDisActive()
    {
    }

    /// <summary>
    /// Runs each time the view is shown.
    /// </summary>
    protected virtual void Open()
    {
    }

    /// <summary>
    /// Runs each time the view is hidden.
    /// </summary>
    protected virtual void Close()
    {
    }

    /// <summary>
    /// Component T of the descendant called name, or null.
    /// </summary>
    protected T GetChildElement<T>(string name) where T : Component
    {
        return GameTool.FindObj<T>(transform, name);
    }

    /// <summary>
    /// Closes view T (a button handler).
    /// </summary>
    protected void OnBtnCloseClick<T>() where T : UIBase
    {
        SingleBase<UIManager>.getInstance.Close<T>();
    }
}
