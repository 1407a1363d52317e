/*
 * Places countdown bars over city buildings for running jobs and keeps them updated and layered.
 * Job create and remove events from JobManager add or drop a TimerParameter in a dictionary keyed
 * by job id. While in city mode, each frame update spawns the bars that are still missing, passes
 * the time step to every bar, and re-sorts panel depths when new bars appeared. Startup must run
 * first: it loads the bar prefab, registers the listeners and replays the jobs that already exist.
 * Terminate unregisters the listeners and destroys every bar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DB;

public class TimerBarManager
{
    /// <summary>
    /// Holds one job's timer type and label, plus the bars spawned for it; the bar list stays null
    /// until bars are actually created.
    /// </summary>
    private class TimerParameter
    {
        private long m_JobID;
        private TimerType m_Type;
        private string m_TargetName;

        private List<CityTimerbar> m_TimerList = null;

        public TimerParameter() { }

        public long jobId
        {
            get { return m_JobID; }
        }

        public TimerType type
        {
            get { return m_Type; }
        }

        public string targetName
        {
            get { return m_TargetName; }
        }

        public List<CityTimerbar> timers
        {
            get { return m_TimerList; }
        }

        public void Initialize(long jobId, TimerType type, string targetName)
        {
            m_JobID = jobId;
            m_Type = type;
            m_TargetName = targetName;
        }

        /// <summary>
        /// Returns true only on the call that creates bars. When no building is found to mount on,
        /// the list stays null and the next update tries again, so bars appear once the buildings
        /// exist.
        /// </summary>
        public bool GenerateTimersOnce(GameObject prefab)
        {
            if (m_TimerList != null) return false;

            bool added = false;

            List<Transform> mountPoints = GetMountPointList();
            foreach (Transform mount in mountPoints)
            {
                // One bar is spawned per mount point, parented under the prefab manager, then
                // attached to its building through Open.
                GameObject go = PrefabManagerEx.Instance.Spawn(prefab, PrefabManagerEx.Instance.transform);

                CityTimerbar bar = go.GetComponent<CityTimerbar>();
                bar.SetDetails(m_JobID, m_TargetName, m_Type);
                bar.Open(mount);

                if (m_TimerList == null) m_TimerList = new List<CityTimerbar>();
                m_TimerList.Add(bar);

                added = true;
            }
            return added;
        }
        /// <summary>
        /// Closes and destroys each live bar; null entries in the list are skipped.
        /// </summary>
        public void Terminate()
        {
            if (m_TimerList == null) return;
            foreach (CityTimerbar timerBar in m_TimerList)
            {
                if (null != timerBar)
                {
                    timerBar.Close();
                    PrefabManagerEx.Instance.Destroy(timerBar.gameObject);
                }
            }
        }

        /// <summary>
        /// Chooses mount points by timer type. Healing gets one bar on every hospital. Research,
        /// forge and dragon forge each use one fixed building, and construct, destruct, train and
        /// trap timers use the building named in the job's data. Any other type gets no mount
        /// points and so no bars.
        /// </summary>
        private List<Transform> GetMountPointList()
        {
            List<Transform> mountPoints = new List<Transform>();
            BuildingController controller = null;

            if (m_Type == TimerType.TIMER_RESEARCH)
            {
                controller = CitadelSystem.inst.GetUniversity();
                if (controller != null) mountPoints.Add(controller.transform);
            }
            else if (m_Type == TimerType.TIMER_CONSTRUCT ||
                     m_Type == TimerType.TIMER_DESTRUCT ||
                     m_Type == TimerType.TIMER_TRAIN ||
                     m_Type == TimerType.TIMER_TRAP_BUILD)
            {
                controller = GetBuildingFromJobID();
                if (controller != null) mountPoints.Add(controller.transform);
            }
            else if (m_Type == TimerType.TIMER_HEAL)
            {
                List<BuildingController> list = CitadelSystem.inst.GetHospitals();
                foreach (BuildingController controller1 in list)
                {
                    mountPoints.Add(controller1.transform);
                }
            }
            else if (m_Type == TimerType.TIMER_FORGE)
            {
                controller = CitadelSystem.inst.GetForge();
                if (controller != null) mountPoints.Add(controller.transform);
            }
            else if (m_Type == TimerType.TIMER_DK_FORGE)
            {
                controller = CitadelSystem.inst.GetDKForge();
                if (controller != null) mountPoints.Add(controller.transform);
            }

            return mountPoints;
        }

        /// <summary>
        /// Reads "building_id" from the unfinished job's Hashtable data and resolves it to a
        /// controller; it returns null if the job is no longer unfinished.
        /// </summary>
        private BuildingController GetBuildingFromJobID()
        {
            BuildingController controller = null;
            JobHandle job = JobManager.Instance.GetUnfinishedJob(m_JobID);
            if (job == null) return null;
            Hashtable data = job.Data as Hashtable;
            if (data != null)
            {
                long buildingId = Utils.TryParseLong(data, "building_id");
                CityManager.BuildingItem item = CityManager.inst.GetBuildingFromID(buildingId);
                controller = CitadelSystem.inst.GetBuildControllerFromBuildingItem(item);
            }
            return controller;
        }
    }

    private static TimerBarManager m_Instance = null;

    /// <summary>
    /// Created lazily on first access; the private constructor leaves this property as the only way
    /// to get an instance.
    /// </summary>
    public static TimerBarManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new TimerBarManager();
            }

            return m_Instance;
        }
    }

    private TimerBarManager()
    {
    }

    public void Startup()
    {
        // The prefab must be loaded before any update spawns bars, so it is loaded before the
        // listeners are registered.
        m_TimerBarPrefab = AssetManager.Instance.HandyLoad("Prefab/City/CityTimerbar", null) as GameObject;

        RegisterListeners();

        Dictionary<long, JobHandle> lst = JobManager.Instance.GetJobDict();
        // Jobs created before Startup raised no create event, so they are fed through the same
        // handler here.
        foreach (var item in lst)
        {
            OnJobCreated(item.Key);
        }
    }

    public void Terminate()
    {
        UnregisterListeners();
        RemoveAllTimerBar();
    }

    /// Event handlers
    void RegisterListeners()
    {
        JobManager.Instance.OnJobCreated += OnJobCreated;
        JobManager.Instance.OnJobRemove += OnJobRemove;

        Oscillator.Instance.updateEvent += OnUpdate;
        DBManager.inst.DB_CityMap.onDataCreated += OnBuildComplete;
        DBManager.inst.DB_CityMap.onDataUpdated += OnBuildComplete;
    }

    void UnregisterListeners()
    {
        JobManager.Instance.OnJobCreated -= OnJobCreated;
        JobManager.Instance.OnJobRemove -= OnJobRemove;

        // Checked first so that teardown only reaches the Oscillator instance while it is still
        // available.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.updateEvent -= OnUpdate;
        }
        DBManager.inst.DB_CityMap.onDataCreated -= OnBuildComplete;
        DBManager.inst.DB_CityMap.onDataUpdated -= OnBuildComplete;
    }

    ///private
    private GameObject m_TimerBarPrefab = null;

    /// <summary>
    /// Maps job id to its timer data; AddTimerBar keeps it to one entry per job.
    /// </summary>
    private Dictionary<long, TimerParameter> m_ParamDict = new Dictionary<long, TimerParameter>();

    private void OnUpdate(double delta)
    {
        // Outside city mode, nothing is spawned or ticked, so bars build up only once the city is
        // shown.
        if (GameEngine.Instance == null || GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode)
        {
            return;
        }

        // Loops over a copy of the keys, so entries added or removed during the pass do not break
        // the enumeration.
        List<long> keys = new List<long>(m_ParamDict.Keys);
        bool anyChange = false;
        foreach (long key in keys)
        {
            TimerParameter param = m_ParamDict[key];
            bool change = param.GenerateTimersOnce(m_TimerBarPrefab);
            if (change) anyChange = true;

            if (param.timers == null) continue;
            foreach (CityTimerbar bar in param.timers)
            {
                bar.OnUpdate(delta);
            }
        }
        if (anyChange)
        {
            // Depths are recomputed only when bars were added, not on every frame.
            SortCityTimerBar();
        }
    }


    /// <summary>
    /// Collects every live bar and orders them by world height, higher first, then sets their panel
    /// depths to 1, 2, 3 and so on. Example: bars at y=5 and y=2 get depths 1 and 2, so the lower
    /// bar is drawn above the higher one.
    /// </summary>
    public void SortCityTimerBar()
    {
        List<CityTimerbar> timerbarList = new List<CityTimerbar>();
        List<long> keys = new List<long>(m_ParamDict.Keys);
        foreach (long key in keys)
        {
            TimerParameter param = m_ParamDict[key];
            if (param.timers != null) timerbarList.AddRange(param.timers);
        }

        timerbarList.Sort(delegate (CityTimerbar t1, CityTimerbar t2)
        {
            if (t1.transform.position.y > t2.transform.position.y)
                return -1;
            return 1;
        });

        for (int i = 0; i < timerbarList.Count; i++)
        {
            timerbarList[i].GetComponent<UIPanel>().depth = i + 1;
        }
    }

    /// <summary>
    /// Maps the job's event to a timer type and label; jobs with other events get no bar. Troop
    /// upgrades reuse the train type with an empty label.
    /// </summary>
    private void OnJobCreated(long jobId)
    {
        JobHandle job = JobManager.Instance.GetJob(jobId);

        if (job)
        {
            JobEvent jobEvent = job.GetJobEvent();
            if (jobEvent == JobEvent.JOB_BUILDING_CONSTRUCTION)
            {
                AddTimerBar(jobId, TimerType.TIMER_CONSTRUCT, string.Empty);
            }
            else if (jobEvent == JobEvent.JOB_BUILDING_DECONSTRUCTION)
            {
                AddTimerBar(jobId, TimerType.TIMER_DESTRUCT, string.Empty);
            }
            else if (jobEvent == JobEvent.JOB_TRAIN_TROOP)
            {
                AddTimerBar(jobId, TimerType.TIMER_TRAIN, "training");
            }
            else if (jobEvent == JobEvent.JOB_HEALING_TROOPS)
            {
                AddTimerBar(jobId, TimerType.TIMER_HEAL, "healing");
            }
            else if (jobEvent == JobEvent.JOB_RESEARCH)
            {
                AddTimerBar(jobId, TimerType.TIMER_RESEARCH, "researching");
            }
            else if (jobEvent == JobEvent.JOB_FORGE)
            {
                AddTimerBar(jobId, TimerType.TIMER_FORGE, "forging");
            }
            else if (jobEvent == JobEvent.JOB_DK_FORGE)
            {
                AddTimerBar(jobId, TimerType.TIMER_DK_FORGE, "forging");
            }
            else if (jobEvent == JobEvent.JOB_UPGRADE_TROOPS)
            {
                AddTimerBar(jobId, TimerType.TIMER_TRAIN, string.Empty);
            }
        }
    }

    private void AddTimerBar(long jobID, TimerType timerType, string targetName)
    {
        // A job that is already tracked is ignored, so replayed or repeated create events do not
        // make duplicates.
        if (!m_ParamDict.ContainsKey(jobID))
        {
            TimerParameter param = new TimerParameter();
            param.Initialize(jobID, timerType, targetName);
            m_ParamDict.Add(jobID, param);
        }
    }

    private void OnJobRemove(long jobId)
    {
        RemoveTimerBar(jobId);
    }

    /// <summary>
    /// Runs on every city map create or update. Only hospital changes matter: the tracked heal
    /// job's entry is destroyed and added back, so the next update spawns bars over the current set
    /// of hospitals.
    /// </summary>
    private void OnBuildComplete(CityMapData cityMapData)
    {
        CityManager.BuildingItem item = CityManager.inst.FindBuildingItem(cityMapData.buildingId);
        if (item.mType == "hospital")
        {
            //regenerate heal timerbar
            JobHandle job = JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_HEALING_TROOPS);
            if (job != null && m_ParamDict.ContainsKey(job.GetJobID()))
            {
                RemoveTimerBar(job.GetJobID());
                AddTimerBar(job.GetJobID(), TimerType.TIMER_HEAL, "healing");
            }
        }
    }

    private void RemoveTimerBar(long jobId)
    {
        TimerParameter param;
        // An unknown id leaves param null; the Remove after it is then a no-op.
        m_ParamDict.TryGetValue(jobId, out param);
        if (param != null) param.Terminate();
        m_ParamDict.Remove(jobId);
    }

    private void RemoveAllTimerBar()
    {
        foreach (KeyValuePair<long, TimerParameter> pair in m_ParamDict)
        {
            TimerParameter param = pair.Value;
            param.Terminate();
        }
        m_ParamDict.Clear();
    }
}
