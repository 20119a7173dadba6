using UnityEngine;
using UnityEngine.UI;

namespace Assets.SimpleLocalization {
    [RequireComponent(typeof(Dropdown))]
    public class LocalizedDropdown : MonoBehaviour {
        public string[] LocalizationKeys;

        public void Start() {
            Localize();
            LocalizationManager.LocalizationChanged += Localize;
        }

        public void OnDestroy() {
            LocalizationManager.LocalizationChanged -= Localize;
        }

        private void Localize() {
            var dropdown = GetComponent<Dropdown>();

            // Keys map to options by index, so there must be at least as many options as keys.
            for (int i = 0; i < LocalizationKeys.Length; i++) {
                dropdown.options[i].text = LocalizationManager.Localize(LocalizationKeys[i]);
            }

            // Editing option text leaves the caption as it was, so the caption takes the selected
            // option's text again; an option without a key keeps its own text.
            dropdown.captionText.text = dropdown.options[dropdown.value].text;
        }
    }
}
