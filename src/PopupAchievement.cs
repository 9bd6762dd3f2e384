/*
 * Shows an unlocked achievement, and then possibly the hero it unlocks, in the same popup. Open
 * fills the achievement panel. StartGlitterAnim restarts the sparkle effects and reopens the base
 * popup. On close, if the achievement unlocks a hero that has not yet been shown, TransitionInHero
 * swaps in the hero panel and opens the popup again. Only the second close clears the state and
 * calls BattleLog.UpdateAchievements.
 */
using UnityEngine;
using System.Collections.Generic;
using Extensions;

public class PopupAchievement : Popup {
	// Links ------------------------------------------------------------------
	public tk2dTextMesh						v_TextMesh_Title;
	public Animation2DRandom				v_Glitter;
	public Container						v_Container_Achievement;
	public Container						v_Container_Hero;
	// State ------------------------------------------------------------------
	private AchievementCondition			m_AchievementData;
	private List<Animation2DRandom>			m_GlitterList;
	/// <summary>
	/// COUNT means no hero has been shown for the current achievement. EventClose relies on it to
	/// decide between the hero panel and finishing.
	/// </summary>
	private GameEnums.eHeroesClasses m_HeroUnlocked = GameEnums.eHeroesClasses.COUNT;

	public void Open(AchievementCondition d_AchievementData) {
		m_AchievementData = d_AchievementData;
		m_HeroUnlocked = GameEnums.eHeroesClasses.COUNT;
		v_Container_Achievement.Show();
		v_Container_Hero.Hide();
		v_TextMesh_Title.SetText(this.ToDisplayText(EnumKey.Achievement_Popup_NewAchievement));
		v_Container_Achievement.GetSprite(0).SetSprite(m_AchievementData.GetAchievementKey());
		Shadow.AddShadow(ScreenBase.current.v_PrefabManager.v_Prefab_Shadow, v_Container_Achievement.GetSprite(0));
		v_Container_Achievement.GetTextMesh(1).SetText(m_AchievementData.GetTitle());
		v_Container_Achievement.GetTextMesh(2).SetText(m_AchievementData.GetDescription());
		StartGlitterAnim ();
	}
	private void TransitionInHero() {
		m_HeroUnlocked = m_AchievementData.GetUnlockedHero();
		v_Container_Achievement.Hide();
		v_Container_Hero.Show();
		v_TextMesh_Title.SetText(this.ToDisplayText(EnumKey.Achievement_Popup_NewHero));
		v_Container_Hero.GetObjectComponent<Animation2D>(0).Initialize(true, CharacterHero.GetAnimationName(m_HeroUnlocked, Character.eAnimationFrames.Idle1), true);
		// The hero animation is initialized on its idle frames and then paused.
		v_Container_Hero.GetObjectComponent<Animation2D>(0).Pause ();
		Shadow.AddShadow(ScreenBase.current.v_PrefabManager.v_Prefab_Shadow, v_Container_Hero.GetSprite(0));
		v_Container_Hero.GetTextMesh(1).SetText(GameEnums.GetHeroStats(m_HeroUnlocked).Title);
		v_Container_Hero.GetTextMesh(2).SetText(TextTable.GetRaceName(GameEnums.GetHeroStats(m_HeroUnlocked).Race));
		StartGlitterAnim ();
	}

	private void StartGlitterAnim() {
		if(m_GlitterList==null) {
			m_GlitterList = new List<Animation2DRandom>();
			m_GlitterList.Add(v_Glitter);
			// The sparkles are built once: the original plus nine copies, ten in all, sharing its
			// parent and starting position.
			for(int i=0; i<9; i++) {
				Animation2DRandom glitterInstance = ((GameObject)GameObject.Instantiate( v_Glitter.gameObject )).GetComponent<Animation2DRandom>();
				glitterInstance.transform.parent = v_Glitter.transform.parent;
				glitterInstance.SetLocalPosition(v_Glitter.GetLocalPosition());
				m_GlitterList.Add( glitterInstance );
			}
		}
		foreach(Animation2DRandom glitter in m_GlitterList) {
			// Stopping before playing restarts any sparkle still running from an earlier showing.
			glitter.StopForever();
			glitter.PlayForever();
		}
		// Both panels reach the base Open through this call, so each showing slides in afresh from
		// off-screen.
		Open(false);
		ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.UnlockedPopup);
	}

	public override void EventClose() {
		foreach(Animation2DRandom glitter in m_GlitterList) {
			glitter.StopForever();
		}
		Close();
		// Close has just started the slide-out, but TransitionInHero calls Open again, which
		// switches straight back to Appearing with the hero panel.
		if(m_HeroUnlocked == GameEnums.eHeroesClasses.COUNT && m_AchievementData.HasUnlockedHero()) {
			TransitionInHero();
		} else {
			m_AchievementData = null;
			m_HeroUnlocked = GameEnums.eHeroesClasses.COUNT;
			BattleLog.UpdateAchievements();
		}
	}
}
