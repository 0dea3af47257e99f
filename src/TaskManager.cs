using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for plain classes on one hidden, persistent MonoBehaviour.
/// </summary>
public class TaskManager : MonoBehaviour
{
    private static TaskManager runner;

    /// <summary>
    /// One coroutine, started and stopped by its owner.
    /// </summary>
    public class TaskState
    {
        private IEnumerator coroutine;

        /// <summary>
        /// True from Start until the coroutine ends or Stop is called.
        /// </summary>
        public bool Running { get; private set; }

        /// <summary>
        /// Whether the task is on hold; no caller pauses a task, so always false.
        /// </summary>
        public bool Paused
        {
            get { return false; }
        }

        /// <summary>
        /// A task that will run coroutine.
        /// </summary>
        public TaskState(IEnumerator coroutine)
        {
            this.coroutine = coroutine;
        }

        /// <summary>
        /// Starts the coroutine on the hidden runner.
        /// </summary>
        public void Start()
        {
            Running = true;
            GetRunner().StartCoroutine(CallWrapper());
        }

        /// <summary>
        /// Stops the coroutine before its next step.
        /// </summary>
        public void Stop()
        {
            Running = false;
        }

        private IEnumerator CallWrapper()
        {
            // The first step runs on the next frame.
            yield return null;
            while (Running)
            {
                if (coroutine != null && coroutine.MoveNext())
                {
                    yield return coroutine.Current;
                }
                else
                {
                    Running = false;
                }
            }
        }
    }

    /// <summary>
    /// A new, not yet started task for the coroutine.
    /// </summary>
    public static TaskState CreateTask(IEnumerator coroutine)
    {
        return new TaskState(coroutine);
    }

    private static TaskManager GetRunner()
    {
        if (runner == null)
        {
            GameObject go = new GameObject("TaskManager");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<TaskManager>();
        }
        return runner;
    }
}
