/*
 * Sets the text of a Text, TextMeshPro or TextMeshProUGUI component on the same object to the
 * LocalizationManager's value for key. Start waits until the manager exists and reports ready,
 * then tries once; if that try does not succeed, Update retries every frame until one does and
 * sets initialized. The shutdown flag, raised on quit or destroy, stops both paths from reaching
 * the manager during teardown.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PelmeNix.DegagezLesMouchesDEMO
{
    public class LocalizedText : MonoBehaviour
    {
        public string key;

        private bool initialized;

        private bool m_ShuttingDown;

        private static readonly object syncObj = new object();

        void OnApplicationQuit()
        {
            m_ShuttingDown = true;
        }

        void OnDestroy()
        {
            m_ShuttingDown = true;
        }

        private IEnumerator Start()
        {
            lock (syncObj)
            {
                yield return new WaitUntil(() => Singleton<LocalizationManager>.Instance != null && Singleton<LocalizationManager>.Instance.GetIsReady());

                Initialize();
            }
        }

        private void Update()
        {
            if (m_ShuttingDown)
            {
                return;
            }

            lock (syncObj)
            {
                if (!initialized)
                {
                    Initialize();
                }
            }
        }

        /// <summary>
        /// Returns without setting initialized when the manager isn't ready or no text component is
        /// found, so Update keeps retrying. Only the first component present is written, in the
        /// order Text, TextMeshPro, TextMeshProUGUI.
        /// </summary>
        private void Initialize()
        {
            if (m_ShuttingDown)
            {
                return;
            }

            if (Singleton<LocalizationManager>.Instance == null || !Singleton<LocalizationManager>.Instance.GetIsReady())
            {
                return;
            }

            var textComponent = GetComponent<Text>();
            var textMeshProComponent = GetComponent<TextMeshPro>();
            var textMeshProGUIComponent = GetComponent<TextMeshProUGUI>();
            if (textComponent == null && textMeshProComponent == null && textMeshProGUIComponent == null)
            {
                return;
            }

            var translation = Singleton<LocalizationManager>.Instance.GetLocalizedValue(key);
            // A null or whitespace translation leaves the existing text untouched and also leaves
            // initialized false.
            if (string.IsNullOrWhiteSpace(translation))
            {
                return;
            }

            if (textComponent != null)
            {
                textComponent.text = translation;
            }
            else if (textMeshProComponent != null)
            {
                textMeshProComponent.text = translation;
            }
            else if (textMeshProGUIComponent != null)
            {
                textMeshProGUIComponent.text = translation;
            }
            initialized = true;
        }
    }
}
