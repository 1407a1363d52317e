/*
 * Builds one row per requirement under the grid by cloning a template, with the icon loaded
 * through BuilderFactory and NGUI colour markup in the label. Clear releases each row's icon and
 * destroys the rows; Init calls it first and Dispose calls it too. Init expects data to be a
 * RequireComponentData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UICompnent
{
	/// <summary>
	/// Lists the requirements of a RequireComponentData, one row per element built from
	/// rowTemplate: the icon, and "own/need" (red when short) or just the need in red when the
	/// element does not show what is held.
	/// </summary>
	public class RequireComponent : ComponentRenderBase
	{
		public GameObject rowTemplate;
		public UIGrid grid;

		private const string QUEUE_ICON = "Texture/Equipment/icon_forge_queue";
		private const string STEEL_ICON = "Texture/Resources/icon_steel";
		private const string ESSENCE_ICON = "Texture/Dragon/icon_emblem_essence";

		/// <summary>
		/// The rows built by the last Init, kept so that Clear can release and destroy them.
		/// </summary>
		private List<GameObject> _rows = new List<GameObject>();

		public override void Init()
		{
			Clear();
			RequireComponentData param = data as RequireComponentData;
			// The template itself stays hidden; only its clones are shown.
			rowTemplate.SetActive(false);
			for (int i = 0; i < param.elements.Count; i++)
			{
				RequireComponentData.RequireElement element = param.elements[i];
				GameObject row = NGUITools.AddChild(grid.gameObject, rowTemplate);
				row.SetActive(true);
				UITexture icon = row.GetComponentInChildren<UITexture>();
				UILabel label = row.GetComponentInChildren<UILabel>();
				BuilderFactory.Instance.Build(icon, GetIconPath(element), null, true, false, true);
				if (element.showOwn)
				{
					long own = param.GetOwn(element);
					string ownText = Utils.FormatThousands(own.ToString());
					// Only a shortfall is red: own 500 against a need of 1200 turns the 500 red,
					// while an own equal to the need stays plain.
					if (own < element.value)
						ownText = "[FF0000]" + ownText + "[-]";
					label.text = ownText + "/" + Utils.FormatThousands(element.value.ToString());
				}
				else
				{
					label.text = "[FF0000]" + Utils.FormatThousands(element.value.ToString()) + "[-]";
				}
				_rows.Add(row);
			}
			// Lays the rows out once, after all of them have been added.
			grid.Reposition();
		}

		public override void Dispose()
		{
			Clear();
			base.Dispose();
		}

		private string GetIconPath(RequireComponentData.RequireElement element)
		{
			switch (element.requirement)
			{
				case RequireComponentData.Requirement.QUEUE:
					return QUEUE_ICON;
				case RequireComponentData.Requirement.STEEL:
					return STEEL_ICON;
				case RequireComponentData.Requirement.ITEM:
					return ConfigManager.inst.DB_Items.GetItem(element.internalId).ImagePath;
				// Any other requirement gets the essence icon.
				default:
					return ESSENCE_ICON;
			}
		}

		private void Clear()
		{
			for (int i = 0; i < _rows.Count; i++)
			{
				BuilderFactory.Instance.Release(_rows[i].GetComponentInChildren<UITexture>());
				Object.Destroy(_rows[i]);
			}
			_rows.Clear();
		}
	}
}
