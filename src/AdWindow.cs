/*
 * Shows a window tied to ads: Start subscribes to the game's ad events and the OK button, and both
 * an ad finishing and an ad being displayed close the window. Closing hides the game object,
 * cancels any pending EnableControls invoke and raises adWindowClosed.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdWindow : Window
{
    public Text hintText;
    public Button okButton;
    
    // Use this for initialization
    void Start()
    {
        GameController.instance.events.adStarted.AddListener(OnAdStarted);
        GameController.instance.events.adFinished.AddListener(OnAdFinished);
        GameController.instance.events.adDisplayed.AddListener(OnAdDisplayed);

        okButton.onClick.AddListener(OnOkClick);
    }
	
	// Update is called once per frame
	void Update()
    {
		
	}

    public void OnShow()
    {
        
    }

    void EnableControls()
    {

    }

    public override void CloseWindow()
    {
        this.gameObject.SetActive(false);
        this.CancelInvoke("EnableControls");

        GameController.instance.events.adWindowClosed.Invoke();
    }

    void OnAdStarted(string adId, bool success)
    {

    }

    void OnAdFinished(string adId, bool success)
    {
        CloseWindow();
    }

    void OnAdDisplayed()
    {
        Debug.Log("OnAdDisplayed");
        CloseWindow();
    }

    void OnOkClick()
    {
        // Resets game time to normal speed before closing; the ad handlers close without touching
        // it.
        Time.timeScale = 1f;
        CloseWindow();
    }
}
