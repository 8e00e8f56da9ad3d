/*
 * Tracks the player's bomb and heart counts, loaded from the game's save data and written back
 * after every change, and turns item use into bomb or heart cubes on the level. Init must run
 * before anything else: it reads the counts, wires each item's use and purchase events, and
 * subscribes to a global item-used event that lowers a count by one. Rewarded ads store the
 * pending item type and count, then grant them through GiveItems once the ad reports success.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class ItemController : MonoBehaviour
{
    public ItemData bombs;
    public ItemData hearts;
    
    private LevelController levelController;
    private int itemTypeToGive;
    private int itemCountToGive;
    private Action onSuccessCallback;    

    /// <summary>
    /// Call count for GetRewardForCubeNumber, used only to alternate the reward type.
    /// </summary>
    private int counter = 0;
    public void Init(LevelController levelController)
    {
        this.levelController = levelController;
        GameController.instance.events.itemUsed.AddListener(OnItemUsed);

        bombs = new ItemData();
        bombs.count = GameController.instance.gameData.itemBombs;
        bombs.config = MainConfig.instance.bombConfig;
        bombs.use.AddListener(OnBombsUse);
        bombs.purchase.AddListener(OnBombsPurchase);

        hearts = new ItemData();
        hearts.count = GameController.instance.gameData.itemHearts;
        hearts.config = MainConfig.instance.heartConfig;
        hearts.use.AddListener(OnHeartsUse);
        hearts.purchase.AddListener(OnHeartsPurchase);
    }

    private void OnBombsUse()
    {
        // A use with no bombs left does nothing; the count itself is not lowered here but in
        // OnItemUsed.
        if(bombs.count == 0)
        {
            return;
        }
        
        // The bomb is only created while the level can accept a special cube; otherwise the use is
        // dropped.
        if(levelController.IsReadyToCreateSpecialCube())
        {
            levelController.CreateBomb();
        }
    }

    private void OnHeartsUse()
    {
        if(hearts.count == 0)
        {
            return;
        }

        if(levelController.IsReadyToCreateSpecialCube())
        {
            levelController.CreateHeart();
        }
    }

    private void OnItemUsed(int itemType)
    {
        GiveItems(itemType, -1);
    }

    private void OnBombsPurchase()
    {
    }

    private void OnHeartsPurchase()
    {
    }

    private void OnRewardedBombsSuccess()
    {
        GiveItems((int)ItemType.IN_GAME_BOMB, 1);
    }

    private void OnRewardedHeartsSuccess()
    {
        GiveItems((int)ItemType.IN_GAME_HEART, 1);
    }

    private void OnRewardedFailed()
    {

    }

    private void SaveItems()
    {
        GameController.instance.gameData.itemBombs = bombs.count;
        GameController.instance.gameData.itemHearts = hearts.count;
        GameController.instance.SaveGame();
    }

    /// <summary>
    /// Adds count, which may be negative, to the matching item; an unrecognised type changes
    /// nothing but still saves.
    /// </summary>
    public void GiveItems(int itemType, int count)
    {
        if(itemType == (int)ItemType.IN_GAME_BOMB)
        {
            bombs.count += count;
        }
        else if (itemType == (int)ItemType.IN_GAME_HEART)
        {
            hearts.count += count;
        }
        SaveItems();
    }

    public void ShowAdAndGiveItems(int itemType, int itemCount, String placement, Action onSuccess)
    {
        // The reward is kept in fields because the ad result arrives later in the callback; a
        // second call before then overwrites it.
        itemTypeToGive = itemType;
        itemCountToGive = itemCount;
        onSuccessCallback = onSuccess;
        GameController.instance.events.adStarted.Invoke(placement, true);
        Ads.AdNetwork.ShowRewarded(placement, result =>
        {
            GameController.instance.events.adFinished.Invoke(placement, result);
            if (result)
            {
                OnRewardedSuccess();
            }
            else
            {
                OnRewardedFail();
            }
        });
    }

    private void OnRewardedSuccess()
    {
        GiveItems(itemTypeToGive, itemCountToGive);
        // Clears the pending reward after granting it, before notifying the caller.
        OnRewardedFail();
        onSuccessCallback?.Invoke();
    }

    private void OnRewardedFail()
    {
        ClearRewardedInfo();
    }

    private void ClearRewardedInfo()
    {
        itemTypeToGive = -1;
        itemCountToGive = 0;
    }

    /// <summary>
    /// Always two items; the first, third and other odd calls give hearts, even calls give bombs.
    /// </summary>
    public ItemData GetRewardForCubeNumber(int cubeNumber)
    {
        ItemData reward = new ItemData();
        reward.count = 2;
        reward.config = MainConfig.instance.bombConfig;

        counter++;
        if(counter%2 == 1)
        {
            reward.config = MainConfig.instance.heartConfig;
        }

        return reward;
    }
}
