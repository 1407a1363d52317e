using System.Collections;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's tutorial progress: for each pipeline the step reached, or "finished". The record
/// is kept per player in the local preferences.
/// </summary>
public class NewTutorial
{
	private const string RECORD_KEY = "new_tutorial_record";
	private const string TUTORIAL_DATA_PATH = "TextAsset/Tutorial/";

	/// <summary>
	/// When set, every tutorial counts as done.
	/// </summary>
	public static bool skipTutorial;

	private static NewTutorial _instance;

	public static NewTutorial Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new NewTutorial();
			}
			return _instance;
		}
	}

	private TutorialSource _dataSource = new TutorialSource();
	private NewTutorialRecord _record;
	private string _currentPipeline;

	public TutorialSource DataSource
	{
		get { return _dataSource; }
	}

	/// <summary>
	/// The step the pipeline has reached; empty when the pipeline has not started.
	/// </summary>
	public string GetRecordPoint(string pipeline)
	{
		string point;
		if (Record.currentProcess.TryGetValue(pipeline, out point))
		{
			return point;
		}
		return string.Empty;
	}

	/// <summary>
	/// Loads the steps of a tutorial pipeline into the data source. The steps are a TextAsset
	/// named as the pipeline under TextAsset/Tutorial: a JSON list of sequences, each with its name
	/// and its steps (tData, TutorialData fields by name), in the order they run. The pipeline goes
	/// through every step of its sequences in that order.
	/// </summary>
	public void InitTutorial(string pipeline)
	{
		_currentPipeline = pipeline;
		TextAsset asset = AssetManager.Instance.HandyLoad(TUTORIAL_DATA_PATH + pipeline, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			return;
		}
		List<TutorialSequence> sequences = JsonConvert.DeserializeObject<List<TutorialSequence>>(asset.text);
		List<string> steps = new List<string>();
		foreach (TutorialSequence sequence in sequences)
		{
			_dataSource.seqData.RemoveAll(loaded => loaded.name == sequence.name);
			_dataSource.seqData.Add(sequence);
			foreach (TutorialData step in sequence.tData)
			{
				steps.Add(step.name);
			}
		}
		_dataSource.pipeline[pipeline] = steps;
	}

	/// <summary>
	/// Queues the steps of the pipeline last loaded by InitTutorial from recordPoint on (from its
	/// first step when recordPoint is not one of them, e.g. empty) and starts the tutorial.
	/// </summary>
	public void LoadTutorialData(string recordPoint)
	{
		List<string> steps;
		if (_currentPipeline == null || !_dataSource.pipeline.TryGetValue(_currentPipeline, out steps))
		{
			return;
		}
		int start = Math.Max(steps.IndexOf(recordPoint), 0);
		TutorialManager tutorial = TutorialManager.Instance;
		for (int i = start; i < steps.Count; i++)
		{
			TutorialData step = FindStep(steps[i]);
			if (step != null)
			{
				tutorial.DataQueue.Add(step);
			}
		}
		if (tutorial.DataQueue.Count > 0 && !tutorial.IsRunning)
		{
			tutorial.Startup();
		}
	}

	private TutorialData FindStep(string name)
	{
		foreach (TutorialSequence sequence in _dataSource.seqData)
		{
			TutorialData step = sequence.tData.Find(data => data.name == name);
			if (step != null)
			{
				return step;
			}
		}
		return null;
	}

	/// <summary>
	/// A copy of the record to change and hand back to SetTutorialProgress.
	/// </summary>
	public NewTutorialRecord GetNewRecord()
	{
		NewTutorialRecord record = new NewTutorialRecord();
		foreach (KeyValuePair<string, string> pair in Record.currentProcess)
		{
			record.currentProcess.Add(pair.Key, pair.Value);
		}
		return record;
	}

	public void SetTutorialProgress(NewTutorialRecord record)
	{
		_record = record;
		Hashtable table = new Hashtable();
		foreach (KeyValuePair<string, string> pair in record.currentProcess)
		{
			table[pair.Key] = pair.Value;
		}
		PlayerPrefsEx.SetStringByUid(RECORD_KEY, Utils.Object2Json(table));
		PlayerPrefsEx.Save();
	}

	/// <summary>
	/// Drops what is held in memory; the record is read again on the next use.
	/// </summary>
	public void Dispose()
	{
		_dataSource = new TutorialSource();
		_record = null;
	}

	private NewTutorialRecord Record
	{
		get
		{
			if (_record == null)
			{
				_record = new NewTutorialRecord();
				Hashtable table = Utils.Json2Object(PlayerPrefsEx.GetStringByUid(RECORD_KEY, string.Empty), true) as Hashtable;
				if (table != null)
				{
					foreach (DictionaryEntry entry in table)
					{
						_record.currentProcess[entry.Key.ToString()] = entry.Value.ToString();
					}
				}
			}
			return _record;
		}
	}
}
