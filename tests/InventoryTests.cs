/*
 * Builds item databases and equipment on bare GameObjects and checks three inventory components.
 * These are equipping a list of ids, equipping a random item on click, and a slot label that shows
 * and swaps its slot's item. Item levels are drawn between each base item's min and max, 5 to 7
 * here.
 */
using System;
using UnityEngine;
using Xunit;

// The inventory examples of src/ on the inventory stand-in: equipping by id, a random item on click, an equipment slot.
public class InventoryTests : EngineFixture
{
	static InvBaseItem Item(int id16, string name, InvBaseItem.Slot slot)
	{
		return new InvBaseItem { id16 = id16, name = name, slot = slot, minItemLevel = 5, maxItemLevel = 7 };
	}

	static InvDatabase Database(params InvBaseItem[] items)
	{
		var db = new GameObject("Database").AddComponent<InvDatabase>();
		// The database id fills the high 16 bits of a full item id and the item's id16 the low 16,
		// so 1 << 16 | 2 is 65538 for the sword.
		db.databaseID = 1;
		db.items.AddRange(items);
		return db;
	}

	static void AssertRolled(InvGameItem item, string name)
	{
		Assert.Equal(name, item.baseItem.name);
		Assert.True(Enum.IsDefined(typeof(InvGameItem.Quality), item.quality));
		Assert.InRange(item.itemLevel, 5, 7);
	}

	[Fact]
	public void EquipItems_EquipsEveryKnownIdThenRemovesItself()
	{
		Database(Item(2, "Sword", InvBaseItem.Slot.Weapon), Item(3, "Shield", InvBaseItem.Slot.Shield));
		var hero = new GameObject("Hero");
		// The third id, 65545, matches no item, so it is logged as unresolved and skipped.
		hero.AddComponent<EquipItems>().itemIDs = new[] { 1 << 16 | 2, 1 << 16 | 3, 1 << 16 | 9 };
		// One frame lets the component equip the items, add InvEquipment to the hero and remove
		// itself.
		Frames(1);
		var equipment = hero.GetComponent<InvEquipment>();
		AssertRolled(equipment.GetItem(InvBaseItem.Slot.Weapon), "Sword");
		AssertRolled(equipment.GetItem(InvBaseItem.Slot.Shield), "Shield");
		Assert.Contains("Can't resolve the item ID of " + (1 << 16 | 9), Out.ToString());
		Assert.Null(hero.GetComponent<EquipItems>());
	}

	[Fact]
	public void EquipRandomItem_EquipsAnItemOfTheFirstDatabaseOnClick()
	{
		var db = Database();
		var equipment = new GameObject("Hero").AddComponent<InvEquipment>();
		var button = new GameObject("Button").AddComponent<EquipRandomItem>();
		UICamera.Click(button.gameObject);          // no equipment: nothing
		button.equipment = equipment;
		// With equipment set but an empty database, a click still equips nothing.
		UICamera.Click(button.gameObject);          // no items: nothing
		Assert.Null(equipment.GetItem(InvBaseItem.Slot.Weapon));
		db.items.Add(Item(4, "Axe", InvBaseItem.Slot.Weapon));
		UICamera.Click(button.gameObject);
		var axe = equipment.GetItem(InvBaseItem.Slot.Weapon);
		AssertRolled(axe, "Axe");
		Assert.Equal(0, axe.id);                    // the index in the list
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void UIEquipmentSlot_ShowsAndSwapsTheItemOfItsSlot()
	{
		var equipment = new GameObject("Hero").AddComponent<InvEquipment>();
		var sword = new InvGameItem(7, Item(7, "Sword", InvBaseItem.Slot.Weapon));
		equipment.Equip(sword);
		var go = new GameObject("Weapon Slot");
		var slot = go.AddComponent<UIEquipmentSlot>();
		slot.label = go.AddComponent<UILabel>();
		slot.equipment = equipment;
		slot.slot = InvBaseItem.Slot.Weapon;
		var unbound = new GameObject("Unbound Slot").AddComponent<UIEquipmentSlot>();
		unbound.label = unbound.gameObject.AddComponent<UILabel>();
		unbound.label.text = "stale";
		// After a frame, each slot shows its item's name, and a slot without equipment clears its
		// stale text to "".
		Frames(1);
		Assert.Equal(sword.name, slot.label.text);
		Assert.Equal("", unbound.label.text);
		// A click moves the equipped item onto the cursor, emptying the slot and its label.
		UICamera.Click(go);                         // the cursor takes the sword
		Frames(1);
		Assert.Null(equipment.GetItem(InvBaseItem.Slot.Weapon));
		Assert.Equal("", slot.label.text);
		// A click on the unbound slot leaves the cursor holding the sword, so the next click on
		// the weapon slot puts that same sword back.
		UICamera.Click(unbound.gameObject);         // no equipment: the cursor keeps it
		UICamera.Click(go);
		Frames(1);
		Assert.Same(sword, equipment.GetItem(InvBaseItem.Slot.Weapon));
		Assert.Equal(sword.name, slot.label.text);
	}
}
