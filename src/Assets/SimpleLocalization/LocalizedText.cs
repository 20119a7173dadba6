/*
 * Sets the required Text to the localized string for LocalizationKey at Start and again on each
 * LocalizationChanged event, unsubscribing on destroy so the static event keeps no destroyed
 * component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SimpleLocalization {
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour {
        public string LocalizationKey;

        public void Start() {
            Localize();
            LocalizationManager.LocalizationChanged += Localize;
        }

        public void OnDestroy() {
            LocalizationManager.LocalizationChanged -= Localize;
        }

        private void Localize() {
            GetComponent<Text>().text = LocalizationManager.Localize(LocalizationKey);
        }

    }
}
