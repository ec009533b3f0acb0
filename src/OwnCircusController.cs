/*
 * Shows a circus button's online/offline indicator and promoted marker, and fills the price and
 * experience labels of its locked panel. The flags are read only in OnEnable, so values set after
 * the object is enabled take effect on the next enable.
 */
using UnityEngine;

public class OwnCircusController : MonoBehaviour {

    public GameObject lockedPanel;
    public GameObject indicatorContainer;
    public GameObject promotedIndicator;
    public bool isOnline;
    public bool shouldIndicatorBeEnabled;
    public bool isLevelPromoted;
    public TextMesh experienceLabel;
    public TextMesh priceLabel;
    public TextMesh indicatorLabel;
    public SpriteRenderer indicator;
    public Color onlineColor;
    public Color offlineColor;

    private void OnEnable () {
        if(shouldIndicatorBeEnabled) {
            if (isOnline) {
                indicatorLabel.text = LabelLocalizationManager.GetLabel("online");
                indicatorLabel.color = onlineColor;
                indicator.color = onlineColor;
            } else {
                indicatorLabel.text = LabelLocalizationManager.GetLabel("offline");
                indicatorLabel.color = offlineColor;
                indicator.color = offlineColor;
            }
        } else {
            // The container is only ever deactivated here and never reactivated, so once hidden it
            // stays hidden even if the flag later turns true.
            indicatorContainer.SetActive(false);
        }

        promotedIndicator.SetActive(isLevelPromoted);

    }

    public void SetLockedValues (int experience, int price) {
        experienceLabel.text = experience.ToString();
        priceLabel.text = price.ToString();
    }

}
