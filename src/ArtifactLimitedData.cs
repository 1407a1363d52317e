/*
 * Holds one purchased time-limited artifact entry read from a server hashtable. Decode copies the
 * five keys named in Params into read-only fields, and IsTimesLimited checks the artifact's config
 * entry.
 */
using System.Collections;

public class ArtifactLimitedData {
	public struct Params {
		public const string PURCHASED_INDEX = "purchased_index";
		public const string ARTIFACT_ID = "artifact_id";
		public const string CD_TIME = "cd_time";
		public const string END_TIME = "end_time";
		public const string RELEASE_COUNT = "release_count";
	}

	private long _purchasedIndex;
	private long _artifactId;
	private long _cdTime;
	private long _endTime;
	private long _releaseCount;

	#region Property
	public long PurchasedIndex {
		get {
			return this._purchasedIndex;
		}
	}

	public long ArtifactId {
		get {
			return this._artifactId;
		}
	}

	public long CDTime {
		get {
			return this._cdTime;
		}
	}

	public long EndTime {
		get {
			return this._endTime;
		}
	}

	public long ReleaseCount {
		get {
			return this._releaseCount;
		}
	}

	/// <summary>
	/// Looked up in the artifact config on every read. True only when the config entry exists and
	/// its activeEffect is "magic_source_stone".
	/// </summary>
	public bool IsTimesLimited {
		get {
			ArtifactInfo info = ConfigManager.inst.DB_Artifact.Get(this._artifactId);
			return (info != null && info.activeEffect == "magic_source_stone");
		}
	}
	#endregion

	/// <summary>
	/// A null table returns early and leaves every field as it was.
	/// </summary>
	public void Decode(Hashtable data) {
		if (data == null) {
			return;
		}
		DB.DatabaseTools.UpdateData(data, Params.PURCHASED_INDEX, ref this._purchasedIndex);
		DB.DatabaseTools.UpdateData(data, Params.ARTIFACT_ID, ref this._artifactId);
		DB.DatabaseTools.UpdateData(data, Params.CD_TIME, ref this._cdTime);
		DB.DatabaseTools.UpdateData(data, Params.END_TIME, ref this._endTime);
		DB.DatabaseTools.UpdateData(data, Params.RELEASE_COUNT, ref this._releaseCount);
	}
}
