// The battle (J17) through the player, and its rules (J25 combat actions, J26 status effects, J27 enemy AI) through
// the game's own classes.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BattleTests
{
	// A run of three heroes in the first room of a dungeon, saved as the game saves it in the inventory (room
	// overview), into the data folder of a player run: the party enters the battle room from there after Continue.
	// Praying heroes hold a prayer that heals the party in their first hand.
	static void SaveDungeonRun(string dataPath, bool nearlyDead, bool praying, params GameEnums.eHeroesClasses[] classes)
	{
		DebugUtil.LoadAll();
		SaveManager.Initialize();
		GameState.CreateSaveData(SaveData.eCampaigns.Campaign1);
		foreach (GameEnums.eHeroesClasses heroClass in classes)
			GameState.CurrentRun.Heroes.Add(GameState.CreateProfile(GameState.CreateLoadout(heroClass)));
		foreach (HeroProfile hero in GameState.CurrentRun.Heroes)
		{
			hero.Health = nearlyDead ? 1 : -1;
			hero.ActiveEquipment[0] = praying ? ItemFactory.CreateActive(ActiveItems.eItemActiveClasses.Prayer_Mercy) : null;
		}
		GameState.CurrentRun.SetPendingEncounter(new DungeonSequence(DungeonRegistry.eDungeons.AncientTemple));
		GameState.CurrentRun.CurrentRoom = DialogSlot.Slot0;
		if (dataPath == null)
			return;
		ScreenBase.CurrentScene = eScenes.eSceneInventory;
		SaveManager.SaveStats();
		PlayerRun.CopySaves(SaveManager.GetDataDirectory(), dataPath);
		ScreenBase.CurrentScene = eScenes.COUNT;
		GameState.Reset();
	}

	const string EnterBattle = "wait 6;press EventCheckboxEnglish;press EventButtonLanguageOk;wait 2;press EventButtonContinue;wait 3;"
		+ "press EventButtonRoomOverviewEnterRoom;wait 3;";

	// Each hero in turn uses its first item on the first enemy; an achievement popup is closed.
	static string Fight(int rounds)
	{
		string commands = "";
		for (int i = 0; i < rounds; i++)
			foreach (int slot in new[] { 0, 4, 8 })
				commands += "click v_ItemSlots[" + slot + "]/v_Prefab_ItemActive(Clone)/Button;press EventClose v_Popup_Achievement;wait 0.5;";
		return commands;
	}

	[Fact]
	public void PartyEntersBattleRoomFightsAndWinsOrFalls()
	{
		var win = new PlayerRun();
		SaveDungeonRun(win.DataPath, false, false, GameEnums.eHeroesClasses.Barbarian, GameEnums.eHeroesClasses.Barbarian, GameEnums.eHeroesClasses.Barbarian);
		string screen = win.Play(EnterBattle + Fight(1) + "show;press EventButtonSaveAndExit;wait 3;press EventButtonContinue;wait 3;show;"
			+ Fight(14) + "wait 10;show");
		Assert.DoesNotContain("error ", screen);
		Assert.Contains("scene SceneBattle", screen);
		// the log: a hero's fist on an enemy, an enemy's skill on a hero; a hero was hit
		Assert.Matches("v_LogScreen/v_Textbox: Turn \\d+ -+\\\\n.* used Fist: [^\\\\]*\\\\n    \\|> .* -\\d+ HP", screen);
		Assert.Matches("v_HeroDisplays\\[\\d\\]: [^\\\\]*\\\\n[^\\\\]*\\\\n([0-9]|[1-9][0-9]|10[0-7])/108", screen);
		// after Continue the battle goes on where it was saved: the earlier turns are kept as placeholders
		Assert.Matches("text v_LogScreen/v_Textbox: Turn \\d+ -+\\\\nEarlier turns", screen);
		Assert.StartsWith("scene SceneInventory", screen.Substring(screen.LastIndexOf("scene ")));

		var fall = new PlayerRun();
		SaveDungeonRun(fall.DataPath, true, false, GameEnums.eHeroesClasses.Barbarian, GameEnums.eHeroesClasses.Barbarian, GameEnums.eHeroesClasses.Barbarian);
		screen = fall.Play(EnterBattle + Fight(3) + "wait 5;show");
		Assert.DoesNotContain("error ", screen);
		Assert.Contains("scene SceneGraveyard", screen);
		Assert.True(File.Exists(fall.DataFile(PlayerRun.SaveFileName("GraveyardFileName"))));
		Assert.False(File.Exists(fall.DataFile(PlayerRun.SaveFileName("RecordsFileName"))));
	}

	// A Shapeshifter's skill is a placeholder: used, it is re-rolled into another class's skill and acts as that skill.
	[Fact]
	public void ShapeshiftersSkillActsAsTheRolledSkill()
	{
		var r = new PlayerRun();
		SaveDungeonRun(r.DataPath, false, false, GameEnums.eHeroesClasses.Shapeshifter, GameEnums.eHeroesClasses.Shapeshifter, GameEnums.eHeroesClasses.Shapeshifter);
		string screen = r.Play(EnterBattle + "press EventClose v_Popup_Achievement;wait 0.5;show;click v_ItemSlots[2]/v_Prefab_ItemActiveSkill(Clone)/Selector;wait 0.5;show");
		Assert.DoesNotContain("error ", screen);
		Assert.Matches("v_HeroDisplays\\[0\\]: [^\\\\]*\\\\nShapeshifter\\\\n\\d+/\\d+\\\\nChoose an item", screen);
		string name = Regex.Match(screen, "v_HeroDisplays\\[0\\]: ([^\\\\]*)").Groups[1].Value;
		string skill = Regex.Match(screen, "Turn 1 -+\\\\n" + name + " used ([^:]+):").Groups[1].Value;
		Assert.NotEqual("", skill);
		Assert.DoesNotContain("Random", skill);
	}

	// A used skill is refused while it cools down (Rage: 4 of its hero's turns), then it can be used again. The heroes
	// otherwise heal (a prayer), so that the battle lasts.
	[Fact]
	public void UsedSkillCoolsDownForItsTurnsThenComesBack()
	{
		var r = new PlayerRun();
		SaveDungeonRun(r.DataPath, false, true, GameEnums.eHeroesClasses.Barbarian, GameEnums.eHeroesClasses.Barbarian, GameEnums.eHeroesClasses.Barbarian);
		const string close = "press EventClose v_Popup_Achievement;wait 0.5;press EventClose v_Popup_Achievement;wait 0.5;";
		const string rage = "click v_ItemSlots[2]/v_Prefab_ItemActiveSkill(Clone)/Selector;" + close;
		string pray = "";
		foreach (int slot in new[] { 4, 8 })
			pray += "click v_ItemSlots[" + slot + "]/v_Prefab_ItemActive(Clone)/Button;" + close;
		string commands = EnterBattle + close + rage + pray;
		for (int i = 0; i < 4; i++)
			commands += rage + "show;click v_ItemSlots[0]/v_Prefab_ItemActive(Clone)/Button;" + close + pray;
		string[] screens = Regex.Split(r.Play(commands + rage + "show"), "(?=scene )");
		Assert.DoesNotContain("error ", r.Output);
		Assert.Equal(6, screens.Length);
		for (int i = 1; i < 5; i++)
			Assert.Matches("v_HeroDisplays\\[0\\]: [^\\\\]*\\\\n[^\\\\]*\\\\n\\d+/\\d+\\\\nThis item is cooling down", screens[i]);
		Assert.DoesNotContain(" used Rage:", screens[4]);
		Assert.Contains(" used Rage:", screens[5]);
	}

	// In-process: the battle entered from a saved run. The first and third heroes carry two statuses whose ticks kill
	// them when the party's turn begins, after the second hero acts (the enemies are stunned, so that none strikes):
	// the first dies of its second tick, the third of its first. The hero left alive, though it acted, may act again,
	// and each death counts once (J17, J23).
	[Fact]
	public void HeroesKilledByStatusTicksDieOnceAndThePartyActsOn()
	{
		SaveDungeonRun(null, false, false, GameEnums.eHeroesClasses.Barbarian, GameEnums.eHeroesClasses.Barbarian, GameEnums.eHeroesClasses.Barbarian);
		ScreenBase.CurrentScene = eScenes.eSceneInventory;
		SaveManager.SaveStats();
		var session = new PlayerSession("SceneTitleMenu");
		foreach (string command in (EnterBattle + "press EventClose v_Popup_Achievement;wait 0.5").Split(';'))
			session.Execute(command);
		CharacterHero[] heroes = ((BattleLogic)Object.FindObjectsOfType(typeof(BattleLogic))[0]).heroes;
		foreach (CharacterEnemy enemy in Object.FindObjectsOfType(typeof(CharacterEnemy)))
			enemy.ApplyStatusEffect(eStatusEffects.Stunned);
		foreach (int i in new[] { 0, 2 })
		{
			heroes[i].SetHealth(i == 0 ? 2 : 1);
			heroes[i].ApplyStatusEffect(eStatusEffects.Bleeding);
			heroes[i].ApplyStatusEffect(eStatusEffects.Burning);
		}
		session.Execute("click v_ItemSlots[4]/v_Prefab_ItemActive(Clone)/Button");
		Assert.True(heroes[1].CanSelect());
		Assert.Contains("Choose an item", string.Join("\n", session.ScreenLines()));
		foreach (int i in new[] { 0, 2 })
		{
			Assert.False(heroes[i].IsAlive());
			Assert.Equal(1, (int)heroes[i].GetData().DeathCount);
		}
		GameState.Reset();
	}

	// In-process: a scene's prefabs (PrefabManager), enemies spawned from the enemy prefab as the battle does.
	static CharacterEnemy Enemy(MonsterDatabase.MonsterId id)
	{
		CharacterEnemy enemy = PrefabManager.Spawn(PrefabManager.pPrefabManagerGlobalInstance.v_Prefab_Enemy).GetComponent<CharacterEnemy>();
		enemy.SetUpEnemy(id);
		return enemy;
	}

	static MonsterDatabase.MonsterId FindMonster(System.Func<Monster, bool> test)
	{
		for (var id = (MonsterDatabase.MonsterId)1; id < MonsterDatabase.MonsterId.COUNT; id++)
			if (test(MonsterDatabase.GetMonster(id)))
				return id;
		throw new System.Exception("no such monster");
	}

	static Skill Attack(ActivationInfo range, eElements element, params StatusEffectEntry[] parts)
	{
		var skill = new Skill("Test") { Category = range, DamageType = eDamageTypes.Magical, Element = element, Power = 20 };
		skill.Parts.AddRange(parts);
		return skill;
	}

	static void StartScene()
	{
		new PlayerSession("SceneTitleMenu");
		DebugUtil.LoadAll();
	}

	[Fact]
	public void DamageFollowsElementRelationDodgeAndCurse()
	{
		StartScene();
		var id = FindMonster(m => m.Element != eElements.Neutral && m.Health >= 50);
		eElements defense = MonsterDatabase.GetMonster(id).Element;
		eElements strong = (eElements)(((int)defense + 2) % 4 + 1);   // the element one step before the defender's
		Assert.Equal(eElementRelations.Strong, GameState.GetElementRelation(strong, defense));

		CharacterEnemy attacker = Enemy(id), target = Enemy(id);
		EffectRecord neutral = Attack(ActivationInfo.One, eElements.Neutral).GetView().Execute(attacker, new List<Character> { target }).Results[0];
		int health = (int)target.GetHealth();
		EffectRecord hit = Attack(ActivationInfo.One, strong).GetView().Execute(attacker, new List<Character> { target }).Results[0];
		Assert.Equal(eElementRelations.Strong, hit.ElementRelation);
		Assert.Equal(GameUtils.RoundToInt(1.5f * (int)neutral.Amount), (int)hit.Amount);
		Assert.Equal(health - (int)hit.Amount, (int)target.GetHealth());
		EffectRecord absorbed = Attack(ActivationInfo.One, defense).GetView().Execute(attacker, new List<Character> { target }).Results[0];
		Assert.Equal(eElementRelations.Absorb, absorbed.ElementRelation);
		Assert.Equal(1, (int)absorbed.Amount);

		// concealed: half the attacks miss (the target); cursed: half fail (the source)
		target.RestoreFullHealth();
		target.ApplyStatusEffect(eStatusEffects.Concealed);
		attacker.ApplyStatusEffect(eStatusEffects.Cursed);
		var outcomes = new List<EffectRecord.eOutcomeModes>();
		for (int i = 0; i < 20; i++)
		{
			target.RestoreFullHealth();
			outcomes.Add(Attack(ActivationInfo.One, eElements.Neutral).GetView().Execute(attacker, new List<Character> { target }).Results[0].Outcome);
		}
		Assert.Equal(10, outcomes.FindAll(o => o == EffectRecord.eOutcomeModes.FailBySource).Count);
		Assert.Equal(5, outcomes.FindAll(o => o == EffectRecord.eOutcomeModes.FailByTarget).Count);
	}

	[Fact]
	public void StatusInflictedResistedTicksAndExpires()
	{
		StartScene();
		var immuneId = FindMonster(m => m.StatusEffects.Count > 0);
		eStatusEffects effect = MonsterDatabase.GetMonster(immuneId).StatusEffects[0];
		var openId = FindMonster(m => !m.StatusEffects.Contains(effect) && !m.StatusEffects.Contains(eStatusEffects.Burning) && m.Health >= 50);
		CharacterEnemy attacker = Enemy(openId), open = Enemy(openId), immune = Enemy(immuneId);
		Skill skill = Attack(ActivationInfo.All, eElements.Neutral, new StatusEffectEntry(effect, 100));
		EffectBatch batch = skill.GetView().Execute(attacker, new List<Character> { open, immune });
		Assert.Equal(new[] { effect }, batch.Results[0].AddedEffects);
		Assert.True(open.HasStatusEffect(effect));
		Assert.Equal(new[] { effect }, batch.Results[1].ImmuneEffects);
		Assert.False(immune.HasStatusEffect(effect));

		// burning hurts when it starts, each turn and when it ends, then it is gone
		open = Enemy(openId);
		open.ApplyStatusEffect(eStatusEffects.Burning);
		int perTick = GameUtils.RoundToInt((float)GameBalance.RawRate * 4), ticks = 0;
		while (open.HasStatusEffect(eStatusEffects.Burning))
		{
			Assert.Equal(perTick, (int)open.StatusEffects[0].Tick().Amount);
			ticks++;
		}
		Assert.Equal(StatusDatabase.GetEffect(eStatusEffects.Burning).Duration + 1, ticks);
		Assert.Equal(open.GetMaxHealth() - ticks * perTick, (int)open.GetHealth());

		// modifiers: soft lowers the physical defense, blessed raises the damage
		int attack = open.GetBasePhysicalDefense();
		open.ApplyStatusEffect(eStatusEffects.Soft);
		open.ApplyStatusEffect(eStatusEffects.Blessed);
		Assert.Equal(attack + GameUtils.RoundToInt(-0.75f * attack), (int)open.GetEffectivePhysicalDefense());
		Assert.Equal(0.25f, (float)open.GetTotalAttackModifier());
	}

	[Fact]
	public void EnemiesActInTurnOnTargetsOfTheSkillsRange()
	{
		StartScene();
		SaveDungeonRun(null, false, false, GameEnums.eHeroesClasses.Barbarian, GameEnums.eHeroesClasses.Barbarian, GameEnums.eHeroesClasses.Barbarian);
		var heroes = new List<CharacterHero>();
		for (int i = 0; i < 3; i++)
			heroes.Add(GameState.SpawnHero(GameState.CurrentRun.Heroes[i], i, true));
		var id = FindMonster(m => m.Skills.Count > 0);
		var enemies = new List<CharacterEnemy> { Enemy(id), Enemy(id), Enemy(id) };
		var tracker = new EnemyTargetTracker();
		List<Skill> skills = MonsterDatabase.GetMonster(id).Skills;
		var ranges = new List<ActivationInfo>();
		foreach (Skill skill in skills)
			ranges.Add(skill.Category);
		try
		{
			CharacterEnemy foe = null;
			CombatAction action = null;
			List<Character> targets = null;
			var expected = new Dictionary<ActivationInfo, List<Character>>
			{
				{ ActivationInfo.OneAndTwo, new List<Character> { heroes[0], heroes[1] } },
				{ ActivationInfo.All, new List<Character>(heroes) },
				{ ActivationInfo.Beam, new List<Character>(enemies) },
			};
			int turn = 0;
			foreach (var range in expected)
			{
				skills.ForEach(s => s.Category = range.Key);
				tracker.ChooseTargets(heroes, enemies, ref foe, ref action, ref targets);
				Assert.Same(enemies[turn++ % 3], foe);
				Assert.Equal(range.Value, targets);
			}
			skills.ForEach(s => s.Category = ActivationInfo.Self);
			tracker.ChooseTargets(heroes, enemies, ref foe, ref action, ref targets);
			Assert.Same(enemies[0], foe);
			Assert.Equal(new List<Character> { foe }, targets);
			skills.ForEach(s => s.Category = ActivationInfo.OneToTwo);
			tracker.ChooseTargets(heroes, enemies, ref foe, ref action, ref targets);
			Assert.Contains(targets[0], new[] { heroes[0], heroes[1] });

			// a confused enemy takes the enemies' turn and does nothing
			enemies[2].ApplyStatusEffect(eStatusEffects.Confused);
			tracker.ChooseTargets(heroes, enemies, ref foe, ref action, ref targets);
			Assert.Same(enemies[2], foe);
			Assert.Null(action);
		}
		finally
		{
			for (int i = 0; i < skills.Count; i++)
				skills[i].Category = ranges[i];
			GameState.Reset();
		}
	}
}
