/*
 * Lists the alliance's rallies and marches as rows cloned from the inactive templates below, or
 * the fallen knight marches on the knight tab. OnOpen subscribes Refresh to the war manager's
 * loads and to rally and march table changes, draws once from what is already cached, and only
 * then starts the manager's load, so that load's completion redraws the list. Every Refresh
 * destroys all rows and rebuilds them from the tables, so a change never duplicates a row. OnClose
 * drops every subscription and row.
 */
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

/// <summary>
/// The alliance war screen opened on one of its lists; Parameter.selectType names the list
/// (knight: the fallen knight marches on the alliance). The war list holds a slot for each rally
/// the alliance war manager loaded (by target and side) and for each attack march by or on the
/// alliance; the knight list a slot for each fallen knight march. Both follow the rally and march
/// tables and the manager's loads.
/// </summary>
public class AllianceWar_MainDlg : Dialog
{
	public class Parameter : Dialog.DialogParameter
	{
		public enum SelectType
		{
			war,
			knight
		}

		public SelectType selectType;
	}

	public UITable table;
	public GameObject noWarTip;
	public UIToggle warToggle;
	public UIToggle knightToggle;

	public AllianceWar_MainDlg_City_Rally_Attack cityRallyAttack;
	public AllianceWar_MainDlg_City_Rally_Defense cityRallyDefense;
	public AllianceWar_MainDlg_Fortress_Rally_Attack fortressRallyAttack;
	public AllianceWar_MainDlg_Fortress_Rally_Defense fortressRallyDefense;
	public AllianceWar_MainDlg_Bose_Rally_Attack bossRallyAttack;
	public AllianceWar_MainDlg_AlliancePortal_Rally_Attack portalRallyAttack;
	public AllianceWar_MainDlg_City_March_Attack cityMarchAttack;
	public AllianceWar_MainDlg_City_March_Defense cityMarchDefense;
	public AllianceWar_MainDlg_Fortress_March_Attack fortressMarchAttack;
	public AllianceWar_MainDlg_Fortress_March_Defense fortressMarchDefense;
	public AllianceWar_MainDlg_Fortress_March_Reinforce fortressMarchReinforce;
	public AllianceWar_MainDlg_FallenKnight_City_Attack knightCityAttack;
	public AllianceWar_MainDlg_FallenKnight_Rally_Attack knightRallyAttack;
	public AllianceWar_MainDlg_FallenKnight_Fortress_Attack knightFortressAttack;

	private Parameter.SelectType selectType;
	private List<GameObject> slots = new List<GameObject>();

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Parameter param = orgParam as Parameter;
		// A missing parameter, or one of another type, opens the war list.
		selectType = param != null ? param.selectType : Parameter.SelectType.war;
		// The templates stay hidden; AddSlot switches on only the clones.
		foreach (MonoBehaviour prefab in Prefabs())
			prefab.gameObject.SetActive(false);
		warToggle.value = selectType == Parameter.SelectType.war;
		knightToggle.value = selectType == Parameter.SelectType.knight;
		PlayerData.inst.allianceWarManager.onDataLoaded += Refresh;
		DBManager.inst.DB_Rally.onRallyDataChanged += OnDataChanged;
		DBManager.inst.DB_Rally.onRallyTargetDataRemove += OnDataChanged;
		DBManager.inst.DB_March.onDataChanged += OnDataChanged;
		DBManager.inst.DB_March.onDataRemove += OnDataChanged;
		Refresh();
		PlayerData.inst.allianceWarManager.LoadDatas();
	}

	/// <summary>
	/// Each subscription made in OnOpen is removed here, or the table events would keep rebuilding
	/// a closed dialog.
	/// </summary>
	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		PlayerData.inst.allianceWarManager.onDataLoaded -= Refresh;
		DBManager.inst.DB_Rally.onRallyDataChanged -= OnDataChanged;
		DBManager.inst.DB_Rally.onRallyTargetDataRemove -= OnDataChanged;
		DBManager.inst.DB_March.onDataChanged -= OnDataChanged;
		DBManager.inst.DB_March.onDataRemove -= OnDataChanged;
		ClearSlots();
	}

	public void OnWarTab()
	{
		selectType = Parameter.SelectType.war;
		Refresh();
	}

	public void OnKnightTab()
	{
		selectType = Parameter.SelectType.knight;
		Refresh();
	}

	/// <summary>
	/// The id is ignored: any change rebuilds the whole list.
	/// </summary>
	void OnDataChanged(long id)
	{
		Refresh();
	}

	MonoBehaviour[] Prefabs()
	{
		return new MonoBehaviour[] { cityRallyAttack, cityRallyDefense, fortressRallyAttack, fortressRallyDefense, bossRallyAttack, portalRallyAttack, cityMarchAttack, cityMarchDefense, fortressMarchAttack, fortressMarchDefense, fortressMarchReinforce, knightCityAttack, knightRallyAttack, knightFortressAttack };
	}

	void ClearSlots()
	{
		foreach (GameObject slot in slots)
		{
			// Destroy takes effect only at the end of the frame, so the row is detached first;
			// otherwise the table would still lay it out when Refresh repositions it in the same
			// frame.
			slot.transform.parent = null;
			Destroy(slot);
		}
		slots.Clear();
	}

	T AddSlot<T>(T prefab) where T : MonoBehaviour
	{
		// The clone is parented to the table so that Reposition lays it out.
		GameObject go = Utils.DuplicateGOB(prefab.gameObject, table.transform);
		go.SetActive(true);
		slots.Add(go);
		// The typed component is returned so the caller can use that row type's own Setup
		// overload.
		return go.GetComponent<T>();
	}

	void Refresh()
	{
		ClearSlots();
		AllianceWarManager manager = PlayerData.inst.allianceWarManager;
		long allianceId = PlayerData.inst.allianceId;
		if (selectType == Parameter.SelectType.knight)
		{
			foreach (AllianceWarManager.KnightWarData knight in manager.knightMarches)
			{
				MarchData march = DBManager.inst.DB_March.Get(knight.marchId);
				if (march == null)
					continue;
				// Only marching knight marches use the rally row; every other state gets the stay
				// row, which shows the time to or since the march's end.
				if (march.state == MarchData.MarchState.marching)
					AddSlot(knightRallyAttack).Setup(knight.marchId);
				else
					AddSlot(knightFortressAttack).Setup(knight.marchId, new StaySlotParameter());
			}
		}
		else
		{
			foreach (RallyData rally in DBManager.inst.DB_Rally.GetAllRallyes(false))
			{
				// Rallies unknown to the war manager are skipped, since the rally row needs the
				// manager's troop counts and shows nothing without them.
				if (manager.GetData(rally.rallyId) != null)
					AddRallySlot(rally, allianceId);
			}
			foreach (MarchData march in DBManager.inst.DB_March.GetAttackMarchesByAllianceId(allianceId))
			{
				// A march with a rally id is part of a rally already shown as a rally row.
				if (march.rallyId == 0)
					AddMarchSlot(march, allianceId);
			}
			foreach (MarchData march in DBManager.inst.DB_March.Marches)
			{
				// Reinforcement marches are matched by target alliance alone, so one by another
				// alliance onto this alliance's fortress is listed too.
				if (march.type == MarchData.MarchType.fortress_reinforce && march.targetAllianceId == allianceId)
					AddSlot(fortressMarchReinforce).Setup(march.marchId);
			}
		}
		// The tip shows only when the chosen list produced no row.
		noWarTip.SetActive(slots.Count == 0);
		table.Reposition();
	}

	void AddRallySlot(RallyData rally, long allianceId)
	{
		// The owner's alliance decides the side: a rally owned by another alliance is drawn as a
		// defence.
		bool attack = rally.ownerAllianceId == allianceId;
		// For a GVE rally, a boss id found in the alliance boss config picks the portal row; any
		// other id picks the boss row.
		if (rally.type == RallyData.RallyType.TYPE_RALLY_GVE)
		{
			if (ConfigManager.inst.DB_AllianceBoss.Get(rally.bossId) != null)
				AddSlot(portalRallyAttack).Setup(rally.rallyId);
			else
				AddSlot(bossRallyAttack).Setup(rally.rallyId);
		}
		else if (rally.fortressId > 0)
		{
			if (attack)
				AddSlot(fortressRallyAttack).Setup(rally.rallyId);
			else
				AddSlot(fortressRallyDefense).Setup(rally.rallyId);
		}
		else if (attack)
		{
			AddSlot(cityRallyAttack).Setup(rally.rallyId);
		}
		else
		{
			AddSlot(cityRallyDefense).Setup(rally.rallyId);
		}
	}

	void AddMarchSlot(MarchData march, long allianceId)
	{
		bool attack = march.ownerAllianceId == allianceId;
		// The knight check comes first, so a fallen knight march gets the knight row whatever its
		// type. Example: a fortress_attack march owned by alliance 5, seen by a player of alliance
		// 7, with no knight data, becomes a fortress defence row.
		if (PlayerData.inst.allianceWarManager.GetKnightWarData(march.marchId) != null)
		{
			AddSlot(knightCityAttack).Setup(march.marchId);
		}
		else if (march.type == MarchData.MarchType.fortress_attack)
		{
			if (attack)
				AddSlot(fortressMarchAttack).Setup(march.marchId);
			else
				AddSlot(fortressMarchDefense).Setup(march.marchId);
		}
		else if (attack)
		{
			AddSlot(cityMarchAttack).Setup(march.marchId);
		}
		else
		{
			AddSlot(cityMarchDefense).Setup(march.marchId);
		}
	}
}
