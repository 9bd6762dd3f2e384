/*
 * Holds one item definition per eItemActiveClasses value. Load fills the table in enum order from
 * an EncryptedReader, and lookups find an entry by casting the enum to a list index. The family of
 * each class (weapon, spell, prayer, unique or skill) comes from the text before the first
 * underscore of its enum name. Load uses that family to choose which subclass to build, and the
 * name lookup uses it to choose which subclass to cast to. Load must run before GetItem,
 * GetItemName or GetSpellElement, because the table is null until then.
 */
using System.Collections.Generic;
using Extensions;

public static class ActiveItems
{	
	/// <summary>
	/// Order matters here. Load reads one record per value in this order and stores it at the
	/// value's integer index, so inserting or reordering values changes which record each class
	/// receives. The prefix before the first underscore selects the item family. COUNT is the table
	/// size, not a class.
	/// </summary>
	public enum eItemActiveClasses
	{
		Weapon_Axe,
		Weapon_Bow,
		Weapon_Claw,
		Weapon_Crossbow,
		Weapon_Mace,
		Weapon_Spear,
		Weapon_Shield,
		Weapon_Sword,
		Spell_Blaze,
		Spell_SummonZombie,
		Spell_AcidRain,
		Spell_Pestilence,
		Spell_BloodDagger,
		Spell_Fireball,
		Spell_MetalSpikes,
		Spell_Icicle,
		Spell_IceStrike,
		Spell_Landslide,
		Spell_Lightning,
		Spell_Thunderbolt,
		Prayer_Redemption,
		Prayer_Shelter,
		Prayer_Devotion,
		Prayer_Palladium,
		Prayer_Favour,
		Prayer_Mercy,
		Prayer_Abatement,
		Prayer_Vita,
		Unique_Bone,
		Unique_BoneSword,
		Unique_BreakStunned,
		Unique_CatPaw,
		Unique_FireCrossbow,
		Unique_BlueBalls,
		Unique_RandoomClaw,
		Unique_Fist,
		Unique_GoldenRing,
		Unique_ManaDrum,
		Unique_TentacleWhip,
		Unique_SkullMace,
		Unique_Necronomicon,
		Unique_Mortar,
		Unique_DeathScythe,
		Unique_BishopStaff,
		Unique_Falchion,
		Unique_MoonHarp,
		Unique_Portrait,
		Unique_MegaClub,
		Unique_RataTooth,
		Unique_LesovikKnife,
		Unique_Pitchfork,
		Unique_WaterCrossbow,
		Unique_TerraStaff,
		Unique_ShroomSword,
		Unique_ZombieHand,
		Unique_Taser,
		Skill_Alchemist_1_RedPotion,
		Skill_Alchemist_2_GreenPotion,
		Skill_Adventurer_1_Heal,
		Skill_Adventurer_2_Spell,
		Skill_Aeromancer_1_Storm,
		Skill_Aeromancer_2_Rain,
		Skill_Rogue_1_Backstab,
		Skill_Rogue_2_Cloak,
		Skill_Barbarian_1_Rage,
		Skill_Barbarian_2_Rampage,
		Skill_Bard_1_GreenSong,
		Skill_Bard_2_PinkSong,
		Skill_Brewmaster_1_Oktoberfest,
		Skill_Brewmaster_2_Barrel,
		Skill_Assassin_1_HiddenDagger,
		Skill_Assassin_2_SmokeBomb,
		Skill_DwarfWarrior_1_Bulwark,
		Skill_DwarfWarrior_2_ArmorTraining,
		Skill_Enchantress_1_Protection,
		Skill_Enchantress_2_Dispel,
		Skill_Gadgeteer_1_Reinforce,
		Skill_Gadgeteer_2_Invention,
		Skill_Halfling_1_MultiArrow,
		Skill_Halfling_2_BowTraining,
		Skill_Herbalist_1_Medicate,
		Skill_Herbalist_2_Peace,
		Skill_Huntsman_1_Tranquilize,
		Skill_Huntsman_2_Poisonbolt,
		Skill_Paladin_1_Holyrage,
		Skill_Paladin_2_Smite,
		Skill_Geomancer_1_Rockdrop,
		Skill_Geomancer_2_Multirock,
		Skill_Hammerphant_1_Hammertime,
		Skill_Hammerphant_2_Megaquake,
		Skill_Lich_1_Darkbeam,
		Skill_Lich_2_Redgate,
		Skill_Skyguardian_1_Trickycut,
		Skill_Skyguardian_2_Bladedance,
		Skill_Undying_1_Resurrection,
		Skill_Undying_2_PinkShield,
		Skill_Wolfrider_1_Wolfbite,
		Skill_Wolfrider_2_Wolfcharge,
		Skill_Warmage_1_BlueFlame,
		Skill_Warmage_2_MagicWeapon,
		Skill_Psionic_1_Confusion,
		Skill_Psionic_2_GreatConfusion,
		Skill_Pirate_1_Cannonball,
		Skill_Pirate_2_Parrot,
		Skill_Plaguebringer_1_Miasma,
		Skill_Plaguebringer_2_Infection,
		Skill_Priest_1_Blessing,
		Skill_Priest_2_Miracle,
		Skill_Shadowmancer_1_Dexter,
		Skill_Shadowmancer_2_Conceal,
		Skill_Shapeshifter_1_RandomOne,
		Skill_Shapeshifter_2_RandomTwo,
		Skill_Warrioress_1_Warchant,
		Skill_Warrioress_2_Pierce,
		Skill_Witch_1_Curse,
		Skill_Witch_2_Hex,
		COUNT
	}

	/// <summary>
	/// Indexed by (int)eItemActiveClasses. It is null until Load runs and then holds one entry per
	/// class.
	/// </summary>
	private static List<ActiveItemData> _classes = null;

	/// <summary>
	/// Scans every value from 0 to COUNT-1 and keeps those whose prefix matches, so results come
	/// out in enum order. For example, Prayer yields the eight Prayer_ classes from Redemption to
	/// Vita. It works without Load because it only inspects enum names.
	/// </summary>
	public static List<eItemActiveClasses> GetClassesOfType(eItemActiveTypes a_type)
	{
		List<eItemActiveClasses> ret = new List<eItemActiveClasses>();

		for(int i = 0; i < (int)eItemActiveClasses.COUNT; i++)
		{
			eItemActiveClasses type = (eItemActiveClasses)i;

			if(GetActiveItemType(type) == a_type)
				ret.Add(type);
		}

		return ret;
	}

	public static eItemActiveTypes GetActiveItemType(eItemActiveClasses a_class)
	{
		// Example: Skill_Bard_1_GreenSong splits to "Skill", which maps to Skill below.
		string str = a_class.ToString().Split('_')[0];
		
		if(str.StartsWith("Spell"))	return eItemActiveTypes.Spell;
		if(str.StartsWith("Prayer"))	return eItemActiveTypes.Prayer;
		if(str.StartsWith("Unique"))	return eItemActiveTypes.Unique;
		if(str.StartsWith("Skill"))	 	return eItemActiveTypes.Skill;
		if(str.StartsWith("Weapon"))	return eItemActiveTypes.Weapon;
		
		// Any prefix not listed above falls back to Weapon.
		return eItemActiveTypes.Weapon;
	}

	/// <summary>
	/// Casts the stored entry to SpellItem, so a class whose entry is not a SpellItem throws
	/// InvalidCastException. Load builds SpellItem only for Spell_ classes.
	/// </summary>
	public static eElements GetSpellElement(eItemActiveClasses a_class)
	{
		return ((SpellItem)GetItem(a_class)).Element;
	}

	public static string GetItemName(eItemActiveClasses a_class)
	{
		string str = string.Empty;

		// Values outside 0..COUNT-1 skip the lookup and return an empty string.
		if((int)a_class >= 0)
		{
			if((int)a_class < (int)eItemActiveClasses.COUNT)
			{
				ActiveItemData item = GetItem(a_class);

				switch(GetActiveItemType(a_class))
				{
					case eItemActiveTypes.Weapon:
						// Weapons keep a list of names, and the first one is used.
						str = ComponentExtensions.First<string>(((WeaponItem)item).Names);
						break;
					case eItemActiveTypes.Spell:
						str = ((SpellItem)item).Name;
						break;
					case eItemActiveTypes.Prayer:
						str = ((PrayerItem)item).Name;
						break;
					case eItemActiveTypes.Unique:
						str = ((UniqueItem)item).Name;
						break;
					case eItemActiveTypes.Skill:
						str = ((SkillItem)item).Name;
						break;
				}
			}
		}

		// A name containing an asterisk loses its first two characters, so "* Bow" becomes "Bow".
		if(str.Contains("*"))
			str = str.Substring(2);

		return str;
	}

	/// <summary>
	/// Indexes the table directly, so it throws if Load has not run or if the value is outside
	/// 0..COUNT-1.
	/// </summary>
	public static ActiveItemData GetItem(eItemActiveClasses a_class)
	{
		return _classes[(int)a_class];
	}

	/// <summary>
	/// Reads COUNT records in enum order. The field order inside each record must match the stream
	/// exactly, since nothing marks where a record ends.
	/// </summary>
	public static void Load(EncryptedReader a_reader)
	{
		// Pre-filled with nulls so the loop below can assign each entry by index.
		_classes = new List<ActiveItemData>();
		for(int i = 0; i < (int)eItemActiveClasses.COUNT; i++)
			_classes.Add(null);

		for(int i = 0; i < (int)eItemActiveClasses.COUNT; i++)
		{
			eItemActiveClasses activeClass = (eItemActiveClasses)i;
			// The leading string of each record is read and discarded so the stream stays aligned.
			a_reader.ReadString();
			
			ActivationInfo range = a_reader.ReadEnum<ActivationInfo>();
			int maxUses = a_reader.ReadInt();
			// Each item has four cooldown values, which are passed together to SetCooldown.
			int[] cooldowns = new int[]{ a_reader.ReadInt(), a_reader.ReadInt(), a_reader.ReadInt(), a_reader.ReadInt() };
			ActiveItemData item = null;
			
			// Family-specific fields follow the shared ones. Spells add an element, uniques add a
			// damage type and an element, and skills add a damage type and Luck. Every family
			// except weapons then reads its own effects.
			switch(GetActiveItemType(activeClass))
			{
				case eItemActiveTypes.Weapon:
					WeaponItem itemWeapon = new WeaponItem(activeClass);
					item = itemWeapon;
					break;
				case eItemActiveTypes.Spell:
					SpellItem itemSpell = new SpellItem(activeClass);
					item = itemSpell;
					itemSpell.Element = a_reader.ReadEnum<eElements>();
					itemSpell.ReadEffects(a_reader);
					break;
				case eItemActiveTypes.Prayer:
					PrayerItem itemPrayer = new PrayerItem(activeClass);
					item = itemPrayer;
					itemPrayer.ReadEffects(a_reader);
					break;
				case eItemActiveTypes.Unique:
					UniqueItem itemUnique = new UniqueItem(activeClass);
					item = itemUnique;
					itemUnique.DamageType = a_reader.ReadEnum<eDamageTypes>();
					itemUnique.Element = a_reader.ReadEnum<eElements>();
					itemUnique.ReadEffects(a_reader);
					break;
				case eItemActiveTypes.Skill:
					SkillItem itemSkill = new SkillItem(activeClass);
					item = itemSkill;
					itemSkill.DamageType = a_reader.ReadEnum<eDamageTypes>();
					itemSkill.Luck = a_reader.ReadInt();
					itemSkill.ReadEffects(a_reader);
					break;
			}
			
			item.Range = range;
			item.MaxUses = maxUses;
			item.SetCooldown(cooldowns);
			
			// Four strings follow in order: an impact type, a sound, a projectile type and another
			// sound. Each is parsed into its enum.
			item.Effects = new EffectSet(
				GameUtils.ParseEnum<EffectTypes.eEffectTypesImpact>(a_reader.ReadString()),
				GameUtils.ParseEnum<EffectTypes.eEffectSounds>(a_reader.ReadString()),
				GameUtils.ParseEnum<EffectTypes.eEffectTypesProjectile>(a_reader.ReadString()),
				GameUtils.ParseEnum<EffectTypes.eEffectSounds>(a_reader.ReadString()),
				-1.0f);
			
			// Weapons read a list of localized names. Every other family reads a single name
			// through NamedItem, so those subclasses must derive from NamedItem for the cast to
			// succeed.
			if(GetActiveItemType(activeClass) == eItemActiveTypes.Weapon)
				((WeaponItem)item).Names = SaveManager.ReadLocalizedStrings(a_reader);
			else
				((NamedItem)item).Name = SaveManager.ReadLocalizedString(a_reader);
			
			item.Caption = SaveManager.ReadLocalizedString(a_reader);
			
			_classes[(int)activeClass] = item;
		}
	}
}
