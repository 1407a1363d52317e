/*
 * Item-use handler that adds nothing to ItemBaseUse; both constructors pass straight through.
 */
using UnityEngine;

public class AllianceRenameUse : ItemBaseUse
{
	public AllianceRenameUse (long id, bool isShopItem = false) : base (id, isShopItem)
	{
	}

	public AllianceRenameUse (string id, bool isShopItem = false) : base (id, isShopItem)
	{
	}
}
