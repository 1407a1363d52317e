/*
 * Waits for the chat (RTM) connection during loading. Prepare pauses network monitoring, starts
 * the chat manager if chat is enabled, and checks the connection once per second. A working
 * connection finishes the state, and an authentication failure leads to a restart-or-quit prompt.
 * Any other failure, or no result within twice the connect timeout, goes to NormalFail. NormalFail
 * starts an auto-retry task that calls Connect, and on later failures shows a manual retry once
 * that task is finished. `pasue` stops the per-second checks while a prompt is up or after
 * finishing.
 */
using UnityEngine;
using RTM;

public class ConnectRTMState : LoadBaseState
{
	private float time;
	private bool pasue;
	int maxTime;
	/// <summary>
	/// -1 means no auto-retry task is running.
	/// </summary>
	private int taskId = -1;
    public ConnectRTMState(int step) : base(step)
    {
        // This state only waits on a connection, so it takes no part in loading files.
        NeedLoad = false;
    }

    protected override SplashDataConfig.Phase CurrentPhase
    {
        get
        {
            return SplashDataConfig.Phase.ConnectRTM;
        }
    }

	public override string Key 
	{
		get
		{
			return "ConnectRTMState";
		}
	}

    protected override void Prepare()
    {
		RefreshProgress();
		NetWorkDetector.Instance.StopMonitor();
		InitRTM();
		// For example, a connect timeout of 10 gives a 20-second wait before a timeout counts as a
		// failure.
		maxTime = NetApi.inst.ConnectTimout * 2;
		time = Time.time;
		Oscillator.Instance.secondEvent += OnProcessHandler;
    }

	protected override void OnDispose()
	{
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= OnProcessHandler;
		}
	}

	private void OnProcessHandler(int preTime)
	{
		if (pasue)
		{
			return;
		}
		if (NetWorkDetector.Instance.ConnectionInited)
		{
			if (NetWorkDetector.Instance.IsConnectionAvailable)
			{
				Finish();
			}
			else if (NetApi.inst.RTM_Status == NetApi.RTMSTATE.AuthFail)
			{
				// Checks stop for good here, because the only way forward is the restart-or-quit
				// prompt.
				pasue = true;
				if (Oscillator.IsAvailable)
				{
					Oscillator.Instance.secondEvent -= OnProcessHandler;
				}
				var title = I2.Loc.ScriptLocalization.Get("data_error_title", true);
				var info = I2.Loc.ScriptLocalization.Get("data_error_initialization3_description", true);
				if (!NetWorkDetector.Instance.IsReadyRestart())
				{
					NetWorkDetector.Instance.SendRestartGameError2RUM(NetWorkDetector.RestartErrorType.RTM, "AuthFail", "token=" + (string.IsNullOrEmpty(NetApi.inst.RtmToken) ? "empty" : "present"));
				}
				NetWorkDetector.Instance.RestartOrQuitGame(info, title);
			}
			else
			{
				NormalFail();
			}
		}
		else if (Time.time - time > maxTime)
		{
			time = Time.time;
			NormalFail(); 
		}
	}

	private void NormalFail()
	{
		NetWorkDetector.Instance.ResetConnection();
		if (taskId < 0)
		{
			// Settings for the task are 60 for RetryMaxTime and 3 for IntervalTime. Each run of
			// the task calls Connect.
			AutoRetryTask task = new AutoRetryTask();
			task.RetryMaxTime = 60;
			task.ExecuteHandler = Connect;
			task.IntervalTime = 3;
			taskId = TaskManager.Instance.Execute(task);
		}
		else
		{
			TaskManager.Instance.SetAutoRetryTask(taskId, false);
			var isFinish = TaskManager.Instance.IsFinish(taskId);
			if (isFinish)
			{
				// Clearing the id lets the next failure after a manual Retry start a fresh
				// auto-retry task.
				taskId = -1;
				IsFail = true;
				CanRetry = true;
				pasue = true;
				ShowRetry();
			}
		}
	}

    private void InitRTM()
    {
        if (GameEngine.Instance.ChatEnabled)
        {
			GameEngine.Instance.ChatManager.Init();
			GameEngine.Instance.ChatManager.Connect();
        }
    }



    private void Connect()
    {
		time = Time.time;
        // Without an RTM URL a first connect is made; otherwise the existing connection is
        // reconnected.
        if (string.IsNullOrEmpty(NetApi.inst.RTM_URL))
        {
			GameEngine.Instance.ChatManager.Connect();
        }
        else
        {
			GameEngine.Instance.ChatManager.ReConnect();
        }
    }

	protected override void Retry()
	{
		// Unpausing lets the per-second handler judge the new attempt.
		pasue = false;
		Connect();
	}

    protected override void Finish()
    {
		if (IsDestroy)
		{
			return;
		}
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= OnProcessHandler;
		}
		pasue = true;
		// The retry task, if one was started, is stopped before its id is cleared.
		TaskManager.Instance.SetAutoRetryTask(taskId, true);
		taskId = -1;
        base.Finish();

		// Monitoring, paused in Prepare, resumes only once the connection is established.
		NetWorkDetector.Instance.StartMonitor();
        Preloader.OnConnectRTMFinish();
    }
}
