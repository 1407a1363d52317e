using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's tutorial progress: for each pipeline the step reached, or "finished". The record
/// is kept per player in the local preferences.
/// </summary>
public class NewTutorial
{
	private const string RECORD_KEY = "new_tutorial_record";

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
