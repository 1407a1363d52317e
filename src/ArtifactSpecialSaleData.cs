/*
 * Holds one special-sale slot from the server's artifact_sale table. ArtifactSalePayload creates
 * one per entry and calls Decode, which copies the seven keys in Params into read-only fields.
 */
using System.Collections;

public class ArtifactSpecialSaleData {
	public struct Params {
		public const string WORLD_ID = "world_id";
		public const string CONFIG_ID = "config_id";
		public const string ARTIFACT_ID = "artifact_id";
		public const string SLOT = "slot";
		public const string END_TIME = "end_time";
		/// <summary>
		/// The remaining count arrives under the key "amount".
		/// </summary>
		public const string LEFT_AMOUNT = "amount";
		public const string PRICE = "price";
	}

	private long _worldId;
	private long _configId;
	private long _artifactId;
	private long _slot;
	private long _endTime;
	private long _leftAmount;
	private long _price;

	#region Property
	public long WorldId {
		get {
			return this._worldId;
		}
	}

	public long ConfigId {
		get {
			return this._configId;
		}
	}

	public long ArtifactId {
		get {
			return this._artifactId;
		}
	}

	public long Slot {
		get {
			return this._slot;
		}
	}

	public long EndTime {
		get {
			return this._endTime;
		}
	}

	public long LeftAmount {
		get {
			return this._leftAmount;
		}
	}

	public long Price {
		get {
			return this._price;
		}
	}
	#endregion

	/// <summary>
	/// A null table returns early and leaves every field at its previous value, which for a new
	/// instance is zero.
	/// </summary>
	public void Decode(Hashtable data) {
		if (data == null) {
			return;
		}
		DB.DatabaseTools.UpdateData(data, Params.WORLD_ID, ref this._worldId);
		DB.DatabaseTools.UpdateData(data, Params.CONFIG_ID, ref this._configId);
		DB.DatabaseTools.UpdateData(data, Params.ARTIFACT_ID, ref this._artifactId);
		DB.DatabaseTools.UpdateData(data, Params.SLOT, ref this._slot);
		DB.DatabaseTools.UpdateData(data, Params.END_TIME, ref this._endTime);
		DB.DatabaseTools.UpdateData(data, Params.LEFT_AMOUNT, ref this._leftAmount);
		DB.DatabaseTools.UpdateData(data, Params.PRICE, ref this._price);
	}
}
