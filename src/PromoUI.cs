/*
 * Drives three promo buttons: one cycles a three-step visibility state, and the other two grant
 * and spawn an in-game bomb or heart. Awake wires the click listeners and collects each button's
 * HidableButton, so every button needs that component for SetButtonsVisibility to work.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromoUI : MonoBehaviour {

    [SerializeField]
    private Button _promoModeButton;
    [SerializeField]
    private Button _getBombButton;
    [SerializeField]
    private Button _getJokerButton;

    private HidableButton[] _buttons;

    private enum PromoState
    {
        HideAll,
        HidePromoUI,
        ShowAll
    }

    /// <summary>
    /// Starts at ShowAll, so the first promo press hides the buttons.
    /// </summary>
    PromoState _promoState = PromoState.ShowAll;

    void Awake()
    {
        _promoModeButton.onClick.AddListener(OnPromoModeButtonPressed);
        _getBombButton.onClick.AddListener(OnGetBombButtonPressed);
        _getJokerButton.onClick.AddListener(OnGetJokerButtonPressed);

        _buttons = new[]
        {
            _promoModeButton.GetComponent<HidableButton>(),
            _getBombButton.GetComponent<HidableButton>(),
            _getJokerButton.GetComponent<HidableButton>()
        };
    }

    // Use this for initialization
    void Start()
    {
        
    }

    /// <summary>
    /// Each press moves the state forward. ShowAll goes to HidePromoUI, where the three buttons
    /// turn invisible but stay on screen, so the promo button can still be pressed. HidePromoUI
    /// goes to HideAll, which also deactivates the in-game UI. HideAll goes back to ShowAll, which
    /// restores both.
    /// </summary>
    private void OnPromoModeButtonPressed()
    {
        if (_promoState == PromoState.ShowAll)
        {
            _promoState = PromoState.HidePromoUI;
            SetButtonsVisibility(false);
        }
        else if (_promoState == PromoState.HidePromoUI)
        {
            _promoState = PromoState.HideAll;

            // Only the in-game UI is hidden here; the promo buttons were already made invisible on
            // the previous press.
            UiController.instance.ingameUi.gameObject.SetActive(false);
        }
        else
        {
            _promoState = PromoState.ShowAll;
            SetButtonsVisibility(true);

            UiController.instance.ingameUi.gameObject.SetActive(true);
        }

    }

    private void OnGetBombButtonPressed()
    {
        // Gives one bomb item and spawns a bomb in the level.
        GameController.instance.itemController.GiveItems((int)ItemType.IN_GAME_BOMB, 1);
        GameController.instance.levelController.CreateBomb();
    }

    private void OnGetJokerButtonPressed()
    {
        // Gives one heart item and spawns a heart in the level.
        GameController.instance.itemController.GiveItems((int)ItemType.IN_GAME_HEART, 1);
        GameController.instance.levelController.CreateHeart();
    }

    private void SetButtonsVisibility(bool visible)
    {
        foreach (var button in _buttons)
        {
            button.SetVisibility(visible);
        }
    }
}
