/*
 * Records asset GUIDs in a SQLite table from a low-priority background thread. Callers enqueue
 * GUIDs through AddAsset. The worker thread wakes every 200 ms, takes at most one GUID under the
 * queue lock, and writes it with REPLACE INTO, so a repeated GUID ends up as a single row. Stop
 * sets a volatile flag and joins the thread, and the worker writes whatever is still queued before
 * it drops the database. Start, Stop and AddAsset carry Conditional("ENABLE_ASSET_SCANNER"), so
 * the compiler removes calls to them where that symbol is undefined. AddAsset needs Start to have
 * run first, because Start creates the worker.
 */
using UnityEngine;
using System.Diagnostics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

public class AssetsScanner
{
    private static AssetsScanner _instance = null;
    public static AssetsScanner Instance
    {
        get
        {
            if (null == _instance)
            {
                // SqliteDatabase.Setup runs only on the first access, before the single instance
                // is built.
                SqliteDatabase.Setup();

                _instance = new AssetsScanner();
                if (null == _instance)
                    throw new ArgumentException("AssetManager hasn't been created yet.");
            }
            return _instance;
        }
    }

    private AssetsScanner() { }

    /// <summary>
    /// Owns the queue and the database connection. Every method runs on the worker thread except
    /// AddAsset, which the calling thread uses.
    /// </summary>
    class Worker
    {
        private Queue<string> _assetsQueue = new Queue<string>();

        private volatile bool _shouldStop;

        private SqliteDatabase _db;
        
        string CreatePattern = "CREATE TABLE IF NOT EXISTS {0} {1};";
        string CreateIndexPattern = "CREATE INDEX IF NOT EXISTS 'index' ON {0} {1};";
        /// <summary>
        /// guid is the primary key, so REPLACE overwrites an existing row instead of adding a
        /// second one.
        /// </summary>
        string ReplacePattern = "REPLACE INTO {0} {1} VALUES {2};";
        string AssetsTablePattern = "(guid STRING PRIMARY KEY)";
        
        string AssetsTableIndex = "(guid)";

        // This method will be called when the thread is started.
        public void Run()
        {
            _shouldStop = false;
            OnStart();
            // Each pass writes at most one GUID and then sleeps 200 ms, so ten queued GUIDs take
            // about two seconds to store.
            while (!_shouldStop)
            {
                OnRun();
            }
            OnStop();
        }
        public void RequestStop()
        {
            _shouldStop = true;
        }

        public void OnStart()
        {
            _db = new SqliteDatabase("assets_log.db");
            InitializeAssetsTable();
        }

        public void OnStop()
        {
            // Draining under the lock writes every GUID queued before the stop request, rather
            // than dropping it.
            lock (((ICollection)_assetsQueue).SyncRoot)
            {
                while (_assetsQueue.Count > 0)
                {
                    var asset = PopAsset();
                    AddAssets2DB(asset);
                }
            }
            _assetsQueue.Clear();
            _db = null;
        }

        public void OnRun()
        {
            lock (((ICollection)_assetsQueue).SyncRoot)
            {
                if (_assetsQueue.Count > 0)
                {
                    var asset = PopAsset();
                    AddAssets2DB(asset);
                }
            }
            Thread.Sleep(200);
        }

        public void AddAsset(string guid)
        {
            lock (((ICollection)_assetsQueue).SyncRoot)
            {
                _assetsQueue.Enqueue(guid);
            }
        }

        /// <summary>
        /// Takes no lock and Dequeue throws on an empty queue, so callers must hold the lock and
        /// check Count first.
        /// </summary>
        public string PopAsset()
        {
            string guid = string.Empty;
            guid = _assetsQueue.Dequeue();
            return guid;
        }

        public void InitializeAssetsTable()
        {
            CreateTable("assets_log", AssetsTablePattern, AssetsTableIndex);
        }

        public void CreateTable(string tableName, string tablePattern, string index)
        {
            _db.ExecuteQuery(string.Format(CreatePattern, tableName, tablePattern));
            _db.ExecuteQuery(string.Format(CreateIndexPattern, tableName, index));
        }

        public void AddAssets2DB(string guid)
        {
            // Sqlite replace
            var escapedGuid = (guid ?? string.Empty).Replace("'", "''");
            // Single quotes were doubled above so the value stays one SQL string literal: a'b
            // becomes ('a''b'), and null becomes ('').
            _db.ExecuteQuery(string.Format(ReplacePattern, "assets_log", "(guid)", string.Format("('{0}')", escapedGuid)));
        }

    }

    private Worker _worker;
    private Thread _workerThread;

    [Conditional("ENABLE_ASSET_SCANNER")]
    public void Start()
    {
        UnityEngine.Debug.Log("[Assets Scanner]Try to run AssetsScanner.");
        _worker = new Worker();
        _workerThread = new Thread(_worker.Run);
        _workerThread.Priority = System.Threading.ThreadPriority.Lowest;
        _workerThread.Start();
        while (!_workerThread.IsAlive) ;
        UnityEngine.Debug.Log("[Assets Scanner]Run success.");
    }

    [Conditional("ENABLE_ASSET_SCANNER")]
    public void Stop()
    {
        UnityEngine.Debug.Log("[Assets Scanner]Try to stop AssetsScanner.");
        _worker.RequestStop();
        // Blocks until the worker has finished its last pass and drained the queue.
        _workerThread.Join();
        UnityEngine.Debug.Log("[Assets Scanner]Stop success.");
    }

    [Conditional("ENABLE_ASSET_SCANNER")]
    public void AddAsset(string guid)
    {
        _worker.AddAsset(guid);
    }
}
