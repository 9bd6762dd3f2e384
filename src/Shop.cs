//-------------------------------------------------------------------------------------------------
//	Shop.cs
//-------------------------------------------------------------------------------------------------
using UnityEngine;
using System.Collections.Generic;
using Extensions;
//-------------------------------------------------------------------------------------------------

/*
Purpose:
    Screen that handles the shop logic
Notes:
	ItemBoxItems need to be arranged in the same order as array items
*/
public class Shop : MonoBehaviour
{
    //-------------------------------------------------------------------------	  
	// Variables                                                                   
	//-------------------------------------------------------------------------
	private const float				cActive0_X = -35f;
	/// <summary>
	/// Local offsets inside the equipment container for a hero's equipped slots: two active slots
	/// (indices 0 and 1) and three passive slots (indices 0 to 2). ArrangePlayerItems moves each
	/// non-null slot item to its pair.
	/// </summary>
	private const float				cActive0_Y = -18f;
	private const float				cActive1_X = 35f;
	private const float				cActive1_Y = -18f;
	private const float				cPassive0_X = 0f;
	private const float				cPassive0_Y = -18f;
	private const float				cPassive1_X = 0f;
	private const float				cPassive1_Y = 17f;
	private const float				cPassive2_X = -35f;
	private const float				cPassive2_Y = 17f;
	// --------------------------
	public Transform				v_Container_Characters;
	/// <summary>
	/// OpenShop fills this with the screen's item list in 2 rows of 4. ArrangePlayerItems parents
	/// every backpack item here.
	/// </summary>
	public ItemArrayBox				v_Container_Backpack;			// Container holding all the items to buy
	public GameObject 				v_Container_Equipment;			// Container holding all the items that are equipped
	public ItemArrayBox				v_Container_ShopStock;			// Container holding all the items in this shop's stock
	// --------------------------
	public tk2dButton				v_Button_TabBackpack;
	public tk2dButton				v_Button_TabEquipment;
	public tk2dSprite				v_TabMarker;
	public tk2dTextMesh				v_BackpackCount;
	// --------------------------
	public ItemDisplay				v_DisplayItemActive;			// Item display showing info of the selected active
	public ItemDisplay				v_DisplayItemPassive;			// Item display showing info of the selected passive
	public tk2dSprite				v_SelectionMarkerItemEquipment; // Visual representation of the currently selected equipment item
	public tk2dTextMesh				v_Textmesh_GoldCurrent;			// Gold the player currently has
	public tk2dTextMesh				v_Textmesh_GoldItem;			// Gold the current item is worth
	public tk2dButton				v_ButtonBuySell;				// Button to purchase item
	public tk2dTextMesh				v_TextmeshButtonBuySell;
	// --------------------------
	public Animation2D				v_ShopOwner;
	public tk2dSprite				v_SelectionMarkerHero;
	public tk2dTextMesh				v_ShopTitle;
	public tk2dTextMesh				v_ShopStockCount;
 	public SpeechBubble				v_Speechbubble;
	// --------------------------
	private CharacterHero			p_SelectedHero;						// The hero whose equipment is shown
	private Item					p_CurrentlySelectedItem;		// The item the player is currently considering (comparing with currently equipped item)
	// --------------------------
	private List<Item>				p_ShopStock;					// Visual representation of the shop stock
	/// <summary>
	/// Holds the same list object the caller passed in, so the Add and Remove calls made during
	/// trades also change the caller's list.
	/// </summary>
	private List<ItemBase>			p_ShopItemsData;				// Data shared across scenes about the items in stock
	private bool					p_BackpackActive;				// Currently shows the backpack
	//
	private Transform				p_HeroPositions_Parent;			// For resetting all hero positions
	private Vector3[]				p_HeroPositions_Offset = new Vector3[3];	// For resetting all hero positions
	private eDirections[]				p_HeroPositions_Direction = new eDirections[3];	// For resetting all hero positions
    private ScreenBase              p_ScreenBase;  
	//
	private static readonly float[]	 	p_HeroPositions_X = new float[]{
		40, 
		80, 
		120
	};
	/// <summary>
	/// White is used for the backpack count in one branch of the full-backpack check in
	/// UpdateDisplay, red in the other.
	/// </summary>
	private static readonly Color 		p_StandardTextColor = new Color(1,1,1,1);
	private static readonly Color 		p_StockFullTextColor = new Color(1,0,0,1);

	//-------------------------------------------------------------------------
	// Methods
	//-------------------------------------------------------------------------
	// Public
	//-------------------------------------------------------------------------
	// Use this for initialization
	public void
	OpenShop(ref List<ItemBase> ShopItemsData, string ShopTitle, string OwnerAnimationName)
	{
        // Cached first because every later method reads heroes and items through it. OpenShop must
        // therefore run before any other method here.
        p_ScreenBase = ScreenBase.current;

		//
		ComponentExtensions.SetLocalPosition(this, 160f, 120f);
		ComponentExtensions.Show(this);
		//
		// Arrange hero's picture
		for(int i=0; i<p_ScreenBase.heroes.Length; i++)
		{
			// Each hero's parent, offset and facing are saved before the hero is reparented, so
			// CloseShop can put it back.
			CharacterHero aChar = p_ScreenBase.heroes[i];
			p_HeroPositions_Parent = aChar.transform.parent;
			p_HeroPositions_Offset[i] = ComponentExtensions.GetLocalPosition(aChar);
			p_HeroPositions_Direction[i] = aChar.AnimationBehavior.GetDirection();
			//
			ComponentExtensions.SetParent(aChar, v_Container_Characters);
			// Heroes are lined up along local x by index. For example, the second hero goes to x =
			// 80 inside v_Container_Characters.
			ComponentExtensions.SetLocalPosition(aChar, p_HeroPositions_X[i], 0f, 0f);
			//
			aChar.AnimationBehavior.SetDirection(eDirections.Right);
			aChar.SetSelectorVisible(true);
			// Clicking a hero routes to EventSelectHero, which makes that hero the one whose
			// equipment is shown.
			aChar.SetSelectHandler(EventSelectHero);
		}
		//
		// Invoke shop owner's language based entry function
		v_ShopOwner.Initialize(true, OwnerAnimationName, false);
		v_ShopOwner.Play();
		//
		// Setup shop title
		v_ShopTitle.SetText(ShopTitle);
		//
		// Initialize Speechbubble
		v_Speechbubble.SetText(null);
		// Clears any text left from an earlier visit before the bubble's visibility is set.
		v_Speechbubble.SetVisibility();
		//
		p_ShopItemsData = ShopItemsData;
		// Only reparents and positions the player's existing items. The shop's own items are built
		// on the next call.
		ArrangePlayerItems();
		// Create interactive item representations to show this shop's stock
		CreateItemRepresentations(ref p_ShopItemsData);

		// Setup container for the backpack
		v_Container_Backpack.Initialize(ref p_ScreenBase.items, 2,4);		// height 2, width 4
		// Setup container for the shop stock
		v_Container_ShopStock.Initialize(ref p_ShopStock, 2,3);		// height 2, width 3

		// Setup default state
		p_BackpackActive = true;
		// Starts on the backpack tab with the first hero. This already runs UpdateDisplay once, so
		// p_ShopStock must exist by this point.
		SelectCurrentlyDisplayedHero(ComponentExtensions.First<CharacterHero>(p_ScreenBase.heroes));
		// Setup visuals based on the currently selected item
		if(!ComponentExtensions.IsEmpty<Item>(p_ScreenBase.items))
		{SelectItemToDisplay(ComponentExtensions.First<Item>(p_ScreenBase.items));}
		else
		{SelectItemToDisplay(null);}

		// Only this shop's buttons react
		tk2dButton.pActiveParent = transform;

		// Runs after all containers, the hero and the selection are set up.
		ScreenBase.RefreshUI();
	}

	/// <summary>
	/// Undoes OpenShop. Each hero goes back to its saved parent and offset, the spawned stock items
	/// are destroyed, and the shop is moved off screen. Afterwards p_ShopStock is null, so OpenShop
	/// must run again before UpdateDisplay can be used.
	/// </summary>
	private void 
	CloseShop()
	{
		for(int i=0; i< p_ScreenBase.heroes.Length; i++)
		{
			CharacterHero aChar = p_ScreenBase.heroes[i];
			//
			ComponentExtensions.SetParent(aChar, p_HeroPositions_Parent);
			ComponentExtensions.SetLocalPosition(aChar, p_HeroPositions_Offset[i]);
			//
			aChar.AnimationBehavior.Stop();
			aChar.AnimationBehavior.SetDirection(p_HeroPositions_Direction[i]);
			aChar.SetSelectorVisible(false);
		}

		// Destroy Items in stock (They were spawned here)
		for(int i=0; i<p_ShopStock.Count; i++)
		{Destroy(p_ShopStock[i].gameObject);}
		// The list is cleared and dropped so the next OpenShop builds a fresh one.
		p_ShopStock.Clear();
		p_ShopStock = null;

		// Close sound
		ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.SwitchToggle);

		// Put shop out of view
		ComponentExtensions.SetLocalPosition(this, 1000f, 1000f);

		// Disable touches in this scene
		ComponentExtensions.Hide(this);
		// With no active parent set, the scene's buttons react again.
		tk2dButton.pActiveParent = null;
	}
	
	/// <summary>
	/// Gives the player's items their on-screen owners. Backpack items go to the backpack
	/// container. Every equipped item of every hero goes to the single equipment container and is
	/// placed by slot index. Because all heroes share one container, UpdateDisplay hides everyone's
	/// items and then shows only p_SelectedHero's. Each hero needs at least two active slots and three
	/// passive slots.
	/// </summary>
	private void
	ArrangePlayerItems()
	{
		// Establish owner of backpack items
		for(int i=0; i<p_ScreenBase.items.Count; i++)
		{ComponentExtensions.SetParent(p_ScreenBase.items[i], v_Container_Backpack);}
		// Establish owner of equipped items (also all heroes should be there since the only purpose of a shop is to change equipment)
		for(int h=0; h<p_ScreenBase.heroes.Length; h++)
		{
			CharacterHero aChar = p_ScreenBase.heroes[h];
			// Active
			for(int i=0; i<aChar.ActiveItems.Length; i++)
			{
				if(aChar.ActiveItems[i] != null)
				{ComponentExtensions.SetParent(aChar.ActiveItems[i], v_Container_Equipment);}
			}
			// Passive
			for(int i=0; i<aChar.PassiveItems.Length; i++)
			{
				if(aChar.PassiveItems[i] != null)
				{ComponentExtensions.SetParent(aChar.PassiveItems[i], v_Container_Equipment);}
			}
			// Set positions based on array positions
			// Active
			if(aChar.ActiveItems[0] != null)
			{
				ComponentExtensions.SetLocalPosition(aChar.ActiveItems[0], cActive0_X, cActive0_Y);
				aChar.ActiveItems[0].SetFlip(true);
			}
			if(aChar.ActiveItems[1] != null)
			{
				ComponentExtensions.SetLocalPosition(aChar.ActiveItems[1], cActive1_X, cActive1_Y);
				aChar.ActiveItems[1].SetFlip(false);
			}
			// Passive
			if(aChar.PassiveItems[0] != null)
			{ComponentExtensions.SetLocalPosition(aChar.PassiveItems[0], cPassive0_X, cPassive0_Y);}
			if(aChar.PassiveItems[1] != null)
			{ComponentExtensions.SetLocalPosition(aChar.PassiveItems[1], cPassive1_X, cPassive1_Y);}
			if(aChar.PassiveItems[2] != null)
			{ComponentExtensions.SetLocalPosition(aChar.PassiveItems[2], cPassive2_X, cPassive2_Y);}
		}
	}

	// Takes the data and creates the GameObjects of Items
	private void
	CreateItemRepresentations(ref List<ItemBase> ShopItemsData)
	{
		// Go through all items and create a representation
		p_ShopStock = new List<Item>();
		// Creates one Item per data entry. Active2 items are made by Item.InstantiateItemActive; Passive
		// items are spawned from the prefab and filled in by UpdateVisuals. Other types add
		// nothing, and p_ShopStock[i] uses the data index, so the two lists stay aligned only
		// while every entry is Active2 or Passive.
		for(int i=0; i<ShopItemsData.Count; i++)
		{
			switch (ShopItemsData[i].ItemType)
			{
				case eItemTypes.Active2:
				p_ShopStock.Add(Item.InstantiateItemActive(ShopItemsData[i].ActiveItemRef));
				// Setup button
				p_ShopStock[i].GetComponentInChildren<tk2dButton>().ButtonDownEvent += ButtonHandlerDelegate;
				// Arrange item visually in a container
				ComponentExtensions.SetParent(p_ShopStock[i], v_Container_ShopStock);
				break;
				case eItemTypes.Passive:
				p_ShopStock.Add(PrefabManager.Spawn(p_ScreenBase.v_PrefabManager.v_Prefab_ItemPassive).GetComponent< ItemPassive >());
				p_ShopStock[i].UpdateVisuals(ShopItemsData[i]);
				// Setup button
				p_ShopStock[i].GetComponentInChildren<tk2dButton>().ButtonDownEvent += ButtonHandlerDelegate;
				// Arrange item visually in a container
				ComponentExtensions.SetParent(p_ShopStock[i], v_Container_ShopStock);
				break;
			}
		}
	}

	//-------------------------------------------------------------------------
	// Private
	//-------------------------------------------------------------------------

	private void
	UpdateDisplay()
	{
		// Central refresh: every selection change, tab change and trade ends here. A selected item
		// that is not a shop item stays selected only if it matches the open tab. On the backpack
		// tab it must be in the backpack list; on the equipment tab it must be held by p_SelectedHero.
		// For example, switching to equipment while a backpack item is selected clears the
		// selection. The call below re-enters this method with null and then returns.
		if(p_CurrentlySelectedItem != null)
		{
			// Check if still allowed to see this item, else clear this display
			if(!IsItemFromShop() && (p_BackpackActive != p_ScreenBase.items.Contains(p_CurrentlySelectedItem)
			   || (!p_BackpackActive && !p_SelectedHero.ContainsItem(p_CurrentlySelectedItem))))
			{
				SelectItemToDisplay(null);
				return;
			}
		}

		// Gold
		v_Textmesh_GoldCurrent.SetText(GameUtils.FormatThousands(GameState.CurrentRun.GetGold()));
		
		// Stock count
		v_ShopStockCount.SetText(ComponentExtensions.ToDisplayText(this, EnumKey.Shop_StockedItems) +": " + p_ShopStock.Count);
		// Builds two lines, such as the label followed by "5/8", from the item count in CurrentRun
		// and the maximum backpack size.
		v_BackpackCount.text = ComponentExtensions.ToDisplayText(this, EnumKey.Shop_Backpack);
		v_BackpackCount.text += ":\n" + GameState.CurrentRun.Items.Count + "/" + GameState.GetBackpackCapacity();
		if(GameState.HasBackpackSpace())
		{v_BackpackCount.color = p_StandardTextColor;}
		else
		{v_BackpackCount.color = p_StockFullTextColor;}
		// The text and color were written straight to the text mesh, and 2D Toolkit only rebuilds
		// the mesh on Commit.
		v_BackpackCount.Commit();

		// The containers need to refresh their Items
		v_Container_Backpack.SelectItem(p_CurrentlySelectedItem);
		v_Container_Backpack.Refresh();
		v_Container_ShopStock.SelectItem(p_CurrentlySelectedItem);
		v_Container_ShopStock.Refresh();

		// All heroes' equipment shares one container, so everything is hidden first. Only
		// p_SelectedHero's items are shown again below.
		for(int i=0; i<p_ScreenBase.heroes.Length; i++)
		{
			p_ScreenBase.heroes[i].SetItemsVisible(false);
			p_ScreenBase.heroes[i].SetPassiveItemsVisible(false);
		}

		// Make items visible/invisible
		// Backpack
		if(p_BackpackActive)
		{
			ComponentExtensions.Show(v_Container_Backpack);
			ComponentExtensions.Hide(v_Container_Equipment);

			// Marker pointing out the backpack items
			ComponentExtensions.SetLocalPosition(v_TabMarker, (Vector2)ComponentExtensions.GetLocalPosition(v_Button_TabBackpack));
		}
		// Equipment
		else
		{
			ComponentExtensions.Hide(v_Container_Backpack);
 			ComponentExtensions.Show(v_Container_Equipment);

			// Marker pointing out the equipment items
			ComponentExtensions.SetLocalPosition(v_TabMarker, (Vector2)ComponentExtensions.GetLocalPosition(v_Button_TabEquipment));

			// Visualize the selected hero's equipment
			p_SelectedHero.SetActiveItemsVisible(true);
			p_SelectedHero.SetPassiveItemsVisible(true);
		}
		
		// Empty already set displays first
		ComponentExtensions.Hide(v_DisplayItemActive);
		ComponentExtensions.Hide(v_DisplayItemPassive);
		// Out of view
		ComponentExtensions.Hide(v_SelectionMarkerItemEquipment);

		// Setup Item visuals of the newly selected item
		AnimateSelectedItem();
		
		// Update the currently selected item as much as possible
		if(p_CurrentlySelectedItem != null)
		{
			// Cost
			v_Textmesh_GoldItem.SetText(GameUtils.FormatThousands((int)p_CurrentlySelectedItem.CalculateValue()));
			// Buy/sell button
			ComponentExtensions.Show(v_ButtonBuySell);
			// A shop item is a purchase. The button is enabled only if gold covers the value
			// truncated to an int. For example, 90 gold against a value of 120.7 (cast to 120)
			// disables the button and turns the price red.
			if(IsItemFromShop())
			{
				if(GameState.CurrentRun.GetGold() >= (int)p_CurrentlySelectedItem.CalculateValue())
				{
				ComponentExtensions.SetEnabled(v_ButtonBuySell, true, true);
				v_Textmesh_GoldItem.SetColor(Color.white);
				}
				else
				{
				ComponentExtensions.SetEnabled(v_ButtonBuySell, false, true);
				v_Textmesh_GoldItem.SetColor(Color.red);
				}
				v_ButtonBuySell.SetText(ComponentExtensions.ToDisplayText(this, EnumKey.Shop_Buy));
			}
			else
			{
				// Guard as not sellable
				v_ButtonBuySell.SetText(ComponentExtensions.ToDisplayText(this, EnumKey.Shop_Sell));
				v_Textmesh_GoldItem.SetColor(Color.white);
				// Potions always get a disabled sell button, and their price is shown as "-".
				if(p_CurrentlySelectedItem.GetItemType() == eItemTypes.Potion)
				{
					ComponentExtensions.SetEnabled(v_ButtonBuySell, false, true);
					v_Textmesh_GoldItem.SetText("-");
				}
				else
				{
					ComponentExtensions.SetEnabled(v_ButtonBuySell, true, true);
					// Mark the item if it is equipped
					if(!p_ScreenBase.items.Contains(p_CurrentlySelectedItem))
					{
						ComponentExtensions.Show(v_SelectionMarkerItemEquipment);
						ComponentExtensions.SetLocalPosition(v_SelectionMarkerItemEquipment, (Vector2)ComponentExtensions.GetLocalPosition(p_CurrentlySelectedItem));
					}
				}
			}
		}
		
		// No item selected
		else
		{
			// With nothing selected, no price is shown and the trade button is hidden.
			v_Textmesh_GoldItem.SetText(string.Empty);
			ComponentExtensions.Hide(v_ButtonBuySell);
		}
	}

	/// <summary>
	/// Runs from EventButtonBuySell when the selected item is not in shop stock. The player
	/// receives the item's value in gold, the item and its data are appended to the shop's lists,
	/// and the item is removed from the screen's backpack list. Progress is saved before the
	/// display is cleared.
	/// </summary>
	private void
	BuyItem()
	{
		if(p_CurrentlySelectedItem == null)
		{return;}

		// The value is truncated to an int so the gold change matches the price shown in
		// UpdateDisplay.
		int itemCost = (int)p_CurrentlySelectedItem.CalculateValue();
		
		// Buy
		GameState.CurrentRun.AddGold(itemCost, true);
		// Receive the Item
		p_ShopItemsData.Add(p_CurrentlySelectedItem.GetItemData());
		p_ShopStock.Add(p_CurrentlySelectedItem);
		p_ScreenBase.RemoveItem(p_CurrentlySelectedItem, ref p_ScreenBase.items, false);
		
		// Save the new state
		SaveManager.SaveRecords();
		// Visually react to buying
		SelectItemToDisplay(null);
		
		// Visual update
		v_Container_ShopStock.ScrollToEnd();
		// Feedback is a menu sound plus a speech line that hides after 2 seconds.
		ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.Sell);		// Inverse
		v_Speechbubble.ShowText(ComponentExtensions.ToDisplayText(this, EnumKey.Shop_SpeechSell), 2f, 0f);
	}
	/// <summary>
	/// Runs for items in shop stock. If gold is below the value, nothing happens; for example, 100
	/// gold against 150 returns with no change. Otherwise the gold is removed, the item and its
	/// data move to the player's inventory and backpack lists, they are removed from the shop's
	/// lists, and progress is saved.
	/// </summary>
	private void
	SellItem()
	{
		if(p_CurrentlySelectedItem == null)
		{return;}

		int itemCost = (int)p_CurrentlySelectedItem.CalculateValue();
		if(GameState.CurrentRun.GetGold() < itemCost)
		{return;}

		// Sell
		GameState.CurrentRun.SpendGold(itemCost);
		GameState.CurrentRun.Items.Add(p_CurrentlySelectedItem.GetItemData());
		p_ScreenBase.items.Add(p_CurrentlySelectedItem);
		
		// Needs correct data to be visualized and is_shop state needs to be reverted
		if(p_CurrentlySelectedItem.GetItemData().PossessionState == Item.eItemPossessionStates.OwnedByShop)
		{
			// The counter rises only when the item's state is still OwnedByShop, so an item the
			// player sold earlier does not count again when it is taken back.
			GameState.CurrentRun.ItemsBought++;
			p_CurrentlySelectedItem.GetItemData().PossessionState = Item.eItemPossessionStates.JustBoughtFromShop;
		}

		// Visualy react to selling
		p_ShopItemsData.Remove(p_CurrentlySelectedItem.GetItemData());
		// Removing the item from shop stock is what makes it count as a player item from now on.
		p_ShopStock.Remove(p_CurrentlySelectedItem);
		// Save the new state
		SaveManager.SaveRecords();
		// Resets the selection and redraws the display with the new lists and gold.
		SelectItemToDisplay(null);

		// Visual update
		v_Container_Backpack.ScrollToEnd();
		// Plays with the purchase speech, mirroring the pairing in BuyItem.
		ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.Buy);	// Inverse
		v_Speechbubble.ShowText(ComponentExtensions.ToDisplayText(this, EnumKey.Shop_SpeechBuy), 2f, 0f);
	}

	/// <summary>
	/// The single way to change the selection. It always triggers a full UpdateDisplay, which may
	/// reset the selection to null again.
	/// </summary>
	private void
	SelectItemToDisplay(Item aItem)
	{
		p_CurrentlySelectedItem = aItem;
		UpdateDisplay();
	}
	/// <summary>
	/// Stops every hero and turns each one right, then starts a walking loop on the chosen hero
	/// only. The hero marker takes the hero's local x, for example 80 for the second hero.
	/// </summary>
	private void 
	SelectCurrentlyDisplayedHero(CharacterHero hero)
	{
		// Stop all other heroes from animating
		foreach(CharacterHero aChar in p_ScreenBase.heroes)
		{
			aChar.AnimationBehavior.Stop();
			aChar.AnimationBehavior.SetDirection(eDirections.Right);
		}
		//
		p_SelectedHero = hero;
		p_SelectedHero.AnimationBehavior.PlayAnimation(BehaviorAnimation.eAnimations.LoopWalking, 0, 0.2f);
		
		// Move selection marker
		ComponentExtensions.SetLocalX(v_SelectionMarkerHero, ComponentExtensions.GetLocalPosition(hero).x);
		
		// Update visuals
		UpdateDisplay();
	}

	//-------------------------------------------------------------------------
	// Helper Methods
	//-------------------------------------------------------------------------
	private bool
	IsItemFromShop()
	{return p_ShopStock.Contains(p_CurrentlySelectedItem);}

	/// <summary>
	/// Active2 and Potion items share the active display, and Passive items use the passive
	/// display; any other type shows no panel. Both displays receive p_SelectedHero along with the
	/// item.
	/// </summary>
	private void
	AnimateSelectedItem()
	{
		if(p_CurrentlySelectedItem == null)
		{return;}
		
		switch(p_CurrentlySelectedItem.GetItemType())
		{
			case eItemTypes.Active2:
			case eItemTypes.Potion:
			v_DisplayItemActive.ShowItem(p_CurrentlySelectedItem, p_SelectedHero, ItemDisplay.eDisplayModes.eComplete);
			break;
			case eItemTypes.Passive:
			v_DisplayItemPassive.ShowItem(p_CurrentlySelectedItem, p_SelectedHero, ItemDisplay.eDisplayModes.eComplete);
			break;
		}
	}
	
	//-------------------------------------------------------------------------
	// Callbacks - Buttons
	//-------------------------------------------------------------------------
	public void
	EventButtonShopBack()
	{
		// Heroes and shop items are restored before the screen is told the shop closed.
		CloseShop();
		p_ScreenBase.EventShopClosed();
	}
	/// <summary>
	/// Routing depends only on whether the item is in shop stock. Shop items go to SellItem, which
	/// charges the player; anything else goes to BuyItem, which pays the player.
	/// </summary>
	public void
	EventButtonBuySell()
	{
		if(p_CurrentlySelectedItem == null)
		{return;}
		
		if(IsItemFromShop())
		{SellItem();}
		else
		{BuyItem();}
	}

	/// <summary>
	/// The item is found on the pressed button's parent. If that parent has no Item, Unity's
	/// GetComponent returns null and the selection is cleared.
	/// </summary>
	public void
	ButtonHandlerDelegate(tk2dButton button)
	{
		// Semi sub-optimal, this method is also called when pressing anything that isn't an Item, one functioning alternative would be to add the event conditional in an overridable Item.Event
		EventSelectItem(button.transform.parent.GetComponent<Item>());
	}
	public void
	EventSelectItem(Item aItem)
	{
		// Plays a click for every selection, including one that clears.
		ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.Click);

		SelectItemToDisplay(aItem);
	}
	public void
	EventSelectHero(CharacterHero clickedHero)
	{
		ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.Click);

		SelectCurrentlyDisplayedHero(clickedHero);
	}
	/// <summary>
	/// Switching tabs only sets the flag. UpdateDisplay handles the visibility, the tab marker and
	/// dropping a selection that no longer fits the tab.
	/// </summary>
	public void
	EventButtonTabBackpack()
	{
		ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.SwitchToggle);

		p_BackpackActive = true;
		UpdateDisplay();
	}
	public void
	EventButtonTabEquipment()
	{
		ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.SwitchToggle);

		p_BackpackActive = false;
		UpdateDisplay();
	}
	
	

	/// <summary>
	/// Saves progress, then records the current scene as the previous one before fading to black
	/// into the inventory scene.
	/// </summary>
	public void
	EventButtonInventory()
	{
		SaveManager.SaveRecords();

		//Fade to black then switch to equip screen
		ScreenBase.PreviousScene = ScreenBase.CurrentScene;
		ScreenBase.current.FadeToScene(eScenes.eSceneInventory, false, Fading.eFadingColors.Black, 0f);
	}
}
