/*
 * Lists artifacts and marks the held ones on a mini map. OnShow takes an ArrayList of hashtables
 * from its Parameter, and Decode turns each hashtable into an ArtifactItemInfo. UpdateUI then
 * builds one pooled ArtifactSlotItemRenderer per entry in the grid, and duplicates artifactPrefab
 * for each owned artifact that has a position. ClearData returns the pooled rows and destroys the
 * map copies. It runs on hide and at the start of every rebuild, so UpdateUI must keep
 * ShowArtifactContent before ShowArtifactMapContent, or the fresh map markers would be destroyed.
 */
using DB;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class ArtifactDlg : Dialog {
	/// <summary>
	/// These two constants divide the raw mapX and mapY in ShowArtifactMapContent, turning them
	/// into fractions of the mini map texture's width and height.
	/// </summary>
	private const float MAP_COORDINATE_LENGTH_X = 1279f;
	private const float MAP_COORDINATE_LENGTH_Y = 2559f;
	public UITexture artifactPrefab;
	public UITexture miniMapTexture;
	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject itemPrefab;
	public GameObject itemRoot;
	/// <summary>
	/// Keyed by the row's index in _artifactInfoList; ClearData walks this dictionary to hand the
	/// rows back to itemPool.
	/// </summary>
	private Dictionary<int, ArtifactSlotItemRenderer> itemDict = new Dictionary<int, ArtifactSlotItemRenderer>();
	private GameObjectPool itemPool = new GameObjectPool();
	private ArrayList _artifactData;
	private List<ArtifactItemInfo> _artifactInfoList = new List<ArtifactItemInfo>();
	/// <summary>
	/// Marker copies made by ShowArtifactMapContent; ClearData destroys them instead of pooling
	/// them.
	/// </summary>
	private List<GameObject> _miniMapArtifacts = new List<GameObject>();

	public override void OnShow(UIControler.UIParameter orgParam) {
		base.OnShow(orgParam);
		// A null parameter, or one of another type, keeps the previously stored _artifactData.
		Parameter parameter = orgParam as Parameter;
		if (parameter != null) {
			this._artifactData = parameter.artifactData;
		}
		// The pool is set up before Decode and UpdateUI because CreateItemRenderer draws its rows
		// from it.
		this.itemPool.Initialize(this.itemPrefab, this.itemRoot);
		this.Decode(this._artifactData);
		this.UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam) {
		base.OnHide(orgParam);
		this.ClearData();
	}

	private void UpdateUI() {
		this.ShowArtifactContent();
		this.ShowArtifactMapContent();
	}

	private void ShowArtifactContent() {
		this.ClearData();
		if (this._artifactInfoList != null) {
			for (int i = 0; i < this._artifactInfoList.Count; i++) {
				ArtifactSlotItemRenderer renderer = this.CreateItemRenderer(this._artifactInfoList[i]);
				this.itemDict.Add(i, renderer);
			}
		}
		this.Reposition();
	}

	private void ShowArtifactMapContent() {
		if (this._artifactInfoList != null && this._artifactInfoList.Count > 0) {
			int wid = this.miniMapTexture.width;
			int hei = this.miniMapTexture.height;
			float startX = this.artifactPrefab.transform.localPosition.x;
			float startY = this.artifactPrefab.transform.localPosition.y;
			float artifactWid = 0;
			float artifactHei = 0;
			for (int i = 0; i < this._artifactInfoList.Count; i++) {
				// An entry gets a marker only if it has an owner and both coordinates are zero or
				// more; Decode's -1 defaults stand for no position.
				if (this._artifactInfoList[i].ownerUid > 0 && this._artifactInfoList[i].mapX >= 0 && this._artifactInfoList[i].mapY >= 0) {
					GameObject artifantObject = Utils.DuplicateGOB(this.artifactPrefab.gameObject, this.artifactPrefab.transform.parent);
					if (artifantObject != null) {
						UITexture artifactUITexture = artifantObject.GetComponent<UITexture>();
						if (artifactUITexture != null) {
							BuilderFactory.Instance.HandyBuild(artifactUITexture, this._artifactInfoList[i].ArtifactImagePath, null);
							artifactWid = artifactUITexture.width;
							artifactHei = artifactUITexture.height;
						}
						// Example: mapX 640 on a 200-wide texture gives 640 / 1279 ≈ 0.5 and yu ≈
						// 100, so endX = startX + 100. With a 30-wide marker, yu exceeds 30 and
						// endX drops to startX + 70. Y runs downward, so endY = startY - wai, and
						// it moves back up by the marker height once wai exceeds that height.
						float coordinateXRate = this._artifactInfoList[i].mapX / ArtifactDlg.MAP_COORDINATE_LENGTH_X;
						float coordinateYRate = this._artifactInfoList[i].mapY / ArtifactDlg.MAP_COORDINATE_LENGTH_Y;
						float yu = coordinateXRate * wid;
						float wai = coordinateYRate * hei;
						float endX = startX + yu;
						float endY = startY - wai;
						if (yu > artifactWid) {
							endX = endX - artifactWid;
						}
						if (wai > artifactHei) {
							endY = endY + artifactHei;
						}
						artifantObject.transform.localPosition = new Vector3(endX, endY, 0);
						artifantObject.SetActive(true);
						this._miniMapArtifacts.Add(artifantObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds _artifactInfoList from scratch. Null data leaves the list empty. Elements that are
	/// not a Hashtable are skipped, so a list index can differ from the matching data index.
	/// </summary>
	private void Decode(ArrayList data) {
		this._artifactInfoList.Clear();
		if (data != null) {
			for (int i = 0; i < data.Count; i++) {
				Hashtable dataHash = data[i] as Hashtable;
				if (dataHash != null) {
					long id = 0;
					long owner_uid = 0;
					string username = string.Empty;
					// The -1 defaults mark no map position and an unknown world. ArtifactItemInfo
					// reads an unknown world as being in the home kingdom.
					long map_x = -1;
					long map_y = -1;
					long current_world_id = -1;
					DatabaseTools.UpdateData(dataHash, "artifact_id", ref id);
					DatabaseTools.UpdateData(dataHash, "owner_uid", ref owner_uid);
					DatabaseTools.UpdateData(dataHash, "username", ref username);
					DatabaseTools.UpdateData(dataHash, "map_x", ref map_x);
					DatabaseTools.UpdateData(dataHash, "map_y", ref map_y);
					DatabaseTools.UpdateData(dataHash, "current_world_id", ref current_world_id);
					this._artifactInfoList.Add(new ArtifactItemInfo(id, owner_uid, username, map_x, map_y, current_world_id));
				}
			}
		}
	}

	private void ClearData() {
		foreach (var item in this.itemDict) {
			GameObject go = item.Value.gameObject;
			go.SetActive(false);
			this.itemPool.Release(go);
		}
		this.itemDict.Clear();
		this.itemPool.Clear();
		this._miniMapArtifacts.ForEach(x => {
			GameObject.Destroy(x);
			return;
		});
		this._miniMapArtifacts.Clear();
	}

	/// <summary>
	/// Toggling the scroll view's GameObject off and on runs its OnDisable and OnEnable after the
	/// grid has been laid out again.
	/// </summary>
	private void Reposition() {
		this.grid.repositionNow = true;
		this.grid.Reposition();
		this.scrollView.ResetPosition();
		this.scrollView.gameObject.SetActive(false);
		this.scrollView.gameObject.SetActive(true);
	}

	private ArtifactSlotItemRenderer CreateItemRenderer(ArtifactItemInfo artifactItemInfo) {
		GameObject go = this.itemPool.AddChild(this.grid.gameObject);
		go.SetActive(true);
		ArtifactSlotItemRenderer renderer = go.GetComponent<ArtifactSlotItemRenderer>();
		renderer.SetData(artifactItemInfo);
		return renderer;
	}

	public class Parameter : Dialog.DialogParameter {
		public ArrayList artifactData;
	}

	public class ArtifactItemInfo {
		public long artifactId;
		public long ownerUid;
		public string ownerName;
		public long mapX;
		public long mapY;
		public bool isInHomeKingdom = true;

		public ArtifactItemInfo(long artifactId, long ownerUid, string ownerName, long mapX, long mapY, long currentKingdom) {
			this.artifactId = artifactId;
			this.ownerUid = ownerUid;
			this.ownerName = ownerName;
			this.mapX = mapX;
			this.mapY = mapY;
			// True when the reported world is negative or equals the player's world_id. When
			// false, the slot renderer hides the coordinates and shows ownerStatus.
			this.isInHomeKingdom = (currentKingdom < 0 || currentKingdom == PlayerData.inst.userData.world_id);
		}

		/// <summary>
		/// Empty when artifactId is zero or negative, or when the artifact config has no entry for
		/// it.
		/// </summary>
		public string ArtifactImagePath {
			get {
				if (this.artifactId > 0) {
					ArtifactInfo info = ConfigManager.inst.DB_Artifact.Get(this.artifactId);
					if (info != null) {
						return info.ImagePath;
					}
				}
				return string.Empty;
			}
		}
	}
}
