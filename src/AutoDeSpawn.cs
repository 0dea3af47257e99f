/*
 * Each time the object is enabled it starts a timer task that returns it to PoolManager after time
 * seconds; disabling stops that task.
 */
using System.Collections;
using UnityEngine;

public class AutoDeSpawn : MonoBehaviour
{
	public float time;
	private TaskManager.TaskState task;

	void OnEnable()
	{
		task = TaskManager.CreateTask(YieldDeSpawn());
		task.Start();
	}

	void OnDisable()
	{
		task.Stop();
		task = null;
	}

	IEnumerator YieldDeSpawn()
	{
		yield return new WaitForSeconds(time);
		PoolManager.Despawn(gameObject);
		task = null;
	}
}
