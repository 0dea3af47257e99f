/*
 * Loads assets from Resources folders. The static getters pick a GameConfig folder by asset kind
 * and pass it to Load, while LoadAsync runs a Resources.LoadAsync request as a TaskManager
 * coroutine and reports progress and the result through callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ResourcesManager : SingleBase<ResourcesManager>
{
	static Dictionary<string, UnityEngine.Object> dicResources = new Dictionary<string, UnityEngine.Object>();

	public static Sprite GetSprite(string name, bool isUI = true)
	{
		string path = "";
		if (isUI) {
			path = GameConfig.UIImagePath;
		} else {
			path = GameConfig.ImagePath;
		}
		return Load<Sprite>(name, path);
	}

	public static Sprite GetNationalFlag(string name)
	{
		return Load<Sprite>(name, GameConfig.NationalFlagPath);
	}

	public static T GetView<T>(bool isView = true) where T : UIBase
	{
		string path = string.Empty;
		if (isView) {
			path = GameConfig.UIViewPath;
		} else {
			path = GameConfig.UIItemPath;
		}
		// The asset name is the type's full name, so a view prefab must be named after its class.
		return Load<T>("" + typeof(T), path);
	}

	public static AudioClip GetAudioClip(string name)
	{
		return Load<AudioClip>(name, GameConfig.SoundPath);
	}

	public static Font GetFont(string name)
	{
		return Load<Font>(name, GameConfig.FontPath);
	}	

	public void LoadAsync<T>(string name, string path, Action<float> progressCallBack = null, Action<T> completeCallBack = null) where T : UnityEngine.Object
	{
		string assetPath = string.Format("{0}{1}", path, name);
		TaskManager.CreateTask(YieldLoadAsync<T>(assetPath, progressCallBack, completeCallBack)).Start();
	}

	IEnumerator YieldLoadAsync<T>(string path, Action<float> progressCallBack, Action<T> completeCallBack) where T : UnityEngine.Object
	{
		while (true) {
			ResourceRequest request = Resources.LoadAsync<T>(path);
			// Progress is reported each frame while it is at or below 0.9, then twice more a frame
			// apart before the callback gets the asset; as T gives null if the asset is missing or
			// of another type.
			while (request.progress <= 0.9f) {
				yield return null;
				progressCallBack?.Invoke(request.progress);
			}
			yield return null;
			progressCallBack?.Invoke(request.progress);
			yield return null;
			progressCallBack?.Invoke(request.progress);
			completeCallBack?.Invoke(request.asset as T);
			break;
		}
	}
}
