/*
 * Drives a loading bar that eases toward a reported progress value and fires a callback once a
 * target proportion is reached. Init sets the target and callback, and SetProgress feeds the
 * latest progress. A YieldLoad task started by OnReset moves the displayed value each frame. The
 * task loops until OnReset replaces it or Close stops it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class LoadSceneUI : UIBase
{
    Image picSlider;
    Text lblSlider;

    TaskManager.TaskState loadTask;
    float nowProgress;
    float allProgress;
    float Proportion;
    Action onCompleteEvent;
    protected override void InitView()
    {
        base.InitView();
        picSlider = this.GetChildElement<Image>("picSlider");
        lblSlider = this.GetChildElement<Text>("lblSlider");
    }

    protected override void Open()
    {
        base.Open();
    }

    public void Init(float Proportion,Action onCompleteEvent = null, bool isReset = false)
    {
        // OnReset clears Proportion and the callback, so it must run before they are assigned
        // below.
        if (isReset)
            OnReset();
        this.Proportion = Proportion;
        this.onCompleteEvent = onCompleteEvent;
    }

    /// <summary>
    /// Starts a fresh YieldLoad task each call, stopping the previous one; Close also stops it.
    /// </summary>
    public void OnReset()
    {
        if (loadTask != null)
            loadTask.Stop();
        onCompleteEvent = null;
        nowProgress = 0;
        allProgress = 0;
        Proportion = 0;
        loadTask = TaskManager.CreateTask(YieldLoad());
        loadTask.Start();
    }

    public void SetProgress(float p)
    {
        allProgress = p;
    }

    IEnumerator YieldLoad()
    {
        yield return null;
        while (true)
        {
            // Advances 2 units per second and never passes allProgress. For example, starting from
            // 0 toward 0.6 it catches up in 0.3 seconds.
            nowProgress += Time.deltaTime * 2;
            if (nowProgress > allProgress) nowProgress = allProgress;
            RefreshProgress(nowProgress);
            if (allProgress >= Proportion && nowProgress >= allProgress)
            {
                nowProgress = Proportion;
                if(onCompleteEvent != null)
                    onCompleteEvent.Invoke();
            }
            yield return null;
        }
    }

    void RefreshProgress(float p)
    {
        picSlider.fillAmount = p;
        // The percentage is truncated, so 0.456 shows as (45%).
        lblSlider.text = string.Format("({0}%)", (int)(p * 100));
    }

    protected override void Close()
    {
        base.Close();
        onCompleteEvent = null;
        if (loadTask != null)
            loadTask.Stop();
    }
}
