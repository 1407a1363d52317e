/*
 * Draws one row of the artifact list. SetData records the name label's current printed width and
 * the view icon's position. UpdateUI then fills in the image and name, and picks the owner detail
 * or the how-to-obtain hint based on ownerUid. The click handlers open the description or detail
 * popups, or close the dialog and jump to the owner's tile.
 */
using UI;
using UnityEngine;

public class ArtifactSlotItemRenderer : MonoBehaviour {
	public UITexture artifactTexture;
	public UILabel artifactName;
	public UILabel ownerName;
	public UILabel ownerLocation;
	public UILabel getMethodHint;
	public UISprite nameLineSprite;
	public UISprite viewIconSprite;
	public UISprite getMethodLineSprite;
	public UILabel ownerStatus;
	public GameObject noOwnerHintNode;
	public GameObject ownerDetailNode;
	private ArtifactDlg.ArtifactItemInfo _artifactItemInfo;
	private float _originNameWidth;
	private Vector3 _originViewIconPosition;

	#region Public
	public void SetData(ArtifactDlg.ArtifactItemInfo artifactItemInfo) {
		this._artifactItemInfo = artifactItemInfo;
		// These are baselines for UpdateUI, which moves the view icon by the difference between
		// the new name width and the recorded one.
		this._originNameWidth = this.artifactName.printedSize.x;
		this._originViewIconPosition = this.viewIconSprite.transform.localPosition;
		this.UpdateUI();
	}
	#endregion

	#region Private
	private void UpdateUI() {
		if (this._artifactItemInfo == null) {
			return;
		}

		ArtifactInfo artifactInfo = ConfigManager.inst.DB_Artifact.Get(this._artifactItemInfo.artifactId);
		if (artifactInfo != null) {
			BuilderFactory.Instance.HandyBuild(this.artifactTexture, artifactInfo.ImagePath, null);
			this.artifactName.text = artifactInfo.Name;
		}

		if (this._artifactItemInfo.ownerUid > 0) {
			this.ownerName.text = Utils.XLAT("id_bearer") + this._artifactItemInfo.ownerName;
			// Coordinates are shown only for entries with a position in the player's home kingdom;
			// otherwise the location's parent node is hidden.
			if (this._artifactItemInfo.mapX >= 0 && this._artifactItemInfo.mapY >= 0 && this._artifactItemInfo.isInHomeKingdom) {
				this.ownerLocation.text = string.Format("X: {0} Y: {1}", this._artifactItemInfo.mapX, this._artifactItemInfo.mapY);
				NGUITools.SetActive(this.ownerLocation.transform.parent.gameObject, true);
			} else {
				NGUITools.SetActive(this.ownerLocation.transform.parent.gameObject, false);
			}
		} else {
			this.getMethodHint.text = Utils.XLAT("artifact_how_to_obtain");
			// The underline is given the hint label's width.
			this.getMethodLineSprite.width = this.getMethodHint.width;
		}

		// Example: a recorded width of 100 and a new width of 140 give deltaDis 40, so the icon
		// moves 40 units right and keeps its y and z.
		float deltaDis = this.artifactName.width - this._originNameWidth;
		this.nameLineSprite.width = this.artifactName.width;
		this.viewIconSprite.transform.localPosition = new Vector3(this._originViewIconPosition.x + deltaDis, this._originViewIconPosition.y, this._originViewIconPosition.z);

		NGUITools.SetActive(this.noOwnerHintNode, this._artifactItemInfo.ownerUid <= 0);
		NGUITools.SetActive(this.ownerDetailNode, this._artifactItemInfo.ownerUid > 0);
		// ownerStatus is visible only for artifacts reported in another world.
		NGUITools.SetActive(this.ownerStatus.gameObject, !this._artifactItemInfo.isInHomeKingdom);
	}
	#endregion

	#region Event Handler
	public void OnMoreDescriptionClickHandler() {
		UIManager.inst.OpenPopup("Artifact/ArtifactDescriptionPopup", new ArtifactDescriptionPopup.Parameter() { artifactId = this._artifactItemInfo.artifactId });
	}

	public void OnOwnerLocationClickHandler() {
		// Closes the current dialog, then jumps to a tile built from the player's own world_id and
		// the entry's mapX and mapY.
		UI.UIManager.inst.CloseDlg(null);
		LPTile tar = new LPTile();
		tar.k = PlayerData.inst.userData.world_id;
		tar.x = this._artifactItemInfo.mapX;
		tar.y = this._artifactItemInfo.mapY;
		LinkerHub.Instance.LHGotoTile(tar);
	}

	public void OnArtifactNameClickHandler() {
		UIManager.inst.OpenPopup("Artifact/ArtifactDetailsPopup", new ArtifactDetailsPopup.Parameter() { artifactId = this._artifactItemInfo.artifactId });
	}
	#endregion
}
