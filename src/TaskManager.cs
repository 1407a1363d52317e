using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs auto-retry tasks. Execute arms a task's first retry; after each failure the caller arms the
/// next one with SetAutoRetryTask(id, false) and asks IsFinish whether the retries are used up.
/// SetAutoRetryTask(id, true) stops a task.
/// </summary>
public class TaskManager
{
	private static TaskManager _instance;

	private readonly Dictionary<int, AutoRetryTask> _tasks = new Dictionary<int, AutoRetryTask>();
	private int _nextId;

	public static TaskManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new TaskManager();
				Oscillator.Instance.updateEvent += _instance.OnUpdate;
			}
			return _instance;
		}
	}

	public int Execute(AutoRetryTask task)
	{
		int id = _nextId++;
		_tasks[id] = task;
		Arm(task);
		return id;
	}

	public void SetAutoRetryTask(int id, bool stop)
	{
		AutoRetryTask task;
		if (!_tasks.TryGetValue(id, out task))
		{
			return;
		}
		if (stop)
		{
			_tasks.Remove(id);
		}
		else if (!task.armed && task.executedCount < task.RetryMaxTime)
		{
			Arm(task);
		}
	}

	public bool IsFinish(int id)
	{
		AutoRetryTask task;
		if (!_tasks.TryGetValue(id, out task))
		{
			return true;
		}
		if (!task.armed && task.executedCount >= task.RetryMaxTime)
		{
			_tasks.Remove(id);
			return true;
		}
		return false;
	}

	private static void Arm(AutoRetryTask task)
	{
		task.armed = true;
		task.dueTime = Time.realtimeSinceStartup + task.IntervalTime;
	}

	private void OnUpdate(double delta)
	{
		if (_tasks.Count == 0)
		{
			return;
		}
		foreach (AutoRetryTask task in new List<AutoRetryTask>(_tasks.Values))
		{
			if (task.armed && Time.realtimeSinceStartup >= task.dueTime)
			{
				task.armed = false;
				task.executedCount++;
				if (task.ExecuteHandler != null)
				{
					task.ExecuteHandler();
				}
			}
		}
	}
}
