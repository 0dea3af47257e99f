using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Paged view: each active child of Content is a page one view width wide; a drag turns a page.
/// </summary>
public class PageView : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    private Transform content;
    private int page = 1;
    private float beginX;

    private Transform Content
    {
        get
        {
            if (content == null)
            {
                content = GameTool.FindObj<Transform>(transform, "Content");
            }
            return content;
        }
    }

    private int PageCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < Content.childCount; i++)
            {
                if (Content.GetChild(i).gameObject.activeSelf)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Shows page (1-based) and raises OnSkinPageChange with it.
    /// </summary>
    public void ChangePage(int page)
    {
        if (page > PageCount)
        {
            page = PageCount;
        }
        if (page < 1)
        {
            page = 1;
        }
        this.page = page;
        float width = GetComponent<RectTransform>().sizeDelta.x;
        Vector3 pos = Content.localPosition;
        Content.localPosition = new Vector3(-(page - 1) * width, pos.y, pos.z);
        EventManager.Call(EventNames.OnSkinPageChange, page);
    }

    /// <summary>
    /// Remembers where the drag started.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        beginX = eventData.position.x;
    }

    /// <summary>
    /// A drag to the left turns to the next page, to the right to the previous one.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        float dx = eventData.position.x - beginX;
        if (dx < 0 && page < PageCount)
        {
            ChangePage(page + 1);
        }
        else if (dx > 0 && page > 1)
        {
            ChangePage(page - 1);
        }
    }
}
