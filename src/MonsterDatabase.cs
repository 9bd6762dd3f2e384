/*
 * Builds a static table of monsters from a sequential encrypted stream and serves lookups by
 * MonsterId. Load must run before GetMonster, because the list stays null until then. Records are
 * read in enum order from id 1 to COUNT-1, and each reads its fields in a fixed sequence. The
 * stream layout and the MonsterId order must therefore stay in step: inserting, removing or
 * reordering an enum value shifts every later record onto the wrong id.
 */
using System.Collections.Generic;

public class MonsterDatabase
{
	private static List<Monster> pMonsters = null;

	/// <summary>
	/// The id's integer value is the list index, so None returns the null placeholder left in slot
	/// 0.
	/// </summary>
	public static Monster GetMonster(MonsterId inId)
	{
		return pMonsters[(int)inId];
	}

	public static void Load(EncryptedReader inReader)
	{
		// Pre-filling with COUNT nulls makes pMonsters[(int)id] valid for every id before any
		// record is assigned. Calling Load again discards the previous table.
		pMonsters = new List<Monster>();
		for (int i = 0; i < (int)MonsterId.COUNT; i++) {
			pMonsters.Add(null);
		}

		// Starts at 1, so None has no record in the stream.
		for (int i = 1; i < (int)MonsterId.COUNT; i++) {
			MonsterId lId = (MonsterId)i;
			// C# evaluates arguments left to right, so the name, the element and the three
			// integers are read in that order.
			Monster lMonster = new Monster(lId, SaveManager.ReadLocalizedString(inReader), inReader.ReadEnum<eElements>(), inReader.ReadInt(), inReader.ReadInt(), inReader.ReadInt());

			// A count-prefixed list: a count of 0 reads nothing more before the drop list.
			int lEffectCount = inReader.ReadInt();
			for (int j = 0; j < lEffectCount; j++) {
				lMonster.StatusEffects.Add(inReader.ReadEnum<eStatusEffects>());
			}

			lMonster.AddDrops(inReader.ReadStringList());

			// Each skill is read as name, category, damage type, element, a count-prefixed list of
			// parts, power, weight, then four effect strings.
			int lSkillCount = inReader.ReadInt();
			for (int j = 0; j < lSkillCount; j++) {
				Skill lSkill = new Skill(SaveManager.ReadLocalizedString(inReader));
				lSkill.Category = inReader.ReadEnum<ActivationInfo>();
				lSkill.DamageType = inReader.ReadEnum<eDamageTypes>();
				lSkill.Element = inReader.ReadEnum<eElements>();

				int lPartCount = inReader.ReadInt();
				for (int k = 0; k < lPartCount; k++) {
					// Within each part the amount comes before the status effect, the reverse of
					// the StatusEffectEntry argument order.
					int lAmount = inReader.ReadInt();
					eStatusEffects lEffect = inReader.ReadEnum<eStatusEffects>();
					lSkill.Parts.Add(new StatusEffectEntry(lEffect, lAmount));
				}

				lSkill.Power = inReader.ReadInt();
				lSkill.Weight = inReader.ReadInt();
				// The four strings are parsed in order as impact, sound, projectile and a second
				// sound. The last argument is always -1.
				lSkill.Effects = new EffectSet(
					GameUtils.ParseEnum<EffectTypes.eEffectTypesImpact>(inReader.ReadString()),
					GameUtils.ParseEnum<EffectTypes.eEffectSounds>(inReader.ReadString()),
					GameUtils.ParseEnum<EffectTypes.eEffectTypesProjectile>(inReader.ReadString()),
					GameUtils.ParseEnum<EffectTypes.eEffectSounds>(inReader.ReadString()),
					-1f);
				lMonster.Skills.Add(lSkill);
			}

			pMonsters[(int)lId] = lMonster;
		}
	}

	#region Enumerations
	/// <summary>
	/// Ordinals are positional, as the trailing numbers mark. Boss ids take slots like any other
	/// monster, and COUNT is the number of slots, one more than the last monster.
	/// </summary>
	public enum MonsterId {
	 	None, // 00
	
		// Arcane Armory (9+Boss)
		ArcaneArmory_DrillGolem,	// 01
		ArcaneArmory_CatBox,
		ArcaneArmory_SteamGolem,
		ArcaneArmory_Mutilator,
		ArcaneArmory_FleshGolem,
		ArcaneArmory_InsaneAlchemist,
		ArcaneArmory_MechaBat,
		ArcaneArmory_SteamTank,
		ArcaneArmory_ArcaneBattleSuit,
		ArcaneArmory_Boss_M_CT_BigTank, // 10
	
		// Haunted Mansion
		HauntedMansion_Ghost,
		HauntedMansion_Banshee,
		HauntedMansion_FlyingEye,
		HauntedMansion_Gargoyle,
		HauntedMansion_Grimoire,
		HauntedMansion_PossessedHero,
		HauntedMansion_Twins,
		HauntedMansion_WereBat,
		HauntedMansion_Slender,
		HauntedMansion_Boss_M_CT_Necrobook, // 20
		HauntedMansion_Boss_H_FR_HandOff,
		HauntedMansion_Boss_H_BK_HandDef,
	
		// The Boneyard (7+Boss)
		TheBoneyard_BloodBat,
		TheBoneyard_BoneSerpent,
		TheBoneyard_Zombie,
		TheBoneyard_FlySwarm,
		TheBoneyard_Lich,
		TheBoneyard_ZomBee,
		TheBoneyard_SkeletonWarrior,
		TheBoneyard_Boss_M_CT_Nargal, // 30
	
		// Cyclopean Pyramid (5+Boss)
		CyclopeanPyramid_Guardian,
		CyclopeanPyramid_Scarab,
		CyclopeanPyramid_Sphinx,
		CyclopeanPyramid_HighPriest,
		CyclopeanPyramid_Mask,
		CyclopeanPyramid_Boss_M_CT_Nyarl, // 36
	
		// Goblin Outpost (6+Boss)
		GoblinOutpost_SpearGob,
		GoblinOutpost_SwordGob,
		GoblinOutpost_PriestGob,
		GoblinOutpost_WolfGob,
		GoblinOutpost_MageGob,
		GoblinOutpost_Troll,
		GoblinOutpost_Boss_M_CT_GobArmy, // 43
	
		// The Old Volcano
		OldVolcano_CrystalImp,
		OldVolcano_FireElemental,
		OldVolcano_FireLizard,
		OldVolcano_FireSnake,
		OldVolcano_FlyingImp,
		OldVolcano_MagicImp,
		OldVolcano_StoneMan,
		OldVolcano_Boss_M_CT_Crystal,
		OldVolcano_Boss_H_FR_Crystalguard1,
		OldVolcano_Boss_H_BK_Crystalguard2, // 53

		// Ancient Temple
		AncientTemple_WitheredHusk,
		AncientTemple_EvilIdol,
		AncientTemple_CrossSacrifice,
		AncientTemple_HollowArmor,
		AncientTemple_ShinySymbol,
		AncientTemple_VaseGhost,
		AncientTemple_CoffinGate,
		AncientTemple_Boss_M_CT_LivingStones, // 61

		// Devils Reef
		DevilsReef_BlueSquid,
		DevilsReef_EyeUrchin,
		DevilsReef_BlueJelly,
		DevilsReef_GreenJelly,
		DevilsReef_RedJelly,
		DevilsReef_Hydra,
		DevilsReef_TridentFrog,
		DevilsReef_PriestFrog,
		DevilsReef_Landshark,
		DevilsReef_Boss_M_CT_GiantCrab,
	
		// Overland
		Overland_BeeSwarm,
		Overland_CatBunch,
		Overland_GreenSnake,
		Overland_HalfZombie,
		Overland_RedPriestGob,
		Overland_TinyBeetle,
		Overland_TrollPriest,
		Overland_ZombieHand,
		Overland_TinyShroom,
		Overland_SkybornBandit,
		Overland_SkybornWarrior,
		Overland_Cultist,
		Overland_Scorpion,
		Overland_Death,
		Overland_Chili,
		Overland_Puppyangler,
		Overland_Plaguey,
		Overland_GreenBandit,
		Overland_TwoFace,
		Overland_Polyp,
		Overland_Carrot,
		Overland_RingGhost,
	
		// Byting Woods (7+Boss)
		BytingWoods_Lesovik,
		BytingWoods_WaterGhost,
		BytingWoods_Frogling,
		BytingWoods_CyclopsTree,
		BytingWoods_BeeWitch,
		BytingWoods_EvilWitch,
		BytingWoods_RottenWitch,
		BytingWoods_Boss_M_CT_Baba,
	
		// Meteoric Crater (6+3Boss)
		Meteorite_ElderHive,
		Meteorite_Eyebot,
		Meteorite_SlimPink,
		Meteorite_Tentacles,
		Meteorite_TriEye,
		Meteorite_Hatchling,
		Meteorite_Boss_M_CT_BigHeart,
		Meteorite_Boss_H_BK_Kodos,
		Meteorite_Boss_H_FR_Kang,
	
		// Space
		Space_ScaleAngel,
		Space_SnakeStone,
		Space_SwordAngel,
		Space_PortalGuy,
		Space_ColorBall,
		Space_BabyGod,
		Space_Boss_M_CT_RedGod,
		Space_Boss_H_BK_YellowGod,
		Space_Boss_H_FR_GreenGod,
	
		// Stormy Peaks (7+Boss)
		StormyPeaks_Goat,
		StormyPeaks_BigCyclops,
		StormyPeaks_ArmourGiant,
		StormyPeaks_AngryCloud,
		StormyPeaks_DarkGiant,
		StormyPeaks_Eagle,
		StormyPeaks_Tornado,
		StormyPeaks_Boss_M_CT_Ratatosk,
	
		// The Sunken City (7+Boss)
		SunkenCity_Firebird,
		SunkenCity_JumpVamp,
		SunkenCity_Frogman,
		SunkenCity_GhostGirl,
		SunkenCity_Terracotta,
		SunkenCity_LionAdept,
		SunkenCity_LionMaster,
		SunkenCity_Boss_M_CT_Geisha,

		/// <summary>
		/// Must remain the final value, because Load uses it both to size the table and to end its
		/// read loop.
		/// </summary>
		COUNT
	}
	#endregion Enumerations
}
