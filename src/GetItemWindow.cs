/*
 * Shows a reward popup for one item: OK runs an ad-backed grant through the item controller, which
 * closes the window via callback, while close just hides it and notifies the UI controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetItemWindow : Window
{
    public Button closeButton;
    public Button okButton;

    public Image rewardIcon; // Image hiển thị reward

    private ItemData itemData;

    private void Awake()
    {
        closeButton.onClick.AddListener(() =>
        {
            OnCloseClick();
        });

        okButton.onClick.AddListener(() =>
        {
            OnOkClick();
        });
    }

    /// <summary>
    /// Must run before OK is clicked, since OnOkClick reads itemData.
    /// </summary>
    public void OnShow(ItemData item)
    {
        itemData = item;
        gameObject.SetActive(true);

        rewardIcon.sprite = itemData.config.icon;
    }

    public override void CloseWindow()
    {
        gameObject.SetActive(false);
        GameController.instance.uiController.OnGetItemWindowClosed();
    }

    void OnOkClick()
    {
        // Every type other than IN_GAME_BOMB gets the heart placement.
        var placement = itemData.type == ItemType.IN_GAME_BOMB
            ? "get_item_in_game_bomb"
            : "get_item_in_game_heart";

        // The window closes only when the item controller invokes CloseWindow.
        GameController.instance.itemController.ShowAdAndGiveItems((int)itemData.type, itemData.count,
            placement,
            CloseWindow);
    }

    void OnCloseClick()
    {
        CloseWindow();
    }
}
