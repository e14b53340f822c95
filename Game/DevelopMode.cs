/*
 * Once at start, wakes each active Unit and Pet under this object, then links the player to new
 * character data equipped with the weapon held on its weapon bone.
 */
using UnityEngine;

public class DevelopMode : MonoBehaviour
{
	private void Start ()
	{
		Unit[] units = transform.FindAllInChildren<Unit>(true);

		if (units != null)
		{
			for (int i = 0;i < units.Length;i++)
			{
				// activeSelf checks only each object's own flag, so inactive ones are skipped.
				if (units[i].gameObject.activeSelf)
				{
					units[i].AwakePoolItem();
				}
			}
		}

		Pet[] pets = transform.FindAllInChildren<Pet>(true);

		if (pets != null)
		{
			for (int i = 0;i < pets.Length;i++)
			{
				if (pets[i].gameObject.activeSelf)
				{
					pets[i].AwakePoolItem();
				}
			}
		}
		
		CharacterData data = new CharacterData();

		data.Class = 1024;
		data.Species = 1;
		data.HP = 1;

		Transform weapon = GameMap.Player.weaponBone.GetChild(0);
		
		// The weapon code comes from the name of the bone's first child.
		Item.Code id		= weapon.name.TryParse<Item.Code>();
		ItemSlot weaponSlot	= new ItemSlot();
		
		weaponSlot.Code			= (int)id;
		// Durability is set from the weapon data entry at ATTACK and Option.Bullets.
		weaponSlot.Durability	= (int)id.GetData()[Item.Info.ATTACK, Option.Bullets];
		
		data.equip(Item.Part.WEAPON, weaponSlot);
		
		GameMap.Player.linkData(data, true);
	}

	/// <summary>
	/// Empty, so all setup runs once in Start.
	/// </summary>
	private void Update ()
	{
	}
}
