/*
 * On an NGUI click, equips a random item from the first item database on the assigned equipment.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		// Do nothing if equipment is not assigned.
		if (equipment == null) return;

		// Do nothing if no items are defined.
		var list = InvDatabase.list[0].items;
		if (list.Count == 0) return;

		int maxQuality = 12;

		// Random item
		int index = Random.Range(0, list.Count);
		// The list index also serves as the item's ID passed to InvGameItem.
		InvBaseItem template = list[index];

		// Create an item instance and assign its quality and item level randomly
		InvGameItem item = new InvGameItem(index, template);
		// Quality ranges from 0 to 11, since the integer maximum is exclusive.
		item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
		item.itemLevel = NGUITools.RandomRange(template.minItemLevel, template.maxItemLevel);

		// Equip this item
		equipment.Equip(item);
	}
}
