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

            // Editing option text leaves the caption as it was, so the selected entry is localized
            // here too. dropdown.value must be a valid key index.
            dropdown.captionText.text = LocalizationManager.Localize(LocalizationKeys[dropdown.value]);
        }
    }
}
