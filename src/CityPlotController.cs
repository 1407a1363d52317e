using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A building plot of the city map: its slot id (the place the server keeps a building at) and
/// whether it lies in the rural or the urban part. A plot hides while a building stands on it; an
/// empty one, showing, takes a tap to pick what to build there.
/// </summary>
public class CityPlotController : MonoBehaviour
{
	public enum PLOT_TYPE
	{
		PLOT_RURAL,
		PLOT_URBAN
	}

	private static readonly Dictionary<long, CityPlotController> _plots = new Dictionary<long, CityPlotController>();

	public long SlotId;
	public PLOT_TYPE PlotType;

	private void Awake()
	{
		_plots[SlotId] = this;
	}

	private void OnDestroy()
	{
		CityPlotController plot;
		if (_plots.TryGetValue(SlotId, out plot) && plot == this)
		{
			_plots.Remove(SlotId);
		}
	}

	private void OnClick()
	{
		UI.UIManager.inst.OpenDlg("Construction/ConstructionSelectDlg", new ConstructionSelectDlg.Parameter { slotId = SlotId });
	}

	/// <summary>The plot of a slot; null when the map has none.</summary>
	public static CityPlotController Get(long slotId)
	{
		CityPlotController plot;
		_plots.TryGetValue(slotId, out plot);
		return plot;
	}

	/// <summary>Shows or hides the plot of a slot (hidden while a building stands on it).</summary>
	public static void SetVisible(long slotId, bool visible)
	{
		CityPlotController plot = Get(slotId);
		if (plot != null)
		{
			plot.gameObject.SetActive(visible);
		}
	}
}
