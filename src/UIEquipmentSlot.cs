/*
 * Inventory slot bound to one equipment slot: it displays and replaces the item stored there.
 */
using UnityEngine;

/// <summary>
/// Slot used for the equipment. Items don't need to be added to the player's inventory to get equipped.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	/// <summary>
	/// When this is unset, the slot shows nothing and Replace hands the given item back unchanged.
	/// </summary>
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// Item that should be displayed.
	/// </summary>

	protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

	/// <summary>
	/// Try to replace the existing item with the specified value.
	/// </summary>

	protected override InvGameItem Replace(InvGameItem item) { return (equipment != null) ? equipment.Replace(slot, item) : item; }
}
