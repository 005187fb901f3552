// Stand-in for NGUI's inventory example: base items, game items, databases, equipment and the clickable item slot.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield }

	public int id16;
	public string name;
	public Slot slot;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

public class InvGameItem
{
	public enum Quality { Junk, Poor, Worn, Common, Fine, Sturdy, Superior, Rare, Enchanted, Epic, Legendary, Mythic }

	readonly int m_ID;
	readonly InvBaseItem m_BaseItem;
	public Quality quality = Quality.Common;
	public int itemLevel = 1;

	public InvGameItem(int id, InvBaseItem bi) { m_ID = id; m_BaseItem = bi; }

	public int id { get { return m_ID; } }
	public InvBaseItem baseItem { get { return m_BaseItem; } }
	public string name { get { return m_BaseItem == null ? null : quality + " " + m_BaseItem.name; } }
}

// Item ids: the database id in the high 16 bits, the item's id16 in the low 16 bits.
public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> s_List = new List<InvDatabase>();

	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	public static InvDatabase[] list
	{
		get { s_List.RemoveAll(d => d == null); return s_List.ToArray(); }
	}

	void OnEnable() { if (!s_List.Contains(this)) s_List.Add(this); }
	void OnDisable() { s_List.Remove(this); }

	public static InvBaseItem FindByID(int id32)
	{
		int dbID = (id32 >> 16) & 0xFFFF, itemID = id32 & 0xFFFF;
		foreach (InvDatabase db in list)
		{
			if (db.databaseID != dbID) continue;
			foreach (InvBaseItem item in db.items) if (item != null && item.id16 == itemID) return item;
		}
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] m_Items = new InvGameItem[System.Enum.GetValues(typeof(InvBaseItem.Slot)).Length];

	// Into the base item's slot; answers what was there (or the item itself if it fits no slot).
	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null) return item;
		return Replace(item.baseItem.slot, item);
	}

	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None) return item;
		if (item != null && (item.baseItem == null || item.baseItem.slot != slot)) return item;
		InvGameItem prev = m_Items[(int)slot];
		m_Items[(int)slot] = item;
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		return slot == InvBaseItem.Slot.None ? null : m_Items[(int)slot];
	}
}

public abstract class UIItemSlot : MonoBehaviour
{
	// The item the cursor holds between clicks.
	static InvGameItem s_Cursor;

	public UILabel label;

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	void OnClick() { s_Cursor = Replace(s_Cursor); }

	void Update()
	{
		if (label == null) return;
		InvGameItem item = observedItem;
		label.text = item != null ? item.name : "";
	}
}
