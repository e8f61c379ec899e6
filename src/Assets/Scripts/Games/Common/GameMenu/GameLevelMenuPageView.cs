/*
 * Builds one page of level tiles and controls when their icons are loaded. InitPage instantiates
 * one GameLevelMenuItemView per view model and keeps the asset bundle. WillPageVisible loads each
 * tile's icon from that bundle by iconName, and HidePageSprites clears the icons again.
 * pageVisible records which of the two states the page is in. The two view-model classes below
 * carry a page's items and each item's level model plus the regActive flag.
 */
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using UnityEngine;
using System.Collections.Generic;
using App.EvneMex;
using DG.Tweening;

namespace Assets.Scripts.Games.Common.GameMenu
{
    public class GameLevelMenuPageView : MonoBehaviour
    {
	    internal int index;
	    private List<GameLevelMenuItemView> menuItemList;
	    private BundleResDm bundleRef;
	    void Start () {
		    
	    }

	    /// <summary>
	    /// The caller must set `index` before calling, because both the page name and the item
	    /// names are built from it.
	    /// </summary>
	    internal void InitPage(GameLevelMenuPageVM gameLevelMenuPageVM,GameLevelMenuItemView itemPrefab, BundleResDm bundle)
	    {
		    menuItemList = new List<GameLevelMenuItemView>();
		    this.name = "page_" + index;
		    bundleRef = bundle;
		    for (int i=0;i<gameLevelMenuPageVM.items.Count;i++)
		    {
			    GameLevelMenuItemVM model = gameLevelMenuPageVM.items[i];
			    GameLevelMenuItemView v = Instantiate(itemPrefab,this.transform,false);
			    v.name = "page_" + index+"_item_"+i;
			    v.InitView(model);
			    menuItemList.Add(v);
		    }
	    }

	    public void WillPageVisible()
	    {
		    pageVisible = true;
		    int count = menuItemList.Count;
		    for (int i = 0; i < count; i++)
		    {
			    var item = this.menuItemList[i];
			    // WillPageVisible can only run after InitPage, since it needs both the item list
			    // and the bundle reference.
			    item.SetImageSprite(bundleRef.LoadAsset<Sprite>(item.model.model.iconName));
		    }
	    }

	    public bool pageVisible { get; private set; }

	    public void HidePageSprites()
	    {
		    pageVisible = false;
		    int count = menuItemList.Count;
		    for (int i = 0; i < count; i++)
		    {
			    var item = this.menuItemList[i];
			    // Only the sprite reference is removed. The tiles keep the size that
			    // SetImageSprite gave them.
			    item.image.sprite = null;
		    }
	    }
    }

    public class GameLevelMenuItemVM
    {
	    public LevelItemModel model;
	    public Sprite sprite;

	    public bool regActive;
	    /// <summary>
	    /// This needs model.reg to be bound (GameBaseDm.InitDm does this), or it throws.
	    /// </summary>
	    public int GetStarCount()
	    {
		    return model.reg.rewardEntity.starCount;
	    }

	    /// <summary>
	    /// An inaccessible level counts as locked whatever its registration says. Only accessible
	    /// levels fall through to reg.locked.
	    /// </summary>
	    public bool IsLocked()
	    {
		    if (!model.accessible)
		    {
			    return true;
		    }
		    return model.reg.locked;
	    }
	    
    }

    public class GameLevelMenuPageVM
    {
	    public List<GameLevelMenuItemVM> items;
	    /// <summary>
	    /// Starts with an empty item list, so LevelMenuDataProvider can add items to it directly.
	    /// </summary>
	    public GameLevelMenuPageVM()
	    {
		    items = new List<GameLevelMenuItemVM>();
	    }
    }
}
