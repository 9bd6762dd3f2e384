/*
 * A Unity component that runs the reward screen shown after a fight, treasure or event as a
 * per-frame state machine. RollLoot, RollRoomLoot or ShowItemsByName fills the rewards and the
 * item list, and Show starts the animation. Initialize must run before Show because it creates the
 * hero list and timers, and a roll method must run before the experience stage ends because later
 * stages read m_Items. Update then slides the screen in, counts experience and gold up while
 * heroes walk into place, and drops each item and the potions in turn. When m_AutoClose is set,
 * the screen stops in PrepareExit with IsClosing true; otherwise it fades, slides away and hides
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Extensions;

public class LootScreen : MonoBehaviour {
	public enum LootState {
		FadeInBackground,
		IncreaseHeroesEXP,
		ShowTreasure,
		ShowPotions,
		WaitForContinue,
		PrepareExit,
		FadeOutBackground,
		SlideAway,
		COUNT
	}
	/// <summary>
	/// Starting period of the pose-flashing timer. Entering ShowTreasure changes that timer's
	/// period to 0.5 s, and only Initialize builds it again with this value.
	/// </summary>
	public static readonly float FlashInterval = 0.2f;
	private const float FADE_IN_BACKGROUND_DURATION = 0.5f;
	private const float FADE_OUT_BACKGROUND_DURATION = 0.5f;
	private const float LOOT_INCREASE_HEROES_EXP_DURATION = 3.0f;
	private const float ITEM_DROP_DURATION = 0.5f;
	private const float ITEM_DROP_MOVE_UP_DURATION = 0.5f;
	private const float HEROES_MOVE_DURATION = 1.5f;
	/// <summary>
	/// Slide progress is the timer progress times 1.2, so with a 3 s timer a drop reaches its end
	/// at progress 1/1.2 ≈ 0.83, about 2.5 s, and is hidden for the remaining half second.
	/// </summary>
	private const float DROP_SPEED_FACTOR = 1.2f;
	private const float FADE_IN_BACKGROUND_END_ALPHA = 0.8f;
	private const float HEROES_Z = 21.0f;
	/// <summary>
	/// Hero 0 walks furthest right (220) and hero 2 stops at 100. Only indices 0 to 2 have targets,
	/// matching the three slots of m_MemberX.
	/// </summary>
	private const float HERO2_TARGET_X = 100.0f;
	private const float HERO1_TARGET_X = 160.0f;
	private const float HERO0_TARGET_X = 220.0f;
	private const float DROP_Y = -46.0f;
	private const float DROP_Z = -6.0f;
	private const float DROP_START_X = -75.0f;
	private const float ITEM_END_X = 41.0f;
	private const float POTIONS_END_X = 34.0f;
	public enum LootSource {
		Dungeon,
		Treasure,
		Event,
		TreasureDestroyed
	}
	private static readonly Vector2 POSITION_TARGET_TOP = new Vector2(160.0f, 120.0f);
	private static readonly Vector2 POSITION_TARGET_MIDDLE = new Vector2(160.0f, 83.0f);
	private static readonly Vector2 POSITION_TARGET_ABOVE_SCREEN = new Vector2(160.0f, 360.0f);
	public tk2dSprite v_DarkeningBackground;
	public tk2dTextMesh v_TextmeshEXP;
	public tk2dTextMesh v_TextmeshGold;
	public tk2dTextMesh v_TextmeshItemName;
	public GameObject v_Potions;
	public tk2dTextMesh[] v_Textmeshs_Potions;
	public tk2dSprite[] v_TextImages;
	private List<CharacterHero> m_Heroes;
	private LootState m_State;
	private Timer m_TimerState;
	private Timer m_FrameToggleTimer;
	private ObscuredInt m_ExpReward;
	private ObscuredInt m_GoldReward;
	private List<Item> m_Items;
	private bool m_Visible;
	private bool m_Closing;
	private bool m_HasPotions;
	/// <summary>
	/// Each hero's x at the start of the walk, so Mathf.Lerp moves from there to the target. A
	/// fourth hero would index past this array.
	/// </summary>
	private float[] m_MemberX = new float[3];
	/// <summary>
	/// True only after RollLoot. It chooses between parking in PrepareExit and fading out by
	/// itself.
	/// </summary>
	private bool m_AutoClose = true;

	public bool IsClosing() {
		return m_Closing;
	}

	public bool IsActive() {
		return m_Visible;
	}

	/// <summary>
	/// A null array gives an empty party, so the hero loops simply do nothing.
	/// </summary>
	public void Initialize(CharacterHero[] men) {
		// initialize party
		m_Heroes = new List<CharacterHero>();
		if(men != null) {
			m_Heroes.AddRange(men);
		}

		// set correct images
		v_TextImages[0].SetSprite("LootScreen_Top_" + ScreenBase.GetLanguageCode());
		v_TextImages[1].SetSprite("LootScreen_Bottom_" + ScreenBase.GetLanguageCode());
		
		// set visibility stuff
		m_Visible = false;
		m_Closing = false;

		m_State = LootState.FadeInBackground;
		// The 1 s duration is replaced when Show calls StartNew.
		m_TimerState = new Timer(Timer.eTimerModes.Once, 1f, false);
		m_FrameToggleTimer = new Timer(Timer.eTimerModes.Toggle, LootScreen.FlashInterval, false);

		// set visual stuff
		ComponentExtensions.SetLocalPosition(this, POSITION_TARGET_ABOVE_SCREEN);
		v_DarkeningBackground.color = GameUtils.TransparentColor;

		// hide potions and texts
		ComponentExtensions.Hide(v_Potions);
		ComponentExtensions.Hide(this);
	}

	/// <summary>
	/// m_State is not reset here. After Initialize it is FadeInBackground, and after a completed
	/// SlideAway it is IncreaseHeroesEXP, so the next Show starts at that stage.
	/// </summary>
	public void Show(bool playReward = true) {
		if(playReward) {
			ScreenBase.audioControl.PlayMusic(AudioControl.eMusicTracks.Screen_Victory);
		}

		// prepare stuff
		ComponentExtensions.SetLocalPosition(this, POSITION_TARGET_ABOVE_SCREEN);
		ComponentExtensions.Show(this);
		m_TimerState.StartNew(FADE_IN_BACKGROUND_DURATION, 0f);
		v_TextmeshEXP.SetText("+ 0");
		v_TextmeshGold.SetText("+ 0");
		v_TextmeshItemName.SetText(string.Empty);

		m_Visible = true;
	}

	void Update() {
		if(!m_Visible) return;

		for(int i = 0; i < m_Heroes.Count; i++) {
			ComponentExtensions.SetLocalZ(m_Heroes[i], LootScreen.HEROES_Z);
		}

		switch(m_State) {
			case LootState.FadeInBackground:
				// Alpha eases from 0 to 0.8 while the screen eases down from y 360 to y 83, both
				// driven by the same 0.5 s timer.
				v_DarkeningBackground.color = new Color(0f, 0f, 0f, GameUtils.LerpEaseIn(0f, LootScreen.FADE_IN_BACKGROUND_END_ALPHA, m_TimerState.GetProgress()));
				ComponentExtensions.SetLocalPosition(transform, GameUtils.LerpEaseIn(POSITION_TARGET_ABOVE_SCREEN, POSITION_TARGET_MIDDLE, m_TimerState.GetProgress()));

				if(m_TimerState.IsFinished()) {
					m_State = LootState.IncreaseHeroesEXP;
					for(int i = 0; i < m_Heroes.Count; i++) {
						// Captured before the walk so the lerp has a fixed start point.
						m_MemberX[i] = ComponentExtensions.GetLocalPosition(m_Heroes[i]).x;
					}
					m_TimerState.StartNew(LootScreen.HEROES_MOVE_DURATION, 0f);
					m_FrameToggleTimer.Start();
					ComponentExtensions.SetLocalPosition(transform, POSITION_TARGET_MIDDLE);
				}
				break;

			case LootState.IncreaseHeroesEXP:
				for(int i = 0; i < m_Heroes.Count; i++) {
					if(m_FrameToggleTimer.CalculateToggled()) {
						m_Heroes[i].SetIdleFrame(true);
					} else {
						m_Heroes[i].SetFrame(Character.eAnimationFrames.Walking, false);
					}
					// A hero past index 2 still flashes frames but does not move.
					switch (i)
					{
						case 0:
							ComponentExtensions.SetLocalX(m_Heroes[i], Mathf.Lerp(m_MemberX[i], LootScreen.HERO0_TARGET_X, m_TimerState.GetProgress()));
							break;
						case 1:
							ComponentExtensions.SetLocalX(m_Heroes[i], Mathf.Lerp(m_MemberX[i], LootScreen.HERO1_TARGET_X, m_TimerState.GetProgress()));
							break;
						case 2:
							ComponentExtensions.SetLocalX(m_Heroes[i], Mathf.Lerp(m_MemberX[i], LootScreen.HERO2_TARGET_X, m_TimerState.GetProgress()));
							break;
					}
				}
				// set texts
				v_TextmeshEXP.SetText("+ " + GameUtils.FormatThousands(GameUtils.RoundToInt(GameUtils.LerpEaseIn(0f, (int)m_ExpReward, m_TimerState.GetProgress()))));
				v_TextmeshGold.SetText("+ " + GameUtils.FormatThousands(GameUtils.RoundToInt(GameUtils.LerpEaseIn(0f, (int)m_GoldReward, m_TimerState.GetProgress()))));

				if(m_TimerState.IsFinished()) {
					m_State = LootState.ShowTreasure;

					// The state timer is reused as a 3 s slot per item. ShowItemDropEffect places
					// and names the first item.
					m_FrameToggleTimer.SetDuration(0.5f);
					m_TimerState.SetDuration(3f);
					m_TimerState.Start();
					
					ShowItemDropEffect();
				}
		break;

		case LootState.ShowTreasure:
				TogglePartyPose();

				// show dropped item
				if(m_Items.Count > 0) {
					ComponentExtensions.SetLocalPosition(m_Items[0], GameUtils.LerpEaseInOut(LootScreen.DROP_START_X, LootScreen.ITEM_END_X, m_TimerState.GetProgress() * LootScreen.DROP_SPEED_FACTOR), LootScreen.DROP_Y, LootScreen.DROP_Z);
					if(m_TimerState.GetProgress() * LootScreen.DROP_SPEED_FACTOR >= 1f) {
						ComponentExtensions.Hide(m_Items[0]);
					}
				}

				// After 3 s the current item is removed and the next one is shown. If none is
				// left, ShowItemDropEffect clears the name, and the check below advances in the
				// same frame.
				if(m_TimerState.IsFinished()) {
					// dismiss item drop
					m_Items.RemoveAt(0);
					ShowItemDropEffect();
					m_TimerState.Start();
				}

				// proceed with next step
				if(m_Items.Count == 0) {
					if(m_HasPotions) {
						m_State = LootState.ShowPotions;

						m_FrameToggleTimer.SetDuration(0.5f);
						m_TimerState.SetDuration(3f);
						m_TimerState.Start();

						// show potions and texts
						ComponentExtensions.Show(v_Potions);
						ComponentExtensions.SetLocalPosition(v_Potions, LootScreen.DROP_START_X, LootScreen.DROP_Y, LootScreen.DROP_Z);
						
						// The name line now shows the localized potions label instead of an item
						// name.
						v_TextmeshItemName.SetText(ComponentExtensions.ToDisplayText(this, EnumKey.Lootscreen_Potions));
					} else {
						m_State = LootState.WaitForContinue;

						// A half-second pause before closing or fading.
						m_TimerState.SetDuration(0.5f);
						m_TimerState.Start();
						
						// hide texts
						v_TextmeshItemName.SetText(string.Empty);
					}
				}
			break;

			case LootState.ShowPotions:
				TogglePartyPose();

				// show dropped potions
				ComponentExtensions.SetLocalPosition(v_Potions, GameUtils.LerpEaseInOut(LootScreen.DROP_START_X, LootScreen.POTIONS_END_X, m_TimerState.GetProgress() * LootScreen.DROP_SPEED_FACTOR), LootScreen.DROP_Y, LootScreen.DROP_Z);
				if(m_TimerState.GetProgress() * LootScreen.DROP_SPEED_FACTOR >= 1f) {
					ComponentExtensions.Hide(v_Potions);
				}

				// proceed with next step
				if(m_TimerState.IsFinished()) {
					m_State = LootState.WaitForContinue;

					m_TimerState.SetDuration(0.5f);
					m_TimerState.Start();
					
					// hide texts
					v_TextmeshItemName.SetText(string.Empty);
				}
				break;

			case LootState.WaitForContinue:
				TogglePartyPose();

				// Nothing in this class moves the state out of PrepareExit. An auto-close screen
				// stays visible in the praying pose with m_Closing set.
				if(m_TimerState.IsFinished()) {
					if(m_AutoClose) {
						m_State = LootState.PrepareExit;
						m_Closing = true;
					} else {
						m_TimerState.StartNew(FADE_OUT_BACKGROUND_DURATION, 0.0f);
						m_State = LootState.FadeOutBackground;
					}
				}
				break;

			case LootState.PrepareExit:
				TogglePartyPose();
				break;

			case LootState.FadeOutBackground:
				v_DarkeningBackground.color = new Color(0f, 0f, 0f, GameUtils.LerpEaseOut(LootScreen.FADE_IN_BACKGROUND_END_ALPHA, 0f, m_TimerState.GetProgress()));

				if(m_TimerState.IsFinished()) {
					// The timer keeps its 0.5 s duration, so the slide-out lasts as long as the
					// fade.
					m_TimerState.Start();
					m_State = LootState.SlideAway;
				}
				break;

			case LootState.SlideAway:
				ComponentExtensions.SetLocalPosition(transform, GameUtils.LerpEaseOut(POSITION_TARGET_MIDDLE, POSITION_TARGET_ABOVE_SCREEN, m_TimerState.GetProgress()));

				if(m_TimerState.IsFinished()) {
					// The screen hides itself and re-arms the experience stage: the walk start x
					// values are recaptured, the timer is set to 1.5 s and flashing is restarted.
					m_Visible = false;
					m_Closing = true;
					m_State = LootState.IncreaseHeroesEXP;
					for(int i = 0; i < m_Heroes.Count; i++) {
						m_MemberX[i] = ComponentExtensions.GetLocalPosition(m_Heroes[i]).x;
					}
					m_TimerState.SetDuration(LootScreen.HEROES_MOVE_DURATION);
					m_TimerState.Start();
					m_FrameToggleTimer.Start();
					ComponentExtensions.Hide(this);
				}
				break;
		}

		// Keeps the darkening sprite fixed at (160,120) in the parent's space while the screen
		// moves. Example: with the screen at (160,83) the background's local position is (0,37).
		ComponentExtensions.SetLocalPosition(v_DarkeningBackground, LootScreen.POSITION_TARGET_TOP - (Vector2)ComponentExtensions.GetLocalPosition(transform));
	}

	/// <summary>
	/// All heroes alternate between idle and praying as the toggle timer flips.
	/// </summary>
	private void TogglePartyPose() {
		foreach(CharacterHero hero in m_Heroes) {
			if(m_FrameToggleTimer.CalculateToggled()) {
				hero.SetIdleFrame(true);
			} else {
				hero.SetFrame(Character.eAnimationFrames.Pray, false);
			}
		}
	}

	/// <summary>
	/// Items become children of the screen and stay hidden until their drop begins.
	/// </summary>
	private void PositionLootItems() {
		for(int t_Index = 0; t_Index < m_Items.Count; t_Index++) {
			ComponentExtensions.SetParent(m_Items[t_Index], this); 
			m_Items[t_Index].PositionAsLootScreenItem_Set();
			ComponentExtensions.Hide(m_Items[t_Index]);
		}
	}

	/// <summary>
	/// The first item's description is tinted with the unique colour when the item is unique,
	/// otherwise white. The item is then shown at the drop start point.
	/// </summary>
	private void ShowItemDropEffect() {
		if(m_Items.Count > 0) {
			Item item = ComponentExtensions.First<Item>(m_Items);

			v_TextmeshItemName.text = item.GetDescription(false);
			if(item.IsUnique()) {
				v_TextmeshItemName.color = ItemDisplay.uniqueNameColor;
			} else {
				v_TextmeshItemName.color = Color.white;
			}
			v_TextmeshItemName.Commit();

			ComponentExtensions.Show(item);
			ComponentExtensions.SetLocalPosition(item, LootScreen.DROP_START_X, LootScreen.DROP_Y, LootScreen.DROP_Z);
		} else {
			v_TextmeshItemName.text = string.Empty;
			v_TextmeshItemName.Commit();
		}
	}

	/// <summary>
	/// With auto-close this only raises m_Closing, and Update keeps animating. Otherwise it jumps
	/// straight to the fade-out from any stage between IncreaseHeroesEXP and PrepareExit. This
	/// range test depends on the declaration order of LootState. A skip during FadeInBackground is
	/// ignored.
	/// </summary>
	public void EventSkipLoot() {
		if(m_Visible && !m_Closing) {
			if(m_AutoClose) {
				m_Closing = true;
			} else if(m_State >= LootState.IncreaseHeroesEXP && m_State <= LootState.PrepareExit) {
				// hide item
				foreach(Item item in m_Items) {
					ComponentExtensions.Hide(item);
				}
				m_TimerState.StartNew(FADE_OUT_BACKGROUND_DURATION, 0.0f);
				m_State = LootState.FadeOutBackground;
			}
		}
	}

	/// <summary>
	/// Rewards are credited to the current run here, before anything is displayed.
	/// TreasureDestroyed keeps the unscaled experience roll and gets 0 gold.
	/// </summary>
	public void RollLoot(LootSource reason, BossSet bossSet, int maxItems=0) {
		m_AutoClose = true;

		m_ExpReward = (ObscuredInt)GameBalance.RollExperienceReward();

		switch(reason) {
			case LootSource.Treasure:
				m_ExpReward = (ObscuredInt)GameUtils.RoundToInt((float)RoomTreasure.TreasureExpFactor * (int)m_ExpReward);
				break;

			case LootSource.Event:
				m_ExpReward = (ObscuredInt)GameUtils.RoundToInt((float)RoomTreasure.EventExpFactor * (int)m_ExpReward);
				break;
		}

		GameState.CurrentRun.AddExperience(m_ExpReward);

		m_GoldReward = (ObscuredInt)0;
		switch(reason) {
			case LootSource.Dungeon:
				// Dungeon gold starts from 50, varied by GoldVariance. Every source's gold is then
				// multiplied by the bonus rate and rounded.
				m_GoldReward = (ObscuredInt)RandomSource.VaryInt(50, (float)RoomTreasure.GoldVariance);
				break;

			case LootSource.Treasure:
				m_GoldReward = (ObscuredInt)RandomSource.VaryInt((int)GameBalance.TreasureGold, (float)RoomTreasure.GoldVariance);
				break;

			case LootSource.Event:
				m_GoldReward = (ObscuredInt)RandomSource.VaryInt((int)GameBalance.EventGold, (float)RoomTreasure.GoldVariance);
				break;
		}
		m_GoldReward = (ObscuredInt)GameUtils.RoundToInt(GameBalance.GetBonusRate() * (int)m_GoldReward);
		GameState.CurrentRun.AddGold(m_GoldReward, false);

		// generate loot
		m_Items = new List<Item>();
		// Boss drops apply only to dungeon loot with a boss set. Slots holding MonsterId.None are
		// skipped, and each drop entry is rolled on its own, so one monster can yield several
		// items.
		if(reason == LootSource.Dungeon && bossSet != null) {
			for (int index = 0; index < bossSet.Monsters.Count; index++) {
				if(bossSet.Monsters[index] != MonsterDatabase.MonsterId.None) {
					Monster t_Monster = MonsterDatabase.GetMonster(bossSet.Monsters[index]);

					foreach(WeightedItem t_ItemWithProbability in t_Monster.Drops) {
						if(RandomSource.RollChance(t_ItemWithProbability.Weight))
							m_Items.Add(ItemFactory.CreateItemByName(t_ItemWithProbability.Text, ItemFactory.ItemPool.None, 1.0f));
					}
				}
			}
		}
		ItemFactory.AppendLoot(ref m_Items, reason, maxItems);
		PositionLootItems();

		// potions
		int[] t_PotionQuantities = new int[(int)ItemPotion.PotionSize.COUNT];
		for(int i = 0; i < (int)ItemPotion.PotionSize.COUNT; i++) {
			if(reason == LootSource.Dungeon) {
				t_PotionQuantities[i] = RandomSource.RangeIntInclusive((int)GameBalance.PotionDropMin[i], (int)GameBalance.PotionDropMax[i]);
			} else {
				t_PotionQuantities[i] = 0;
			}
		}

		// show potion textboxes
		m_HasPotions = false;
		// Only the first two sizes have textboxes and are credited to the run. Any size from index
		// 2 on is rolled but neither shown nor added.
		for(int i = 0; i < 2; i++) {
			v_Textmeshs_Potions[i].SetText(t_PotionQuantities[i].ToString());
			if(t_PotionQuantities[i] > 0) {
				m_HasPotions = true;
				GameState.CurrentRun.AddPotions((ItemPotion.PotionSize)i, t_PotionQuantities[i]);
			}
		}
	}

	/// <summary>
	/// Returns false only when experience and gold both round to zero or less and no drop roll
	/// succeeded. Because auto-close is cleared, this screen ends by fading and sliding away.
	/// </summary>
	public bool RollRoomLoot(ItemState t_ItemState) {
		m_AutoClose = false;
		m_HasPotions = false;

		m_ExpReward = (ObscuredInt)GameUtils.RoundToInt(t_ItemState.ExperienceFactor * GameBalance.RollExperienceReward());

		GameState.CurrentRun.AddExperience(m_ExpReward);

		// Room gold does not roll; it is EventAnswerGold scaled by the room's gold factor and the
		// bonus rate.
		m_GoldReward = (ObscuredInt)GameUtils.RoundToInt(t_ItemState.GoldFactor * GameBalance.GetBonusRate() * (int)GameBalance.EventAnswerGold);

		GameState.CurrentRun.AddGold(m_GoldReward, false);

		// generate loot
		m_Items = new List<Item>();
		foreach(WeightedItem t_ItemWithProbability in t_ItemState.Drops) {
			if(RandomSource.RollChance(t_ItemWithProbability.Weight))
				m_Items.Add(ItemFactory.CreateItemByName(t_ItemWithProbability.Text, ItemFactory.ItemPool.None, 1.0f));
		}

		PositionLootItems();

		return ((int)m_ExpReward > 0 || (int)m_GoldReward > 0 || !ComponentExtensions.IsEmpty<Item>(m_Items));
	}

	// use this function to generate loot with predefined items list
	public void ShowItemsByName(List<string> t_ItemIDList, ItemFactory.ItemPool t_CreateItemForm = ItemFactory.ItemPool.None, float t_LevelModifier = 1.0f) {
		// No experience, gold or potions are given, so the count-up shows 0. Every listed id
		// becomes an item, with no chance roll.
		m_AutoClose = false;
		m_HasPotions = false;
		m_ExpReward = (ObscuredInt)0;
		m_GoldReward = (ObscuredInt)0;

		m_Items = new List<Item>();
		foreach(string id in t_ItemIDList) {
			// The weight of 100 is never used here; the entry only carries the id through Text.
			WeightedItem t_ItemData = new WeightedItem(100, id);
			m_Items.Add(ItemFactory.CreateItemByName(t_ItemData.Text, t_CreateItemForm, t_LevelModifier));
		}

		PositionLootItems();
	}
}
