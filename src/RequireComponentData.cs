using System.Collections.Generic;

/// <summary>
/// What an action costs, one element per requirement, for UICompnent.RequireComponent. bagType
/// picks the forge queue of the hero's or the dragon knight's bag.
/// </summary>
public class RequireComponentData : IComponentData
{
	public enum Requirement
	{
		QUEUE,
		STEEL,
		ITEM,
		ESSENCE
	}

	/// <summary>
	/// One requirement: how much is needed (value) of what; internalId names the item for ITEM.
	/// With showOwn the row shows what the player holds next to it, else it is shown as short.
	/// </summary>
	public class RequireElement
	{
		public Requirement requirement;
		public long value;
		public long internalId;
		public bool showOwn;

		public RequireElement(Requirement requirement, long value, long internalId, bool showOwn)
		{
			this.requirement = requirement;
			this.value = value;
			this.internalId = internalId;
			this.showOwn = showOwn;
		}
	}

	public BagType bagType;
	public List<RequireElement> elements;

	public RequireComponentData(BagType bagType, List<RequireElement> elements)
	{
		this.bagType = bagType;
		this.elements = elements;
	}

	/// <summary>
	/// How much of the element's need the player holds.
	/// </summary>
	public long GetOwn(RequireElement element)
	{
		switch (element.requirement)
		{
			case Requirement.QUEUE:
				return EquipmentManager.Instance.GetOwnForgeQueue(bagType);
			case Requirement.STEEL:
				return PlayerData.inst.playerCityData.steel;
			case Requirement.ITEM:
				return ItemBag.Instance.GetItemCount(element.internalId);
			default:
				return PlayerData.inst.userData.EmblemEssence;
		}
	}
}
