/*
 * Names every localised text the game looks up: menu buttons and titles, help pages, battle and
 * log messages, shop, tavern, town, graveyard statistics and credits. Members take implicit values
 * from 0 upward in declaration order. Inserting a key therefore shifts every later value, and
 * anything that stores these numbers or indexes a table by them will see different keys afterward.
 */
using UnityEngine;

public enum EnumKey
{
    /// <summary>
    /// GUI_ keys are grouped by the two-letter code after GUI_, and each group is listed together.
    /// </summary>
    GUI_TM_B_Continue,
    GUI_TM_B_NewGame,
    GUI_TM_B_Graveyard,
    GUI_TM_B_Achievements,
    GUI_TM_B_Credits,
    GUI_TM_B_Options,
    GUI_TM_B_Exit,
    GUI_TM_T_Delete,
    GUI_TM_B_Delete,
    GUI_TM_T_Abandon,
    GUI_TM_B_Abandon,
    GUI_TM_T_TitleCampaign,
    GUI_GL_T_TitlePause,
    GUI_GL_B_Options,
    GUI_GL_B_SaveExit,
    GUI_GL_B_Resume,
    GUI_GL_T_TitleOptions,
    GUI_GL_B_Music,
    GUI_GL_B_SFX,
    GUI_GL_B_OK,
    GUI_GL_B_Back,
    GUI_GL_B_Cancel,
    GUI_GL_T_Campaign,
    GUI_HL_B_StatusEffects,
    GUI_HL_B_Elements,
    GUI_HL_B_Items,
    GUI_HL_B_Heroes,

    GUI_HL_T_Elements_Title,
    /// <summary>
    /// Element titles run Phoenix, Griffon, Wyrm, Leviathan, Neutral, while eElements puts Neutral
    /// first. An eElements value therefore cannot be used as an offset from one of these keys.
    /// </summary>
    GUI_HL_T_Elements_Phoenix,
    GUI_HL_T_Elements_Griffon,
    GUI_HL_T_Elements_Wyrm,
    GUI_HL_T_Elements_Leviathan,
    GUI_HL_T_Elements_Neutral,

    GUI_HL_T_Heroes_AttributesTitle,
    /// <summary>
    /// LIF to FAI follow eHeroAttributes order, so offsetting the LIF key by an attribute value
    /// gives that attribute's key.
    /// </summary>
    GUI_HL_T_Heroes_AttributesLIF,
    GUI_HL_T_Heroes_AttributesSTR,
    GUI_HL_T_Heroes_AttributesDEX,
    GUI_HL_T_Heroes_AttributesINT,
    GUI_HL_T_Heroes_AttributesFAI,
    GUI_HL_T_Heroes_DerivedTitle,
    /// <summary>
    /// PWR to DefMag follow eHeroValues order, with one key per derived value.
    /// </summary>
    GUI_HL_T_Heroes_DerivedPWR,
    GUI_HL_T_Heroes_DerivedACC,
    GUI_HL_T_Heroes_DerivedMAG,
    GUI_HL_T_Heroes_DerivedSPR,
    GUI_HL_T_Heroes_DerivedDefPhy,
    GUI_HL_T_Heroes_DerivedDefMag,

    GUI_HL_T_Item_Name,
    GUI_HL_T_Item_Damage,
    GUI_HL_T_Item_Type,
    GUI_HL_T_Item_StatusEffects,
    GUI_HL_T_Items_CooldownTitle,
    GUI_HL_T_Items_CooldownText,
    GUI_HL_T_Items_RangeTitle,
    GUI_HL_T_Items_RangeText,
    GUI_HL_T_Items_DamageTitle,
    /// <summary>
    /// The four damage text keys, numbered 1 to 4, are consecutive in value.
    /// </summary>
    GUI_HL_T_Items_DamageText1,
    GUI_HL_T_Items_DamageText2,
    GUI_HL_T_Items_DamageText3,
    GUI_HL_T_Items_DamageText4,
    GUI_HL_T_Items_StatusEffectsTitle,
    GUI_HL_T_Items_StatusEffectsText,

    GUI_PR_B_Story,
    GUI_PR_B_Heroes,
    GUI_PR_B_Achievements,
    GUI_PR_T_InfoHeroes,

    GUI_TR_B_Try,
    GUI_TR_B_Destroy,
    GUI_TR_B_Ignore,
    GUI_QL_B_QuestLog,
    GUI_QL_B_Heroes,
    GUI_QL_B_Statistics,
    GUI_TW_B_Talk,
    GUI_TW_B_LeaveBuilding,
    GUI_TW_B_Shop,
    GUI_TW_B_QuestAccept,
    GUI_TW_B_QuestRefuse,
    GUI_TW_B_Blacksmith,
    GUI_TW_B_ExclamationGuys,
    GUI_TW_B_Popup_Stay,
    GUI_TW_B_Popup_Go,
    GUI_TW_B_Popup_EndGame,
    GUI_TW_T_NewQuest,
    GUI_TP_B_Buy,
    GUI_TP_B_Revive,
    GUI_TP_B_GoToPotions,
    GUI_TP_B_GoToRevive,
    GUI_SH_B_Backpack,
    GUI_SH_B_Equiptment,
    GUI_SH_T_Budget,
    GUI_SH_T_ItemValue,
    GUI_TV_T_IntroPopup,
    GUI_TV_B_Unhire,
    GUI_TV_B_ChangeHeroName,
    GUI_TV_B_Reroll,
    GUI_TV_T_Reroll,
    GUI_IN_T_NewLevel,
    GUI_IN_B_EnterRoom,
    GUI_IN_B_UsePotion,
    GUI_IN_T_SwitchEquip,
    GUI_IN_T_SwitchSkills,
    GUI_OV_B_PopupInventory_Break,
    GUI_OV_B_PopupInventory_Continue,
    GUI_BT_B_ThrowItemAway,

    Shop_Library,
    Shop_Blacksmith,
    Shop_StockedItems,
    Shop_Backpack,
    Shop_Sell,
    Shop_Buy,
    Shop_SpeechSell,
    Shop_SpeechBuy,

    Inventory_Backpack,

    TitleMenu_Campaign_Locked,

    Options_Checkbox_StandaloneFullscreen,
    Options_Checkbox_StandaloneWindowed,
    Options_Checkbox_MobileFullscreen,
    Options_Checkbox_MobilePixelPerfect,

    Options_ResolutionIsEqual,

    MessageSelectHand,
    MessageSelectTarget,
    MessageSelectedCoolingDown,
    MessageSelectedHeroHasToRest,

    /// <summary>
    /// Attack and skill messages are split into numbered pieces whose names place them before,
    /// between and after source, skill and target; attacks have three pieces and skills have four.
    /// </summary>
    MessageActionAttack_1_BeforeSource,
    MessageActionAttack_2_BetweenSourceAndTarget,
    MessageActionAttack_3_AfterTarget,
    
    MessageActionSkill_1_BeforeSource,
    MessageActionSkill_2_BetweenSourceAndSkill,
    MessageActionSkill_3_BetweenSkillAndTarget,
    MessageActionSkill_4_AfterTarget,

    MessageBattleResume,

    MessageBattleConfused,
    MessageBattleStunned,
    MessageBattleStatusHandling,

    MessageBattleStatusImmune,
    MessageBattleStatusInflicted,

    Battle_PopupSwitchFist_Possible,
    Battle_PopupSwitchFist_Impossible,

    Battle_EnemyInfoTitle,

    /// <summary>
    /// The High, Medium and Low HP keys are consecutive, followed by the Boss key.
    /// </summary>
    Battle_EnemyInfoHPHigh,
    Battle_EnemyInfoHPMedium,
    Battle_EnemyInfoHPLow,
    Battle_EnemyInfoBoss,

    Lootscreen_Potions,

    TreasureRoom_Difficulty_Intro,
    /// <summary>
    /// STR, DEX, INT and FAI sit 1 to 4 after the Intro key, matching their eHeroAttributes values.
    /// Offsetting Intro by an attribute therefore lands on its key.
    /// </summary>
    TreasureRoom_Difficulty_STR,
    TreasureRoom_Difficulty_DEX,
    TreasureRoom_Difficulty_INT,
    TreasureRoom_Difficulty_FAI,

    /// <summary>
    /// Easy, Medium and Hard are consecutive.
    /// </summary>
    TreasureRoom_Difficulty_Easy,
    TreasureRoom_Difficulty_Medium,
    TreasureRoom_Difficulty_Hard,

    TreasureRoom_Intro,
    TreasureRoom_Try,

    TreasureRoom_Destroy_Intro,
    TreasureRoom_Destroy_Damage,
    TreasureRoom_Destroy_Finished,

    Logscreen_Empty,
    Logscreen_OldTurn,
    Logscreen_NewTurn,
    Logscreen_NewRoom,
    Logscreen_StatusInflicted,
    Logscreen_StatusImmune,
    Logscreen_Used,

    /// <summary>
    /// Physical and Magical match eDamageTypes order; TypeDefensive has no counterpart there.
    /// </summary>
    Logscreen_TypePhysical,
    Logscreen_TypeMagical,
    Logscreen_TypeDefensive,

    /// <summary>
    /// The six race keys are consecutive from Race_Human to Race_Randoom.
    /// </summary>
    Race_Human,
    Race_Dwarf,
    Race_Halfling,
    Race_Skyborn,
    Race_Xinix,
    Race_Randoom,

    Tavern_DrinkRefuseMessage,
    Tavern_Drink_1,
    Tavern_Drink_2,
    Tavern_Drink_3,
    Tavern_Drink_4,
    Tavern_Barkeeper_1,
    Tavern_Barkeeper_2,
    Tavern_Band_1,
    Tavern_Band_2,
    Tavern_Button_Exit,
    Tavern_Button_Hire,
    Tavern_Button_AlreadyHired,
    Tavern_PopupChangeName_NotAllowed,
    
    /// <summary>
    /// The difficulty keys 1 to 3 are consecutive.
    /// </summary>
    Campaign_Difficulty_1,
    Campaign_Difficulty_2,
    Campaign_Difficulty_3,

    Achievement_Popup_NewAchievement,
    Achievement_Popup_NewHero,
    Achievement_UnlocksHero,
    Achievement_HeroUnlocked,
    Achievement_AchievementUnlocked,

    Town_CasinoName,
    Town_CasinoMessageEarly,
    Town_CasinoMessageLate,
    Town_ExclamationGuysName,
    Town_ExclamationGuysMessage,
    Town_Building_Tavern,
    Town_Building_Casino,
    Town_Building_Temple,
    Town_Building_Library,
    Town_NPCMadeHappier,
    Town_PopupLeave_NoQuest,
    Town_PopupLeave_ToDestination,
    Town_PopupLeave_GameFinished,
    Town_PopupLeave_FinallyEndGame,

    Overland_PopupInventory_Possible,
    Overland_PopupInventory_Impossible,

    ActionFailed,
    LogTargetWasKilled,

    /// <summary>
    /// These keys cover only Strong, Weak and Absorbed. eElementRelations starts with Neutral, so
    /// relation values 1 to 3 map to these keys in order.
    /// </summary>
    ElementRelation_Strong,
    ElementRelation_Weak,
    ElementRelation_Absorbed,

    ItemDisplay_DmgPhy,
    ItemDisplay_DmgMag,
    ItemDisplay_Heal,
    ItemDisplay_Range,
    /// <summary>
    /// The Single, All, Self and Party range keys follow the general Range key.
    /// </summary>
    ItemDisplay_Range_Single,
    ItemDisplay_Range_All,
    ItemDisplay_Range_Self,
    ItemDisplay_Range_Party,
    ItemDisplay_StatusInflicts,
    ItemDisplay_ElementDefense,
    ItemDisplay_StatusImmunity,

    Inventory_Hero_Level,
    Inventory_MaximumLevel,
    Inventory_LevelUp,
    Inventory_Immunities,
    Inventory_TrashImpossible,
    Inventory_MessageHeroReorder,

    /// <summary>
    /// Potion names, values and descriptions each come as a Small and Big pair.
    /// </summary>
    Potion_Name_Small,
    Potion_Name_Big,

    Potion_Values_Small,
    Potion_Values_Big,

    Potion_Description_Small,
    Potion_Description_Big,

    Graveyard_Tombstone_Defeat,
    Graveyard_Tombstone_Victory,
    Graveyard_Tombstone_Abandoned,
    Graveyard_Title_Empty,
    Graveyard_Title_Single,
    Graveyard_Title_Multiple,
    /// <summary>
    /// Per-hero labels named like DeadHeroData's counters: level, deaths, damage dealt and
    /// received, heals, kills and skills used.
    /// </summary>
    Graveyard_Hero_Level,
    Graveyard_Hero_DeathCount,
    Graveyard_Hero_KilledInBattle,
    Graveyard_Hero_DamageDealt,
    Graveyard_Hero_DamageReceived,
    Graveyard_Hero_HealDealt,
    Graveyard_Hero_Kills,
    Graveyard_Hero_SkillsUsed,
    Graveyard_Quests_Dungeons,
    Graveyard_Quests_NPCs,

    Graveyard_Stat_Title,
    Graveyard_Stat_GoldLooted,
    Graveyard_Stat_ItemsBought,
    Graveyard_Stat_ItemsLooted,
    Graveyard_Stat_UniquesLooted,
    Graveyard_Stat_BattleCount,
    Graveyard_Stat_TurnsTotal,
    Graveyard_Stat_TurnsAverage,
    Graveyard_Stat_TurnsMinimum,
    Graveyard_Stat_TurnsMaximum,
    Graveyard_Stat_FavoriteItem,
    Graveyard_Stat_TimesCount,
    Graveyard_Stat_FavoriteSkill,
    Graveyard_Stat_StatusInflicted,
    Graveyard_Stat_StatusSuffered,
    Graveyard_Stat_Revives,
    Graveyard_Stat_PotionsUsed,
    Graveyard_Stat_Drinks,
    Graveyard_Stat_TreasuresSucceeded,
    Graveyard_Stat_TreasuresFailed,
    Graveyard_Stat_TreasuresDestroyed,
    Graveyard_Stat_TreasuresIgnored,

    Message_EnterImpossible_Backpack,
    Message_EnterImpossible_Bows,

    Credits_Copyright,
    Credits_TheZenbevo1,
    Credits_TheZenbevo2,
    Credits_TheZenbevo3,
    Credits_Selrania1,
    Credits_Selrania2,
    Credits_Closing,

    /// <summary>
    /// Equals the number of keys above it as long as it stays last and no key gets an explicit
    /// value, so new keys go before it.
    /// </summary>
    COUNT,
}
