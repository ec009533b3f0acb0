using UnityEngine;

/// <summary>
/// The loading screen shown while the ConnectivityMonitor waits for the game to get online, and its "no connection" message
/// </summary>
public class OnlineMonitorWaitingScreen : MonoBehaviour
{
    public GameObject waitingIndicator;
    public UILabel noConnectionLabel;

    [ReadOnly]
    public bool disableCalled = false;

    public void Enable()
    {
        // The flag is cleared on every Enable and set on every Disable. ShowNoConnectionMessage
        // leaves it untouched.
        disableCalled = false;
        gameObject.SetActive(true);
        waitingIndicator.SetActive(true);
        // The indicator and the message are never shown together.
        noConnectionLabel.gameObject.SetActive(false);
    }

    public void Disable()
    {
        disableCalled = true;
        gameObject.SetActive(false);
    }

    public void ShowNoConnectionMessage()
    {
        // Reactivates the screen even if Disable was called before.
        gameObject.SetActive(true);
        waitingIndicator.SetActive(false);
        noConnectionLabel.text = LabelLocalizationManager.GetLabel("error_no_connection");
        noConnectionLabel.gameObject.SetActive(true);
    }
}
