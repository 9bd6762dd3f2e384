/*
 * Runs the screen shown between rooms, where the player picks a hero, equips and reorders items by
 * drag and drop, spends attribute points, uses potions and leaves for the next room, the town or
 * the overland map. SetupScreen builds the state once. RunScreen runs each frame and drives a drag
 * state machine in _DragAndDropItemPositions, and the Event methods answer buttons and clicks.
 * Most changes end in _HeroSelected, which chains _UpdateHeroLevelingMenu, _UpdateMenuStatsData,
 * _SelectedItemInstance and _ArrangeHeroesForInventory to redraw the panel from the selected hero
 * and the selected item. Item and hero moves made here write both the scene lists and the same
 * index of GameState.CurrentRun, so the two stay aligned for saving.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

/// <summary>
/// heroes, items, checkpoint, v_Popup_Achievement and helpers such as RemoveItem, RefreshItems,
/// GetMouseWorldPosition and FadeToScene are not declared here; they come from ScreenBase.
/// </summary>
public class Inventory : ScreenBase
{
    /// <summary>
    /// Of these constants, c22f, c200f, c165f and c130f place the hero column and c30f sets its
    /// depth. c97f is the x of the second active slot, c0_2f is the blink period in seconds and c8f
    /// is the distance that turns a press into a drag.
    /// </summary>
    private const float c22f = 22f;
    private const float c130f = 130f;
    private const float c165f = 165f;
    private const float c200f = 200f;
    private const float c30f = 30f;
    private const float c27f = 27f;
    private const float c69f = 69f;
    private const float c97f = 97f;
    private const float c62f = 62f;
    private const float c104f = 104f;
    private const float c80f = 80f;
    private const float c151f = 151f;
    private const float c295f = 295f;
    private const float c6f = 6f;
    private const float c0_2f = 0.2f;
    private const float c8f = 8f;

    public GameObject v_DragAndDropItem;
    public tk2dSprite v_DragAndDropFlash;
    public tk2dSprite v_DragAndDropFlashFill;
    public tk2dSprite v_DragAndDropFlashBackpack;
    public tk2dSprite v_DragAndDropFlashTrash;
    public Flash[] v_LevelUpMarkers;
    public Transform[] v_LevelUpOverlays;
    public tk2dTextMesh[] v_LevelUpPointsPerAttribute;
    public tk2dSprite[] v_DragAndDropItemSprites;
    public tk2dSprite v_SelectionMarkerHero;
    public tk2dSprite v_SelectionMarkerItemEquipment;
    public tk2dTextMesh v_HeroLevelUpEXPLabel;
    public tk2dTextMesh[] v_HeroTexts;
    public tk2dTextMesh[] v_HeroAttributes;
    public tk2dTextMesh[] v_HeroSkills;
    public GaugeBar v_HeroHPGauge;
    public tk2dTextMesh v_HeroSkillPoints;
    public tk2dTextMesh v_BackpackCount;
    public GameObject v_HeroLevelingContainer;
    public ItemDisplay v_DisplayItemActive;
    public ItemDisplay v_DisplayItemPassive;
    public tk2dButton v_Button_UsePotion;
    public tk2dTextMesh v_Textmesh_Gold;
    public tk2dTextMesh v_Popup_InfoTextMesh;
    public Popup v_Popup_Info;
    public Popup v_Popup_RoomOverview;
    public Popup v_Popup_LevelGained;
    public tk2dTextMesh v_Textmesh_RoomOverviewDungeon;
    public tk2dSprite[] v_RoomOverviewMarkers;
    public PixelEffect v_Effect;
    public tk2dSprite v_InterfaceEquipment;
    public tk2dTextMesh[] v_TextmeshHeroSkillNames;
    public Transform v_Container_Buttons;
    public tk2dButton v_ButtonTown;
    public tk2dButton v_ButtonShop;
    public tk2dButton v_ButtonRoomOverview;
    public Transform v_ButtonTrash;
    public tk2dSprite v_ButtonItemDescription;
    public ItemArrayBox v_Container_Backpack;
    public GameObject v_Container_Equipment;
    /// <summary>
    /// The hero whose stats, slots and skills are shown. Many methods read it without a null check,
    /// so _HeroSelected must have run first, as SetupScreen ensures.
    /// </summary>
    private CharacterHero pSelectedHero;
    /// <summary>
    /// Despite the name, this holds the currently selected item whether or not it is being dragged;
    /// null means nothing is selected and hides the item panels.
    /// </summary>
    private Item pDraggedItem;
    /// <summary>
    /// Time accumulated towards the next blink toggle of the selected hero; see RunScreen.
    /// </summary>
    private float pHeroBlinkTimer;
    private bool pHeroBlinking;
    /// <summary>
    /// None means idle. Pressed means the button went down on an item but the cursor has not yet
    /// moved 8 units. Dragging means the item follows the cursor with no target. Every later value
    /// names the target under the cursor; it is recomputed each frame and acted on when the button
    /// is released.
    /// </summary>
    private enum DragState
    {
        None = 0,
        Pressed = 1,
        Dragging = 2,
        EquipActive = 3,
        EquipActiveSecond = 4,
        EquipBody = 5,
        EquipHead = 6,
        EquipTrinket = 7,
        MoveInBackpack = 8,
        Trash = 9,
        UsePotion = 10
    }
    private DragState pDragAndDropMode = DragState.None;
    /// <summary>
    /// World position where the press started, used only to measure the 8-unit drag threshold.
    /// </summary>
    private Vector2 pDragAndDropInitialPosition;
    /// <summary>
    /// Captured at press time; it decides whether an active item is taken out of the backpack or
    /// swapped between the hero's two active slots.
    /// </summary>
    private bool pDraggingFromBackpack;
    private EffectSet pHitEffectInfo;
    private EffectSet pLevelUpEffectInfo;
    /// <summary>
    /// Remembers whether the item panel shows the description or the values view, so the choice
    /// survives reselection.
    /// </summary>
    private bool pDraggedItemDescription = false;
    /// <summary>
    /// Drop area built over the hero sprites in SetupScreen. It calls OnEnterDropArea,
    /// OnLeaveDropArea and OnDropItem while a hero is dragged onto another hero.
    /// </summary>
    private DragDropArea pBeautyContainer;
    /// <summary>
    /// Index into heroes of the hero a potion hovers over, or -1 for none. It is compared across
    /// frames to replay the hover sound when the target changes.
    /// </summary>
    private int pHoveredOverHeroIndex = -1;
    /// <summary>
    /// Skill slot positions on the skills tab, indexed by skill: skill 0 at (76,104) and skill 1 at
    /// (76,64).
    /// </summary>
    private static readonly float[] SkillXPositions = new float[2] { 76f, 76f };
    private static readonly float[] SkillYPositions = new float[2] { 104f, 64f };
    private static readonly Color NormalColor = new Color(1f, 1f, 1f, 1f);
    private static readonly Color RedColor = new Color(1f, 0f, 0f, 1f);
    private static readonly Color TransparentColor = new Color(1f, 1f, 1f, 0f);
    private static readonly Color DefaultGreenColor = new Color(0f, 1f, 0f, 0.6f);
    private static readonly Color DefaultYellowColor = new Color(1f, 1f, 0f, 0.6f);
    /// <summary>
    /// Startup routine. Will be triggered when the screen appears.
    /// </summary>
    protected override void SetupScreen()
    {
        // Resets drag and description state, so a drag left open when the screen was last closed
        // cannot carry over.
        pDragAndDropMode = DragState.None;
        pDraggedItemDescription = false;
        // Must run before anything reads heroes, because HasLeveledUp calls InitializeHeroes. Its
        // result is kept so the level popup opens only after the rest of the screen is built.
        bool leveled_up = HasLeveledUp();
        RefreshItems(false);
        // Binds the backpack grid to the item list by reference with the arguments 2 and 4, so
        // later inserts and removals in items show up in the grid on Refresh.
        v_Container_Backpack.Initialize(ref items, 2, 4);
        // pSelectedHero is not yet this hero on the first setup, so this takes the full selection
        // path that places the selection marker and starts the blink.
        _HeroSelected(Extensions.ComponentExtensions.First(heroes));
        // Sets the Equipment tab on every hero, which also selects the equipment layout in
        // _ArrangeHeroesForInventory.
        _TabulatorPress(BattleGUI.Tabulator.Equipment);
        List<PositionedObject> p = new List<PositionedObject>();
        // Each hero becomes a 32x32 drop target whose box is offset 16 units down from the hero's
        // origin; EventSelectHero passes heroes with the same size and offset.
        for (int i = 0; i < heroes.Length; i++)
        {
            p.Add(new PositionedObject(heroes[i].gameObject, new Vector2(32f, 32f),
                new Vector2(0f, -16f)));
        }
        float[] c = new float[] { 204f, 126f, c22f, c22f };
        pBeautyContainer = new DragDropArea(p, c, OnEnterDropArea, OnLeaveDropArea, OnDropItem);
        Extensions.ComponentExtensions.Hide(v_DragAndDropItem);
        Extensions.ComponentExtensions.Hide(v_DragAndDropFlash);
        Extensions.ComponentExtensions.Hide(v_DragAndDropFlashBackpack);
        Extensions.ComponentExtensions.Hide(v_DragAndDropFlashTrash);
        _UpdateHeroLevelingMenu();
        // The room overview button appears only while a dungeon run is in progress and
        // PreviousScene equals eScenes.COUNT. Otherwise the screen offers either the shop (when a
        // previous scene is set) or the town.
        if (GameState.GetGameMode() == GameModes.DungeonFinished || ScreenBase.PreviousScene != eScenes.COUNT)
        {
            Extensions.ComponentExtensions.Hide(v_ButtonRoomOverview);
            if (ScreenBase.PreviousScene != eScenes.COUNT)
            {
                Extensions.ComponentExtensions.Hide(v_ButtonTown);
                Extensions.ComponentExtensions.Show(v_ButtonShop);
            }
            else
            {
                Extensions.ComponentExtensions.Show(v_ButtonTown);
                Extensions.ComponentExtensions.Hide(v_ButtonShop);
            }
        }
        else
        {
            Extensions.ComponentExtensions.Hide(v_ButtonTown);
            Extensions.ComponentExtensions.Hide(v_ButtonShop);
            Extensions.ComponentExtensions.Show(v_ButtonRoomOverview);
        }
        // The trash target stays hidden until a drag starts; RunScreen then swaps it with the
        // button container.
        Extensions.ComponentExtensions.Hide(v_ButtonTrash);
        v_Textmesh_Gold.SetText(GameUtils.FormatThousands(GameState.CurrentRun.GetGold()));
        ScreenBase.audioControl.PlayMusic(AudioControl.eMusicTracks.Screen_Inventory);
        // The heal effect plays on potion use and the sparks effect on attribute increases; both
        // are reused for the life of the screen.
        pHitEffectInfo = new EffectSet(EffectTypes.eEffectTypesImpact.Heal, EffectTypes.eEffectSounds.Heal, EffectTypes.eEffectTypesProjectile.None, EffectTypes.eEffectSounds.None, -1f);
        pLevelUpEffectInfo = new EffectSet(EffectTypes.eEffectTypesImpact.Sparks, EffectTypes.eEffectSounds.None, EffectTypes.eEffectTypesProjectile.None, EffectTypes.eEffectSounds.None, -1f);
        Extensions.ComponentExtensions.Hide(v_Effect);
        // Preselects the first backpack item so the item panel is not empty when the backpack has
        // content.
        if (Extensions.ComponentExtensions.IsEmpty(items) == false)
        {
            _SelectedItemInstance(items[0]);
        }
        else
        {
            _SelectedItemInstance(null);
        }
        // Records are saved here only when there is no checkpoint.
        if (checkpoint == null)
        {
            SaveManager.SaveRecords();
        }
        if (leveled_up == true)
        {
            v_Popup_LevelGained.Open();
        }
        // Shows a reorder hint over the last hero, for 15 and 2 seconds as passed to ShowText,
        // only in the first room and only while fewer than four dungeons are completed.
        if (GameState.CurrentRun.CurrentRoom == DialogSlot.Slot0 && GameState.GetCompletedDungeons() < 4)
        {
            Extensions.ComponentExtensions.Last(heroes).v_SpeechBubble.ShowText(GetLocalizedText(EnumKey.Inventory_MessageHeroReorder), 15f, 2f);
        }
    }

    /// <summary>
    /// Tries a level-up on the first three heroes. No call is short-circuited: all three are tried
    /// even after one succeeds, and the result is true if any succeeded.
    /// </summary>
    private bool HasLeveledUp()
    {
        // Creates the hero objects and positions them before TryLevelUp touches them.
        InitializeHeroes();
        _UpdateHeroLevelingOperation();
        bool result = false;
        for (int i = 0; i < 3; i++)
        {
            if (heroes[i].TryLevelUp())
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Places heroes 0, 1 and 2 in one column at x 22 and depth 30, at y 200, 165 and 130 in that
    /// order. After OnDropItem swaps array entries, calling this again is what moves the swapped
    /// heroes on screen.
    /// </summary>
    private void _UpdateHeroLevelingOperation()
    {
        for (int i = 0; i < 3; i++)
        {
            float ypos = c200f;
            if (i == 1)
            {
                ypos = c165f;
            }
            if (i == 2)
            {
                ypos = c130f;
            }
            Extensions.ComponentExtensions.SetLocalPosition(heroes[i], c22f, ypos, c30f);
            heroes[i].SetSelectorVisible(true);
        }
    }


    /// <summary>
    /// Rebuilds the backpack counter and puts every hero's items into the equipment container, then
    /// shows only the selected hero's items or skills according to the current tab.
    /// </summary>
    private void _ArrangeHeroesForInventory()
    {
        // Counter text is the localized label, a line break and then used/capacity, for example
        // "Backpack\n6/8" with 6 items and capacity 8.
        v_BackpackCount.text = GetLocalizedText(EnumKey.Inventory_Backpack) + "\n" + GameState.CurrentRun.Items.Count.ToString() + "/" +
            GameState.GetBackpackCapacity().ToString();
        // Red means the backpack is full, so items dropped into it may not fit.
        if (GameState.HasBackpackSpace() == true)
        {
            v_BackpackCount.color = NormalColor;
        }
        else
        {
            v_BackpackCount.color = RedColor;
        }
        v_BackpackCount.Commit();
        v_Container_Backpack.SelectItem(pDraggedItem);
        v_Container_Backpack.Refresh();
        // Every hero's items are hidden and moved under the equipment container at depth 80 first,
        // so the previously selected hero's items do not remain on screen after a switch.
        for (int i = 0; i < heroes.Length; i++)
        {
            heroes[i].SetItemsVisible(false);
            heroes[i].SetPassiveItemsVisible(false);
            for (int j = 0; j < heroes[i].ActiveItems.Length; j++)
            {
                if (heroes[i].ActiveItems[j] != null)
                {
                    Extensions.ComponentExtensions.SetParent(heroes[i].ActiveItems[j], v_Container_Equipment.transform);
                    Extensions.ComponentExtensions.SetLocalZ(heroes[i].ActiveItems[j], 80.0f);
                }
            }

            for (int j = 0; j < heroes[i].PassiveItems.Length; j++)
            {
                if (heroes[i].PassiveItems[j] != null)
                {
                    Extensions.ComponentExtensions.SetParent(heroes[i].PassiveItems[j], v_Container_Equipment.transform);
                    Extensions.ComponentExtensions.SetLocalZ(heroes[i].PassiveItems[j], 80.0f);
                }
            }
        }
        // The tab is read from the selected hero; _TabulatorPress keeps it the same on all heroes.
        switch (pSelectedHero.BattleUi)
        {
            case BattleGUI.Tabulator.Equipment:
                // Slot positions are given in screen-local units and then shifted by minus the
                // container's local position, so they land at the same spots whatever the
                // container's offset. The layout is active 0 at (27,69) mirrored, active 1 at
                // (97,69), body at (62,69), head at (62,104) and trinket at (27,104).
                // _DragAndDropItemPositions tests against these same coordinates.
                if (pSelectedHero.ActiveItems[0] != null)
                {
                    Extensions.ComponentExtensions.SetLocalPosition(pSelectedHero.ActiveItems[0], 27.0f, 69.0f);
                    Extensions.ComponentExtensions.Translate(pSelectedHero.ActiveItems[0], -Extensions.ComponentExtensions.GetLocalPosition(v_Container_Equipment));
                    Extensions.ComponentExtensions.Show(pSelectedHero.ActiveItems[0]);
                    pSelectedHero.ActiveItems[0].SetFlip(true);
                }
                if (pSelectedHero.ActiveItems[1] != null)
                {
                    Extensions.ComponentExtensions.SetLocalPosition(pSelectedHero.ActiveItems[1], c97f, 69.0f);
                    Extensions.ComponentExtensions.Translate(pSelectedHero.ActiveItems[1], -Extensions.ComponentExtensions.GetLocalPosition(v_Container_Equipment));
                    Extensions.ComponentExtensions.Show(pSelectedHero.ActiveItems[1]);
                    pSelectedHero.ActiveItems[1].SetFlip(false);
                }
                if (pSelectedHero.PassiveItems[0] != null)
                {
                    Extensions.ComponentExtensions.SetLocalPosition(pSelectedHero.PassiveItems[0], 62f, 69f);
                    Extensions.ComponentExtensions.Translate(pSelectedHero.PassiveItems[0], -Extensions.ComponentExtensions.GetLocalPosition(v_Container_Equipment));
                    Extensions.ComponentExtensions.Show(pSelectedHero.PassiveItems[0]);
                }
                if (pSelectedHero.PassiveItems[1] != null)
                {
                    Extensions.ComponentExtensions.SetLocalPosition(pSelectedHero.PassiveItems[1], 62f, 104f);
                    Extensions.ComponentExtensions.Translate(pSelectedHero.PassiveItems[1], -Extensions.ComponentExtensions.GetLocalPosition(v_Container_Equipment));
                    Extensions.ComponentExtensions.Show(pSelectedHero.PassiveItems[1]);
                }
                if (pSelectedHero.PassiveItems[2] != null)
                {
                    Extensions.ComponentExtensions.SetLocalPosition(pSelectedHero.PassiveItems[2], 27f, 104f);
                    Extensions.ComponentExtensions.Translate(pSelectedHero.PassiveItems[2], -Extensions.ComponentExtensions.GetLocalPosition(v_Container_Equipment));
                    Extensions.ComponentExtensions.Show(pSelectedHero.PassiveItems[2]);
                }
                break;
            case BattleGUI.Tabulator.Skills:
                // Skills sit at depth -10 so they draw in front of the equipment items at depth
                // 80, and each skill's short description fills the label with the same index.
                for (int i = 0; i < pSelectedHero.ActiveSkills.Length; i++)
                {
                    Extensions.ComponentExtensions.SetParent(pSelectedHero.ActiveSkills[i], v_Container_Equipment.transform);
                    Extensions.ComponentExtensions.SetLocalPosition(pSelectedHero.ActiveSkills[i], SkillXPositions[i], SkillYPositions[i]);
                    Extensions.ComponentExtensions.Translate(pSelectedHero.ActiveSkills[i], -Extensions.ComponentExtensions.GetLocalPosition(v_Container_Equipment));
                    Extensions.ComponentExtensions.SetLocalZ(pSelectedHero.ActiveSkills[i], -10f);
                    Extensions.ComponentExtensions.Show(pSelectedHero.ActiveSkills[i]);
                    v_TextmeshHeroSkillNames[i].SetText(pSelectedHero.ActiveSkills[i].GetDescription(true));
                }
                break;
        }
        // Keeps the selection only if the item is still visible. An item of a hero who was just
        // deselected is now hidden, so the selection drops to none instead of pointing at an item
        // that cannot be seen.
        if (pDraggedItem != null && Extensions.ComponentExtensions.IsVisible(pDraggedItem) == true)
        {
            _SelectedItemInstance(pDraggedItem);
        }
        else
        {
            _SelectedItemInstance(null);
        }
    }

    /// <summary>
    /// Per-frame update. Markers are refreshed even while paused, and the blink, the drag tracking
    /// and the drop area run only when the game is not paused.
    /// </summary>
    protected override void RunScreen()
    {
        for (int i = 0; i < heroes.Length; i++)
        {
            // heroes[i] is paired with GameState.CurrentRun.Heroes[i] by index; OnDropItem swaps
            // both arrays together to keep that pairing valid.
            if (heroes[i].IsAlive() == true && (int)GameState.CurrentRun.Heroes[i].AttributePoints > 0)
            {
                Extensions.ComponentExtensions.Show(v_LevelUpMarkers[i]);
            }
            else
            {
                Extensions.ComponentExtensions.Hide(v_LevelUpMarkers[i]);
            }
        }
        if (GameUtils.pPause == true)
        {
            return;
        }
        if (pSelectedHero.IsAlive() == true)
        {
            // The leftover time is subtracted rather than reset, so the blink keeps a steady 0.2 s
            // period. For example, 0.21 s accumulated toggles the frame and carries 0.01 s into
            // the next period.
            pHeroBlinkTimer += Time.deltaTime;
            if (pHeroBlinkTimer >= c0_2f)
            {
                pHeroBlinkTimer -= c0_2f;
                pHeroBlinking = !pHeroBlinking;
                if (pHeroBlinking == true)
                {
                    pSelectedHero.SetIdleFrame(true);
                }
                else
                {
                    pSelectedHero.SetFrame(Character.eAnimationFrames.Walking, false);
                }
            }
        }
        _DragAndDropItemPositions();
        // The hero drop area gets mouse-up and the cursor each frame and raises its enter, leave
        // and drop callbacks from that.
        pBeautyContainer.Update(Input.GetMouseButtonUp(0), GetMouseWorldPosition());
        // During a real drag (any state beyond Pressed) the normal buttons are hidden and the
        // trash target is shown in their place.
        bool d = !(pDragAndDropMode == DragState.None || pDragAndDropMode == DragState.Pressed);
        Extensions.ComponentExtensions.SetVisible(v_Container_Buttons, !d);
        Extensions.ComponentExtensions.SetVisible(v_ButtonTrash, d);
    }

    /// <summary>
    /// Runs the drag state machine: it promotes a press to a drag, finds the target under the
    /// cursor in a fixed priority order, and applies the result when the mouse button is up.
    /// </summary>
    private void _DragAndDropItemPositions()
    {
        // Nothing is tracked while the achievement popup is visible, so a drag pauses under it and
        // resumes once it closes.
        if (pDragAndDropMode == DragState.None || Extensions.ComponentExtensions.IsVisible(v_Popup_Achievement) == true)
        {
            return;
        }
        if (pDragAndDropMode == DragState.Pressed)
        {
            Vector2 mouse_position = GetMouseWorldPosition();
            // Either axis reaching 8 units starts the drag. A press at (100,50) moved to (105,58)
            // starts it on dy = 8, while (107,57) does not.
            if (Mathf.Abs(mouse_position.x - pDragAndDropInitialPosition.x) >= c8f ||
                Mathf.Abs(mouse_position.y - pDragAndDropInitialPosition.y) >= c8f)
            {
                Extensions.ComponentExtensions.Show(v_DragAndDropItem);
                // The floating copy is rebuilt from the item's sprite layers. All copy sprites are
                // hidden first, then layers are copied from index 0, or only the last layer when
                // the item is unique.
                for (int i = 0; i < v_DragAndDropItemSprites.Length; i++)
                {
                    Extensions.ComponentExtensions.Hide(v_DragAndDropItemSprites[i]);
                }
                for (int i = pDraggedItem.IsUnique() == true ? pDraggedItem.m_SpriteArray.Length - 1 : 0; i < pDraggedItem.m_SpriteArray.Length; i++)
                {
                    Extensions.ComponentExtensions.Show(v_DragAndDropItemSprites[i]);
                    v_DragAndDropItemSprites[i].spriteId = pDraggedItem.m_SpriteArray[i].spriteId;
                }
                pDragAndDropMode = DragState.Dragging;
            }
        }
        DragState old_mode = pDragAndDropMode;
        int old_index = -1;
        // Also runs in the same frame a press was promoted above. The state drops back to Dragging
        // each frame so a target lasts only while the cursor stays over it.
        if (pDragAndDropMode != DragState.Pressed)
        {
            Extensions.ComponentExtensions.SetLocalPosition(v_DragAndDropItem, GetMouseWorldPosition());
            pDragAndDropMode = DragState.Dragging;
            Extensions.ComponentExtensions.Hide(v_DragAndDropFlash);
            Extensions.ComponentExtensions.Hide(v_DragAndDropFlashBackpack);
            Extensions.ComponentExtensions.Hide(v_DragAndDropFlashTrash);
            v_DragAndDropFlashFill.color = TransparentColor;
            Vector2 drag_position = (Vector2)Extensions.ComponentExtensions.GetLocalPosition(v_DragAndDropItem);
            // Hit box of the floating item, extending one GridWidth on each side of its centre.
            // Every target test below uses this box and passes the four edges as left, right, top,
            // bottom.
            float old_left = Extensions.ComponentExtensions.GetLocalPosition(v_DragAndDropItem).x - Item.GridWidth;
            float old_right = Extensions.ComponentExtensions.GetLocalPosition(v_DragAndDropItem).x + Item.GridWidth;
            float old_top = Extensions.ComponentExtensions.GetLocalPosition(v_DragAndDropItem).y + Item.GridWidth;
            float old_bottom = Extensions.ComponentExtensions.GetLocalPosition(v_DragAndDropItem).y - Item.GridWidth;
            // Target priority is equipment slots, then backpack cell, then trash, then hero for
            // potions. Every later test requires the state to still be Dragging, so the first
            // match wins. Equipment slots count only for a living hero on the Equipment tab.
            if (pSelectedHero.IsAlive() == true && pSelectedHero.BattleUi == BattleGUI.Tabulator.Equipment)
            {
                switch (pDraggedItem.GetItemType())
                {
                    case eItemTypes.Active2:
                        // Slot 0 is tested before slot 1. The slot already holding the dragged
                        // item is skipped, so dropping an active item back onto its own slot does
                        // nothing.
                        if (pDraggedItem != pSelectedHero.ActiveItems[0] &&
                            GameUtils.Overlaps(old_left, old_right, old_top, old_bottom,
                                27f - Item.GridWidth, 27f + Item.GridWidth, 69f + Item.GridWidth, 69f - Item.GridWidth) == true)
                        {
                            Extensions.ComponentExtensions.Show(v_DragAndDropFlash);
                            Extensions.ComponentExtensions.SetLocalPosition(v_DragAndDropFlash, 27f, 69f);
                            pDragAndDropMode = DragState.EquipActive;
                        }
                        else if (pDraggedItem != pSelectedHero.ActiveItems[1] &&
                            GameUtils.Overlaps(old_left, old_right, old_top, old_bottom,
                                c97f - Item.GridWidth, c97f + Item.GridWidth,
                                69f + Item.GridWidth, 69f - Item.GridWidth) == true)
                        {
                            Extensions.ComponentExtensions.Show(v_DragAndDropFlash);
                            Extensions.ComponentExtensions.SetLocalPosition(v_DragAndDropFlash, c97f, 69f);
                            pDragAndDropMode = DragState.EquipActiveSecond;
                        }
                        break;
                    case eItemTypes.Passive:
                        // A passive item can only target the one slot for its type: body at index
                        // 0, head at 1, trinket at 2.
                        switch (pDraggedItem.PassiveItem.GetPassiveType())
                        {
                            case eItemPassiveTypes.Body:
                                if (pDraggedItem != pSelectedHero.PassiveItems[0] &&
                                    GameUtils.Overlaps(old_left, old_right, old_top, old_bottom,
                                        62f - Item.GridWidth, 62f + Item.GridWidth, 69f + Item.GridWidth, 69f - Item.GridWidth) == true)
                                {
                                    Extensions.ComponentExtensions.Show(v_DragAndDropFlash);
                                    Extensions.ComponentExtensions.SetLocalPosition(v_DragAndDropFlash, 62f, 69f);
                                    pDragAndDropMode = DragState.EquipBody;
                                }
                                break;
                            case eItemPassiveTypes.Head:
                                if (pDraggedItem != pSelectedHero.PassiveItems[1] &&
                                    GameUtils.Overlaps(old_left, old_right, old_top, old_bottom,
                                        62f - Item.GridWidth, 62f + Item.GridWidth, 104f + Item.GridWidth, 104f - Item.GridWidth) == true)
                                {
                                    Extensions.ComponentExtensions.Show(v_DragAndDropFlash);
                                    Extensions.ComponentExtensions.SetLocalPosition(v_DragAndDropFlash, 62f, 104f);
                                    pDragAndDropMode = DragState.EquipHead;
                                }
                                break;
                            case eItemPassiveTypes.Trinket:
                                if (pDraggedItem != pSelectedHero.PassiveItems[2] &&
                                    GameUtils.Overlaps(old_left, old_right, old_top, old_bottom,
                                        27f - Item.GridWidth, 27f + Item.GridWidth, 104f + Item.GridWidth, 104f - Item.GridWidth) == true)
                                {
                                    Extensions.ComponentExtensions.Show(v_DragAndDropFlash);
                                    Extensions.ComponentExtensions.SetLocalPosition(v_DragAndDropFlash, 27f, 104f);
                                    pDragAndDropMode = DragState.EquipTrinket;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
            // The second argument is true when the dragged item is not in the backpack, that is,
            // when it comes from an equipment slot. A result of -1 means no backpack cell is under
            // the cursor.
            old_index = v_Container_Backpack.GetItemIndexAt((Vector2)Extensions.ComponentExtensions.GetLocalPosition(v_DragAndDropItem), !items.Contains(pDraggedItem));
            if (pDragAndDropMode == DragState.Dragging && old_index >= 0)
            {
                Extensions.ComponentExtensions.Show(v_DragAndDropFlashBackpack);
                Extensions.ComponentExtensions.Show(v_DragAndDropFlash);
                Extensions.ComponentExtensions.SetLocalPosition(v_DragAndDropFlash, v_Container_Backpack.GetItemPosition(old_index));
                pDragAndDropMode = DragState.MoveInBackpack;
            }
            // The trash box is the button's full width and height centred on its local position.
            if (pDragAndDropMode == DragState.Dragging
                && GameUtils.Overlaps(old_left, old_right, old_top, old_bottom,
                Extensions.ComponentExtensions.GetLocalPosition(v_ButtonTrash).x - Extensions.ComponentExtensions.GetWidth(v_ButtonTrash) * 0.5f,
                Extensions.ComponentExtensions.GetLocalPosition(v_ButtonTrash).x + Extensions.ComponentExtensions.GetWidth(v_ButtonTrash) * 0.5f,
                Extensions.ComponentExtensions.GetLocalPosition(v_ButtonTrash).y + Extensions.ComponentExtensions.GetHeight(v_ButtonTrash) * 0.5f,
                Extensions.ComponentExtensions.GetLocalPosition(v_ButtonTrash).y - Extensions.ComponentExtensions.GetHeight(v_ButtonTrash) * 0.5f) == true)
            {
                Extensions.ComponentExtensions.Show(v_DragAndDropFlashTrash);
                pDragAndDropMode = DragState.Trash;
            }
            int new_hovered_index = -1;
            // When a potion overlaps the selector buttons of more than one living hero, the hero
            // whose selector is vertically closest to the item wins. The search starts from 9999
            // so any real distance replaces it.
            if (pDragAndDropMode == DragState.Dragging && pDraggedItem.GetItemType() == eItemTypes.Potion)
            {
                float closest_vertical_distance = 9999f;
                for (int i = 0; i < heroes.Length; i++)
                {
                    CharacterHero c_hero = heroes[i];
                    if (c_hero.IsAlive() == true && GameUtils.Overlaps(old_left, old_right, old_top, old_bottom,
                        Extensions.ComponentExtensions.GetWorldLeft(c_hero.GetSelectorButton()),
                        Extensions.ComponentExtensions.GetWorldRight(c_hero.GetSelectorButton()),
                        Extensions.ComponentExtensions.GetWorldTop(c_hero.GetSelectorButton()),
                        Extensions.ComponentExtensions.GetWorldBottom(c_hero.GetSelectorButton())) == true)
                    {
                        float vertical_difference = Mathf.Abs(Extensions.ComponentExtensions.GetLocalPosition(c_hero).y +
                            Extensions.ComponentExtensions.GetLocalPosition(c_hero.GetSelectorButton()).y - drag_position.y);
                        if (vertical_difference < closest_vertical_distance)
                        {
                            closest_vertical_distance = vertical_difference;
                            new_hovered_index = i;
                        }
                    }
                }
                if (new_hovered_index >= 0)
                {
                    Extensions.ComponentExtensions.Show(v_DragAndDropFlash);
                    // The flash sits 16 units above the hero's origin and turns green to mark a
                    // valid potion target.
                    Extensions.ComponentExtensions.SetLocalPosition(v_DragAndDropFlash, Extensions.ComponentExtensions.GetLocalPosition(heroes[new_hovered_index]).x,
                        Extensions.ComponentExtensions.GetLocalPosition(heroes[new_hovered_index]).y + 16.0f);
                    v_DragAndDropFlashFill.color = DefaultGreenColor;
                    pDragAndDropMode = DragState.UsePotion;
                }
            }
            // The enter sound plays when the cursor moves onto a new target, or to a different
            // hero while the state stays UsePotion, but not every frame spent over the same
            // target.
            if (pDragAndDropMode != DragState.Dragging && (old_mode != pDragAndDropMode || (pHoveredOverHeroIndex != new_hovered_index && new_hovered_index >= 0)))
            {
                ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.DragDropEnter);
            }
            pHoveredOverHeroIndex = new_hovered_index;
        }
        // Button released: the drop is applied for whatever target was found in this frame, and
        // then the screen is rebuilt.
        if (UnityEngine.Input.GetMouseButton(0) == false)
        {
            Extensions.ComponentExtensions.Hide(v_DragAndDropItem);
            Extensions.ComponentExtensions.Hide(v_DragAndDropFlash);
            Extensions.ComponentExtensions.Hide(v_DragAndDropFlashBackpack);
            Extensions.ComponentExtensions.Hide(v_DragAndDropFlashTrash);
            // The health fraction is taken before any equipment change, because RecalculateStats
            // may change MaxHealth. Health is then scaled to keep the same fraction: 30/40 = 0.75
            // becomes 45 after the maximum rises to 60.
            float percentage = (int)pSelectedHero.GetHealth() / (float)(int)pSelectedHero.MaxHealth;
            bool update_player_stats = true;
            switch (pDragAndDropMode)
            {
                case DragState.EquipActive:
                case DragState.EquipActiveSecond:
                    int swap_index = 0;
                    if (pDragAndDropMode == DragState.EquipActiveSecond)
                    {
                        swap_index = 1;
                    }
                    _InventorySwapEquipment(swap_index);
                    ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.Equip);
                    break;
                case DragState.EquipBody:
                    _InventorySwapPassive(0);
                    ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.Equip);
                    break;
                case DragState.EquipHead:
                    _InventorySwapPassive(1);
                    ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.Equip);
                    break;
                case DragState.EquipTrinket:
                    _InventorySwapPassive(2);
                    ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.Equip);
                    break;
                case DragState.MoveInBackpack:
                    // Reordering inside the backpack: the item is removed at its old index and
                    // inserted at the target index in both items and the run's item list, which
                    // keeps them parallel. With [A,B,C], dragging A onto index 2 gives [B,C] and
                    // then [B,C,A]. A target index past the end appends instead.
                    if (items.Contains(pDraggedItem))
                    {
                        int current_index = items.IndexOf(pDraggedItem);
                        if (current_index != old_index)
                        {
                            ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.Equip);
                            items.RemoveAt(current_index);
                            GameState.CurrentRun.Items.RemoveAt(current_index);
                            if (old_index <= items.Count)
                            {
                                items.Insert(old_index, pDraggedItem);
                                GameState.CurrentRun.Items.Insert(old_index, pDraggedItem.GetItemData());
                            }
                            else
                            {
                                items.Add(pDraggedItem);
                                GameState.CurrentRun.Items.Add(pDraggedItem.GetItemData());
                            }
                        }
                    }
                    else
                    {
                        // Unequipping into the backpack: the item is placed at the target cell,
                        // then the slot it came from is cleared in the hero and in the run's hero
                        // data.
                        ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.Equip);
                        if (old_index <= items.Count)
                        {
                            items.Insert(old_index, pDraggedItem);
                            GameState.CurrentRun.Items.Insert(old_index, pDraggedItem.GetItemData());
                        }
                        else
                        {
                            items.Add(pDraggedItem);
                            GameState.CurrentRun.Items.Add(pDraggedItem.GetItemData());
                        }
                        switch (pDraggedItem.GetItemType())
                        {
                            case eItemTypes.Active2:
                                int active_index = 0;
                                if (pDraggedItem == pSelectedHero.ActiveItems[1])
                                {
                                    active_index = 1;
                                }
                                pSelectedHero.ActiveItems[active_index] = null;
                                GameState.CurrentRun.Heroes[pSelectedHero.SlotIndex].ActiveEquipment[active_index] = null;
                                break;
                            case eItemTypes.Passive:
                                // The passive type's numeric value is used directly as the slot
                                // index, matching the body 0, head 1, trinket 2 order used by the
                                // EquipBody, EquipHead and EquipTrinket cases.
                                int passive_index = (int)pDraggedItem.PassiveItem.GetPassiveType();
                                pSelectedHero.PassiveItems[passive_index] = null;
                                GameState.CurrentRun.Heroes[pSelectedHero.SlotIndex].Accessories[passive_index] = null;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case DragState.Trash:
                    _SelectedItemTrash();
                    break;
                case DragState.UsePotion:
                    _SelectedItemUsePotion(heroes[pHoveredOverHeroIndex]);
                    // _SelectedItemUsePotion already refreshes the stats, and the health rescale
                    // is skipped so the healing just applied is not overwritten with the old
                    // fraction.
                    update_player_stats = false;
                    break;
                default:
                    break;
            }
            if (update_player_stats == true)
            {
                pSelectedHero.RecalculateStats();
                pSelectedHero.SetHealth((ObscuredInt)GameUtils.RoundToInt(percentage * (int)pSelectedHero.MaxHealth));
            }
            // Reaching here also covers a press that never became a drag; in that case the default
            // branch only recalculates stats and redraws.
            pDragAndDropMode = DragState.None;
            _HeroSelected(pSelectedHero);
        }
    }

    /// <summary>
    /// Puts the dragged active item into slot aIndex. From the backpack, it leaves the backpack and
    /// any item already in the slot is appended to the backpack's end. From the other active slot,
    /// the two slots swap: with slots [X,Y], dropping X on slot 1 first sets slot 0 to Y and then
    /// slot 1 to X, giving [Y,X].
    /// </summary>
    private void _InventorySwapEquipment(int aIndex)
    {
        if (pDraggingFromBackpack == true)
        {
            items.Remove(pDraggedItem);
            GameState.CurrentRun.Items.Remove(pDraggedItem.GetItemData());
            if (pSelectedHero.ActiveItems[aIndex] != null)
            {
                items.Add(pSelectedHero.ActiveItems[aIndex]);
                GameState.CurrentRun.Items.Add(pSelectedHero.ActiveItems[aIndex].GetItemData());
            }
        }
        else
        {
            if (pDraggedItem == pSelectedHero.ActiveItems[0])
            {
                pSelectedHero.ActiveItems[0] = pSelectedHero.ActiveItems[1];
                GameState.CurrentRun.Heroes[pSelectedHero.SlotIndex].ActiveEquipment[0] = GameState.CurrentRun.Heroes[pSelectedHero.SlotIndex].ActiveEquipment[1];
            }
            else
            {
                pSelectedHero.ActiveItems[1] = pSelectedHero.ActiveItems[0];
                GameState.CurrentRun.Heroes[pSelectedHero.SlotIndex].ActiveEquipment[1] = GameState.CurrentRun.Heroes[pSelectedHero.SlotIndex].ActiveEquipment[0];
            }
        }
        pSelectedHero.ActiveItems[aIndex] = pDraggedItem.ActiveItem;
        GameState.CurrentRun.Heroes[pSelectedHero.SlotIndex].ActiveEquipment[aIndex] = pDraggedItem.ActiveItem.GetItemData();
    }

    /// <summary>
    /// Equips a passive item into slot aIndex and moves any item already there to the end of the
    /// backpack. List.Remove leaves a list unchanged when the item is not in it.
    /// </summary>
    private void _InventorySwapPassive(int aIndex)
    {
        items.Remove(pDraggedItem);
        GameState.CurrentRun.Items.Remove(pDraggedItem.GetItemData());
        if (pSelectedHero.PassiveItems[aIndex] != null)
        {
            items.Add(pSelectedHero.PassiveItems[aIndex]);
            GameState.CurrentRun.Items.Add(pSelectedHero.PassiveItems[aIndex].GetItemData());
        }
        pSelectedHero.PassiveItems[aIndex] = pDraggedItem.PassiveItem;
        GameState.CurrentRun.Heroes[pSelectedHero.SlotIndex].Accessories[aIndex] = pDraggedItem.PassiveItem.GetPassiveData();
    }

    /// <summary>
    /// Selects aHero and redraws the whole panel. The marker, frame and blink reset happen only
    /// when the hero actually changes, so calling it with the current hero is a plain refresh.
    /// </summary>
    private void _HeroSelected(CharacterHero aHero)
    {
        bool same_hero = pSelectedHero == aHero;
        if (same_hero == false)
        {
            // Living heroes among the first three go back to the idle frame, so the previous hero
            // does not stay on the walking frame.
            for (int i = 0; i < 3; i++)
            {
                if (heroes[i].IsAlive() == true)
                {
                    heroes[i].SetIdleFrame(true);
                }
            }
            pSelectedHero = aHero;
            // The marker becomes a child of the hero, 16 units above its origin and 2 units in
            // front, so it follows the hero when OnDropItem moves it.
            Extensions.ComponentExtensions.SetParent(v_SelectionMarkerHero, pSelectedHero);
            Extensions.ComponentExtensions.SetLocalPosition(v_SelectionMarkerHero, 0.0f, 16.0f, -2.0f);
            pHeroBlinkTimer = 0.0f;
            pHeroBlinking = false;
            if (pSelectedHero.IsAlive() == true)
            {
                pSelectedHero.SetFrame(Character.eAnimationFrames.Walking, false);
            }
        }
        _UpdateHeroLevelingMenu();
        _ArrangeHeroesForInventory();
        // Set last because the nested _SelectedItemInstance may start a Pressed state from the
        // same click. Clearing it here keeps a click on a hero from starting a drag of the
        // selected item.
        pDragAndDropMode = DragState.None;
    }

    /// <summary>
    /// Writes the selected hero's name, level, health, experience, immunities, attributes and
    /// combat values into the text meshes, after repositioning the heroes and recalculating stats.
    /// </summary>
    private void _UpdateMenuStatsData()
    {
        _UpdateHeroLevelingOperation();
        pSelectedHero.RecalculateStats();
        v_HeroHPGauge.UpdateFill((int)pSelectedHero.GetHealth() / (float)(int)pSelectedHero.GetMaxHealth());

        v_HeroTexts[0].text = pSelectedHero.GetName();
        v_HeroTexts[1].text = pSelectedHero.GetRaceName();
        v_HeroTexts[2].text = pSelectedHero.GetClassName();
        v_HeroTexts[3].text = GetLocalizedText(EnumKey.Inventory_Hero_Level) + " " + pSelectedHero.GetLevel().ToString();
        v_HeroTexts[4].text = pSelectedHero.GetHealth().ToString() + " / " + pSelectedHero.MaxHealth.ToString();
        v_HeroTexts[5].text = GameUtils.FormatThousands((int)pSelectedHero.GetExperience());
        // At max level the next-level label is blanked and replaced by the maximum-level text.
        // Below it, the next level's threshold is read from ExpTable at index level + 1.
        if ((int)pSelectedHero.GetLevel() >= (int)GameBalance.MaxLevel)
        {
            v_HeroLevelUpEXPLabel.SetText(string.Empty);
            v_HeroTexts[6].text = GetLocalizedText(EnumKey.Inventory_MaximumLevel);
        }
        else
        {
            v_HeroLevelUpEXPLabel.SetText(GetLocalizedText(EnumKey.Inventory_LevelUp) + ":");
            v_HeroTexts[6].text = GameUtils.FormatThousands((int)GameBalance.ExpTable[(int)pSelectedHero.GetLevel() + 1]);
        }
        v_HeroTexts[8].text = string.Empty;
        // Element values 1 to 4 are listed when their summed item bonus rounds above 0%. A bonus
        // of 0.25 appears as the element glyph, "|25%" and a space.
        for (int i = 1; i < 5; i++)
        {
            int value = GameUtils.RoundToInt((float)pSelectedHero.SumItemElementBonus((eElements)i) * 100f);
            if (value > 0)
            {
                v_HeroTexts[8].text += GlyphTables.GetElementGlyph((eElements)i)
                + "|" + value.ToString() + "% ";
            }
        }
        v_HeroTexts[9].text = string.Empty;
        // Status effects from 1 up to but not including COUNT add their glyph when the hero's
        // modifier for them is above zero.
        for (int i = 1; i < (int)eStatusEffects.COUNT; i++)
        {
            if ((float)pSelectedHero.GetEffectModifier((eStatusEffects)i) > 0f)
            {
                v_HeroTexts[9].text +=
                GlyphTables.GetStatusEffectGlyph((eStatusEffects)i) + " ";
            }
        }


        v_HeroTexts[7].text = string.Empty;
        // The heading appears only when at least one element or status glyph was written.
        if (v_HeroTexts[8].text != string.Empty || v_HeroTexts[9].text != string.Empty)
        {
            v_HeroTexts[7].text = GetLocalizedText(EnumKey.Inventory_Immunities) + ":";
        }
        else
        {
            v_HeroTexts[7].text = string.Empty;
        }

        if (pSelectedHero.IsAlive() == true)
        {
            v_HeroTexts[4].color = Color.white;
        }
        else
        {
            v_HeroTexts[4].color = Color.red;
        }
        // tk2dTextMesh needs Commit for the new text and colour to be drawn.
        for (int i = 0; i < v_HeroTexts.Length; i++)
        {
            v_HeroTexts[i].Commit();
        }

        v_HeroAttributes[0].text = pSelectedHero.Life.ToString();
        v_HeroAttributes[1].text = pSelectedHero.Faith.ToString();
        v_HeroAttributes[2].text = pSelectedHero.Dexterity.ToString();
        v_HeroAttributes[3].text = pSelectedHero.Strength.ToString();
        v_HeroAttributes[4].text = pSelectedHero.Intelligence.ToString();
        for (int i = 0; i < 5; i++)
        {
            v_HeroAttributes[i].Commit();
        }

        v_HeroSkills[0].text = pSelectedHero.PhysicalAttack.ToString();
        v_HeroSkills[1].text = pSelectedHero.MagicAttack.ToString();
        v_HeroSkills[2].text = pSelectedHero.Accuracy.ToString();
        v_HeroSkills[3].text = pSelectedHero.Critical.ToString();
        v_HeroSkills[4].text = pSelectedHero.PhysicalDamage.ToString();
        v_HeroSkills[5].text = pSelectedHero.MagicalDamage.ToString();
        for (int i = 0; i < 6; i++)
        {
            v_HeroSkills[i].Commit();
        }
    }

    /// <summary>
    /// Makes aItem the selected item and redraws the item panel and the backpack highlight; null
    /// clears the selection. It also arms a drag when the mouse button went down in this frame, so
    /// a click on an item both selects it and can begin dragging it.
    /// </summary>
    private void _SelectedItemInstance(Item aItem)
    {
        pDraggedItem = aItem;
        Extensions.ComponentExtensions.Hide(v_DisplayItemActive);
        Extensions.ComponentExtensions.Hide(v_DisplayItemPassive);
        Extensions.ComponentExtensions.Hide(v_ButtonItemDescription);
        Extensions.ComponentExtensions.Hide(v_SelectionMarkerItemEquipment);
        if (pDraggedItem != null)
        {
            // Skills can be selected but never dragged. The press position and the backpack origin
            // are stored for the threshold check and for _InventorySwapEquipment.
            if (Input.GetMouseButtonDown(0) && pDraggedItem.IsSkill() == false)
            {
                pDraggingFromBackpack = items.Contains(pDraggedItem);
                pDragAndDropMode = DragState.Pressed;
                pDragAndDropInitialPosition = GetMouseWorldPosition();
            }
            Extensions.ComponentExtensions.Show(v_ButtonItemDescription);
            // Equipped items get a marker 5 units in front of them; backpack items are highlighted
            // by the grid's SelectItem instead.
            if (!items.Contains(pDraggedItem))
            {
                Extensions.ComponentExtensions.Show(v_SelectionMarkerItemEquipment);
                Extensions.ComponentExtensions.SetLocalPosition(v_SelectionMarkerItemEquipment, Extensions.ComponentExtensions.GetLocalPosition(aItem).x,
                    Extensions.ComponentExtensions.GetLocalPosition(aItem).y, Extensions.ComponentExtensions.GetLocalPosition(aItem).z - 5.0f);
            }
            _ShowHideDescription(pDraggedItemDescription);
        }
        v_Container_Backpack.SelectItem(pDraggedItem);
        v_Container_Backpack.Refresh();
        RefreshUI();
    }

    /// <summary>
    /// The points container shows only while the hero has unspent attribute points. The "+n" labels
    /// show the hero's current value for each attribute in the order life, faith, dexterity,
    /// strength, intelligence.
    /// </summary>
    private void _UpdateHeroLevelingMenu()
    {
        if ((int)pSelectedHero.GetAttributePoints() > 0)
        {
            Extensions.ComponentExtensions.Show(v_HeroLevelingContainer);
            v_HeroSkillPoints.text = pSelectedHero.GetAttributePoints().ToString();
            v_HeroSkillPoints.Commit();
        }
        else
        {
            Extensions.ComponentExtensions.Hide(v_HeroLevelingContainer);
        }
        v_LevelUpPointsPerAttribute[0].SetText("+" + pSelectedHero.GetAttribute(eHeroAttributes.LIF).ToString());
        v_LevelUpPointsPerAttribute[1].SetText("+" + pSelectedHero.GetAttribute(eHeroAttributes.FAI).ToString());
        v_LevelUpPointsPerAttribute[2].SetText("+" + pSelectedHero.GetAttribute(eHeroAttributes.DEX).ToString());
        v_LevelUpPointsPerAttribute[3].SetText("+" + pSelectedHero.GetAttribute(eHeroAttributes.STR).ToString());
        v_LevelUpPointsPerAttribute[4].SetText("+" + pSelectedHero.GetAttribute(eHeroAttributes.INT).ToString());
        _UpdateMenuStatsData();
        // Reselecting the current item redraws its panel, because values such as potion usability
        // depend on the hero.
        _SelectedItemInstance(pDraggedItem);
    }
    /// <summary>
    /// Fills and opens the room overview popup. In a dungeon, rooms before the current one are
    /// marked cleared and the current one is shown as present. Otherwise, a finished quest marks
    /// every room cleared.
    /// </summary>
    private void _UpdateRoomOverview()
    {
        v_Textmesh_RoomOverviewDungeon.SetText(GameState.GetDungeon().GetDungeonData().Title);
        Extensions.ComponentExtensions.Hide(v_RoomOverviewMarkers);


        if (GameState.GetGameMode() == GameModes.Dungeon)
        {
            for (int i = 0; i < (int)GameState.CurrentRun.CurrentRoom; i++)
            {
                Extensions.ComponentExtensions.Show(v_RoomOverviewMarkers[i]);
                v_RoomOverviewMarkers[i].spriteId = v_RoomOverviewMarkers[i].GetSpriteIdByName("Rooms_RoomClear");
            }
            tk2dSprite next_room_marker = v_RoomOverviewMarkers[(int)GameState.CurrentRun.CurrentRoom];
            next_room_marker.SetSprite("Rooms_RoomPresent_1");
            Extensions.ComponentExtensions.Show(next_room_marker);
            // The animation component is added only once, so opening the overview again does not
            // stack duplicate animations on the marker.
            if (next_room_marker.GetComponent<Animation2D>() == null)
            {
                v_RoomOverviewMarkers[(int)GameState.CurrentRun.CurrentRoom].gameObject.AddComponent("Animation2D");
                Animation2D anim = next_room_marker.GetComponent<Animation2D>();
                anim.v_Frames = string.Empty;
                anim.v_RunDuringPause = true;
                anim.Initialize(true, string.Empty, false);
                anim.Play();
            }
        }
        else if (GameState.CurrentRun.ActiveQuest.GetQuestState() == NPC.NpcState.Finished)
        {
            for (int i = 0; i < v_RoomOverviewMarkers.Length; i++)
            {
                Extensions.ComponentExtensions.Show(v_RoomOverviewMarkers[i]);
                v_RoomOverviewMarkers[i].spriteId = v_RoomOverviewMarkers[i].GetSpriteIdByName("Rooms_RoomClear");
            }
        }
        v_Popup_RoomOverview.Open();
    }

    /// <summary>
    /// Consumes the selected potion on aHeroUser. Nothing happens unless a potion is selected, and
    /// stats, the item panel and the heal effect refresh only when TryConsume succeeds.
    /// </summary>
    private void _SelectedItemUsePotion(CharacterHero aHeroUser)
    {
        if (pDraggedItem == null || pDraggedItem.GetItemType() != eItemTypes.Potion)
        {
            return;
        }
        ItemPotion iPtn = pDraggedItem.PotionItem;
        if (iPtn.TryConsume(aHeroUser) == true)
        {
            _UpdateMenuStatsData();
            // Redraws the panel so the potion count and the use button state follow the
            // consumption.
            _ShowHideDescription(pDraggedItemDescription);
            v_Effect.ShowAt(Extensions.ComponentExtensions.GetLocalPosition(aHeroUser).x, Extensions.ComponentExtensions.GetLocalPosition(aHeroUser).y + 16.0f,
                pHitEffectInfo, 0.0f);
        }
    }

    /// <summary>
    /// The tab is written to every hero so it stays the same when the player switches hero; the
    /// background sprite and skill-name labels follow the mode.
    /// </summary>
    private void _TabulatorPress(BattleGUI.Tabulator aMode)
    {
        for (int i = 0; i < heroes.Length; i++)
        {
            heroes[i].BattleUi = aMode;
        }
        switch (aMode)
        {
            case BattleGUI.Tabulator.Equipment:
                v_InterfaceEquipment.spriteId = v_InterfaceEquipment.GetSpriteIdByName("Inventory_Background_Equip");
                for (int i = 0; i < v_TextmeshHeroSkillNames.Length; i++)
                {
                    Extensions.ComponentExtensions.Hide(v_TextmeshHeroSkillNames[i]);
                }
                break;
            case BattleGUI.Tabulator.Skills:
                v_InterfaceEquipment.spriteId = v_InterfaceEquipment.GetSpriteIdByName("Inventory_Background_Skills");
                for (int i = 0; i < v_TextmeshHeroSkillNames.Length; i++)
                {
                    Extensions.ComponentExtensions.Show(v_TextmeshHeroSkillNames[i]);
                }
                break;
        }
        _ArrangeHeroesForInventory();
    }

    /// <summary>
    /// Nothing, skills and potions cannot be trashed; any other selected item can.
    /// </summary>
    private bool CanTrashSelectedItem()
    {
        if (pDraggedItem == null || pDraggedItem.IsSkill() == true || pDraggedItem.GetItemType() == eItemTypes.Potion)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Trashes the selected item. When trashing is not allowed it shows an info popup and keeps the
    /// item; otherwise it removes the item, clears the selection, saves and redraws.
    /// </summary>
    private void _SelectedItemTrash()
    {
        if (pDraggedItem == null)
        {
            return;
        }
        if (CanTrashSelectedItem() == false)
        {
            v_Popup_InfoTextMesh.SetText(GetLocalizedText(EnumKey.Inventory_TrashImpossible));
            v_Popup_Info.Open();
            return;
        }
        RemoveItem(pDraggedItem, ref items, true);
        pDraggedItem = null;
        _SelectedItemInstance(null);
        SaveManager.SaveRecords();
        _UpdateMenuStatsData();
        _ArrangeHeroesForInventory();
        ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.Trash);
    }

    /// <summary>
    /// Shows the selected item in description or values mode, picking the active panel for active
    /// items and potions and the passive panel for passive items.
    /// </summary>
    private void _ShowHideDescription(bool aShowDescription)
    {
        if (pDraggedItem == null)
        {
            return;
        }
        pDraggedItemDescription = aShowDescription;
        ItemDisplay.eDisplayModes display_mode;
        if (pDraggedItemDescription == true)
        {
            display_mode = ItemDisplay.eDisplayModes.eInventoryDescription;
            v_ButtonItemDescription.SetSprite("Inventory_SwitchB");
        }
        else
        {
            display_mode = ItemDisplay.eDisplayModes.eInventoryValues;
            v_ButtonItemDescription.SetSprite("Inventory_SwitchA");
        }
        switch (pDraggedItem.GetItemType())
        {
            case eItemTypes.Active2:
            case eItemTypes.Potion:
                v_DisplayItemActive.ShowItem(pDraggedItem, pSelectedHero, display_mode);
                break;
            case eItemTypes.Passive:
                v_DisplayItemPassive.ShowItem(pDraggedItem, pSelectedHero, display_mode);
                break;
            default:
                break;
        }
        // The use button appears only for a potion in values mode. It is enabled when the hero is
        // alive, below maximum health and the potion count is above zero.
        if (pDraggedItemDescription == false && pDraggedItem.GetItemType() == eItemTypes.Potion)
        {
            Extensions.ComponentExtensions.SetVisible(v_Button_UsePotion, true);
            Extensions.ComponentExtensions.SetEnabled(v_Button_UsePotion, pSelectedHero.IsAlive() && (int)pSelectedHero.GetHealth() < (int)pSelectedHero.GetMaxHealth()
                && pDraggedItem.PotionItem.GetCount() > 0, true);
        }
        else
        {
            Extensions.ComponentExtensions.SetVisible(v_Button_UsePotion, false);
            Extensions.ComponentExtensions.SetEnabled(v_Button_UsePotion, false, true);
        }
    }

    /// <summary>
    /// Called by the hero drop area when a dragged hero enters another hero's box; rGridBoxMousePos
    /// gives the flash position, which is raised 16 units and tinted yellow.
    /// </summary>
    public void OnEnterDropArea(Vector2 rGridBoxMousePos)
    {
        Extensions.ComponentExtensions.Show(v_DragAndDropFlash);
        Extensions.ComponentExtensions.SetLocalX(v_DragAndDropFlash, rGridBoxMousePos.x);
        Extensions.ComponentExtensions.SetLocalY(v_DragAndDropFlash, rGridBoxMousePos.y + 16.0f);
        v_DragAndDropFlashFill.color = DefaultYellowColor;
        ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.DragDropEnter);
    }

    public void OnLeaveDropArea()
    {
        Extensions.ComponentExtensions.Hide(v_DragAndDropFlash);
    }

    /// <summary>
    /// Swaps the selected hero with the hero it was dropped on: run data, the heroes array and both
    /// SlotIndex values are swapped together to keep index pairing. Dropping the selected hero in
    /// slot 0 onto slot 2 leaves it in slot 2 and the other hero in slot 0. A drop onto itself
    /// skips the swap but still redraws.
    /// </summary>
    public void OnDropItem(GameObject aHero)
    {

        CharacterHero character = aHero.GetComponent<CharacterHero>();

        var firstIndex = pSelectedHero.SlotIndex;
        var secondIndex = character.SlotIndex;
        if (firstIndex != secondIndex)
        {
            // The run entry at firstIndex takes the data of the hero that was dropped on, read
            // through GetData.
            GameState.CurrentRun.Heroes[secondIndex] = GameState.CurrentRun.Heroes[firstIndex];
            GameState.CurrentRun.Heroes[firstIndex] = character.GetData();

            heroes[secondIndex] = pSelectedHero;
            heroes[firstIndex] = character;

            character.SlotIndex = firstIndex;
            pSelectedHero.SlotIndex = secondIndex;

            SaveManager.SaveStats();
            ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.Equip);
            foreach (var h in heroes)
            {
                h.v_SpeechBubble.HideDialog();
            }
            
        }


        // Redraws, and _UpdateHeroLevelingOperation places each hero by its new array index, which
        // moves the pair on screen.
        _UpdateMenuStatsData();
        _HeroSelected(pSelectedHero);
        Extensions.ComponentExtensions.Hide(v_DragAndDropFlash);
        BattleLog.UpdateHeroes(heroes);
    }

    /// <summary>
    /// Spends one point on aHeroAttribute for the selected hero. Only on success does it save and
    /// play sparks on the overlay whose index is the attribute's numeric value; the menu is redrawn
    /// either way.
    /// </summary>
    private void _UpdateHeroLevelingOperation(eHeroAttributes aHeroAttribute)
    {
        if (pSelectedHero.TryIncreaseAttribute(aHeroAttribute) == true)
        {
            SaveManager.SaveRecords();
            Vector3 position = Extensions.ComponentExtensions.GetLocalPosition(v_LevelUpOverlays[(int)aHeroAttribute]);
            v_Effect.ShowAt(position.x, position.y, pLevelUpEffectInfo, 0.0f);
            ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.LevelUp);
        }
        _UpdateHeroLevelingMenu();
        BattleLog.UpdateHeroes(heroes);
    }
    protected override void OnScreenExit()
    {
        // Hero stats are saved whenever the screen is left.
        SaveManager.SaveStats();
    }
    /// <summary>
    /// Plays the click and selects only for a new hero, but always hides speech bubbles and passes
    /// the hero to the drop area, so the current hero can still be picked up and dragged.
    /// </summary>
    protected override void EventSelectHero(CharacterHero aHero)
    {
        if (pSelectedHero != aHero)
        {
            ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.Click);
            _HeroSelected(aHero);
        }
        foreach (var h in heroes)
        {
            h.v_SpeechBubble.HideDialog();
        }
        pBeautyContainer.EventSelectHero(new PositionedObject(aHero.gameObject, new Vector2(32f, 32f),
                new Vector2(0f, -16f)), GetMouseWorldPosition());
    }

    /// <summary>
    /// Item clicks are ignored during any drag state, so a click made while dragging does not
    /// change the selection.
    /// </summary>
    protected override void EventSelectItem(Item aItem)
    {
        if (pDragAndDropMode == DragState.None)
        {
            ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.Click);
            _SelectedItemInstance(aItem);
        }
    }

    public void EventButtonItemDescription()
    {
        if (pDraggedItem == null)
        {
            return;
        }
        ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.SwitchToggle);
        // Flips between description and values view of the selected item.
        _ShowHideDescription(pDraggedItemDescription == false);
    }

    /// <summary>
    /// One handler per attribute button, each spending a point through
    /// _UpdateHeroLevelingOperation.
    /// </summary>
    public void EventLevelUp_LIF()
    {
        _UpdateHeroLevelingOperation(eHeroAttributes.LIF);
    }

    public void EventLevelUp_FAI()
    {
        _UpdateHeroLevelingOperation(eHeroAttributes.FAI);
    }

    public void EventLevelUp_DEX()
    {
        _UpdateHeroLevelingOperation(eHeroAttributes.DEX);
    }

    public void EventLevelUp_STR()
    {
        _UpdateHeroLevelingOperation(eHeroAttributes.STR);
    }

    public void EventLevelUp_INT()
    {
        _UpdateHeroLevelingOperation(eHeroAttributes.INT);
    }

    /// <summary>
    /// CanGoNextRoom fills i_info_text with the reason when it refuses. The overview is closed
    /// before the info popup opens so the two popups are not shown together.
    /// </summary>
    public void EventButtonRoomOverviewEnterRoom()
    {
        string i_info_text = string.Empty;
        if (GameState.CanGoNextRoom(ref i_info_text) == true)
        {
            GameState.EnterNextRoom(this);
        }
        else
        {
            v_Popup_RoomOverview.Close(true);
            v_Popup_InfoTextMesh.SetText(i_info_text);
            v_Popup_Info.Open(true);
        }
    }

    /// <summary>
    /// Toggles between the Equipment and Skills tabs based on the selected hero's current tab.
    /// </summary>
    public void EventSwitchInterfaceEquipment()
    {
        ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.SwitchToggle);
        if (pSelectedHero.BattleUi == BattleGUI.Tabulator.Equipment)
        {
            _TabulatorPress(BattleGUI.Tabulator.Skills);
        }
        else
        {
            _TabulatorPress(BattleGUI.Tabulator.Equipment);
        }
    }

    /// <summary>
    /// The use button always applies the potion to the selected hero; a drag can target any living
    /// hero.
    /// </summary>
    public void EventButtonUsePotion()
    {
        _SelectedItemUsePotion(pSelectedHero);
    }

    /// <summary>
    /// Saves and returns to the library when the screen was entered from it, otherwise to the town.
    /// </summary>
    public void EventButtonTown()
    {
        SaveManager.SaveRecords();
        if (ScreenBase.PreviousScene == eScenes.eSceneLibrary)
        {
            FadeToScene(eScenes.eSceneLibrary, false, Fading.eFadingColors.Black, 0f);
        }
        else
        {
            FadeToScene(eScenes.eSceneTown, false, Fading.eFadingColors.Black, 0.0f);
        }
    }

    /// <summary>
    /// In a dungeon this opens the room overview, whose button then enters the next room. Elsewhere
    /// it goes straight to the overland map when CanGoNextRoom allows it, and otherwise shows its
    /// reason in the info popup.
    /// </summary>
    public void EventButtonGo()
    {
        if (GameState.GetGameMode() == GameModes.Dungeon)
        {
            _UpdateRoomOverview();
        }
        else
        {
            string i_info_text = string.Empty;
            if (GameState.CanGoNextRoom(ref i_info_text) == true)
            {
                FadeToScene(eScenes.eSceneOverland, false, Fading.eFadingColors.Black, 0.0f);
            }
            else
            {
                v_Popup_InfoTextMesh.SetText(i_info_text);
                v_Popup_Info.Open();
            }
        }
    }
}
