// Stand-in for the coroutine task helper (Task, run by TaskManager): a task runs an enumerator as
// a coroutine on one hidden runner object that survives scene loads, and tells its Finished
// handlers when the enumerator has run out.
using System.Collections;
using UnityEngine;

public class Task
{
	public delegate void FinishedHandler(bool manual);

	// Raised when the enumerator has run out (manual: false, the task ran to its end).
	public event FinishedHandler Finished;

	readonly TaskManager.TaskState task;

	public Task(IEnumerator c, bool autoStart = true)
	{
		task = TaskManager.CreateTask(c);
		task.Finished += TaskFinished;
		if (autoStart) task.Start();
	}

	void TaskFinished(bool manual)
	{
		FinishedHandler handler = Finished;
		if (handler != null) handler(manual);
	}
}

// The hidden runner object on which every task's coroutine runs.
class TaskManager : MonoBehaviour
{
	public class TaskState
	{
		public event Task.FinishedHandler Finished;

		readonly IEnumerator coroutine;
		bool running;

		public TaskState(IEnumerator c) { coroutine = c; }

		public void Start()
		{
			running = true;
			singleton.StartCoroutine(CallWrapper());
		}

		// One frame passes before the enumerator starts, so that the caller can attach its
		// Finished handler first.
		IEnumerator CallWrapper()
		{
			yield return null;
			IEnumerator e = coroutine;
			while (running)
			{
				if (e != null && e.MoveNext()) yield return e.Current;
				else running = false;
			}
			Task.FinishedHandler handler = Finished;
			if (handler != null) handler(false);
		}
	}

	static TaskManager singleton;

	public static TaskState CreateTask(IEnumerator coroutine)
	{
		if (singleton == null)
		{
			GameObject go = new GameObject("TaskManager");
			singleton = go.AddComponent<TaskManager>();
			DontDestroyOnLoad(go);
		}
		return new TaskState(coroutine);
	}
}
