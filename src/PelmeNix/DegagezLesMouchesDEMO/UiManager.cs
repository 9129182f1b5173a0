/*
 * Drives the game's on-screen panels: a menu, a bottom bar, an info panel, a play-services panel,
 * and a coloured message panel with a next/reload button and a leaderboard button. Start waits for
 * the asset loader to report initialized, loads the sound and button sprites from the ui bundle,
 * then hides the info and play-services panels. Other code calls the show and hide methods, and
 * CacherMenu reads Deroulement.niveauTermine to bring the end-of-level message back after the menu
 * closes. The delayed, timed and sliding variants run coroutines on this component, and all of
 * them are stopped when it is disabled or the application quits.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace PelmeNix.DegagezLesMouchesDEMO
{
    public class UiManager : Singleton<UiManager>
    {
        public GameObject uiInfoPanel = null;
        public GameObject uiMenuPanel = null;
        public GameObject uiBarPanel = null;

        public GameObject uiMessagePanel = null;
        public Text uiTxtMessage = null;
        public Text uiTxtMessage_surligne = null;

        public Button uiBtnNextOrReload = null;
        public Text uiTxtBtnNextOrReload = null;

        /// <summary>
        /// Set true by AfficherMenu and false by CacherMenu; no other method here writes it.
        /// </summary>
        public bool isMenuOpen = false;

        /// <summary>
        /// Its anchors and pivot are moved offscreen by AfficherMessageGlissantEtBoutonRetarde and
        /// animated back by GlisseMessage.
        /// </summary>
        public RectTransform uiMessagePanelRectTransform = null;

        public GameObject uiPlayGamesPanel = null;
        public Button uiBtnEndLevelLeaderboard = null;

        AssetBundle uiBundle;

        public Image soundIcon = null;
        public Image btnNextOrReloadIcon = null;

        /// <summary>
        /// These stay null until Start has run past the loader wait, so the icon setters called
        /// earlier assign a null sprite.
        /// </summary>
        Sprite soundOffSprite, soundOnSprite, nextIcon, reloadIcon;

        /// <summary>
        /// The protected constructor keeps code outside the class hierarchy from creating instances
        /// with new.
        /// </summary>
        protected UiManager() { }

        IEnumerator Start()
        {
            // Start is a coroutine that checks the loader flag each frame, so the sprite loading
            // and panel hiding below happen only after initialization.
            yield return new WaitUntil(() =>
            {
                return Singleton<AssetsLoadingHelper>.Instance.isInitialized;
            });
            uiBundle = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.ui);
            soundOffSprite = uiBundle.LoadAsset<Sprite>("soundOff");
            soundOnSprite = uiBundle.LoadAsset<Sprite>("soundOn");

            nextIcon = uiBundle.LoadAsset<Sprite>("chevron-right");
            reloadIcon = uiBundle.LoadAsset<Sprite>("reload");
            // Only the info and play-services panels are hidden here; the menu and bar panels keep
            // their scene state.
            CacherMenuPanels();
        }

        public void SetCorrectSoundIcon()
        {
            // The icon does not follow the mute flag on its own, so this must be called again
            // after the flag changes.
            if (Deroulement.Instance.isMute)
            {
                soundIcon.sprite = soundOffSprite;
            }
            else
            {
                soundIcon.sprite = soundOnSprite;
            }
        }

        void CacherMenuPanels()
        {
            uiPlayGamesPanel.gameObject.SetActive(false);
            uiInfoPanel.gameObject.SetActive(false);
        }

        public void AfficherMenu()
        {
            uiMenuPanel.gameObject.SetActive(true);
            uiBarPanel.gameObject.SetActive(false);
            // Opening the menu hides the leaderboard button as well, but CacherMenu restores only
            // the message and next/reload button, and only when niveauTermine is set.
            CacherMessageEtBouton();
            isMenuOpen = true;
        }

        public void CacherMenu()
        {
            uiPlayGamesPanel.gameObject.SetActive(false);
            uiMenuPanel.gameObject.SetActive(false);
            uiBarPanel.gameObject.SetActive(true);
            if (Deroulement.Instance.niveauTermine)
            {
                AfficherMessageEtBouton();
            }

            isMenuOpen = false;
        }

        public void AfficherMessageEtBouton()
        {
            uiMessagePanel.gameObject.SetActive(true);
            uiBtnNextOrReload.gameObject.SetActive(true);
        }

        /// <summary>
        /// Sets the label and shows the button without touching the message panel or its colour.
        /// </summary>
        public void AfficherBouton(string buttonText)
        {
            uiTxtBtnNextOrReload.text = buttonText;

            uiBtnNextOrReload.gameObject.SetActive(true);
        }

        /// <summary>
        /// Passing bouton as false hides the button, so this overload also clears a button shown
        /// earlier; the default empty buttonText blanks the label.
        /// </summary>
        public void AfficherMessage(Color color, string message, string buttonText = "", bool bouton = false)
        {
            uiMessagePanel.GetComponent<Image>().color = color;

            uiTxtMessage.text = message;
            // The highlighted copy always mirrors the main text; each message method sets both
            // together.
            uiTxtMessage_surligne.text = uiTxtMessage.text;
            uiTxtBtnNextOrReload.text = buttonText;

            uiMessagePanel.gameObject.SetActive(true);
            uiBtnNextOrReload.gameObject.SetActive(bouton);
        }

        public void AfficherMessageEtBoutonRetarde(Color color, string message, string buttonText = "", bool bouton = false, float retardement = 0.0f)
        {
            uiMessagePanel.GetComponent<Image>().color = color;

            uiTxtMessage.text = message;
            uiTxtMessage_surligne.text = uiTxtMessage.text;
            uiTxtBtnNextOrReload.text = buttonText;

            uiMessagePanel.gameObject.SetActive(true);

            // Unlike AfficherMessage, a false bouton leaves the button's current visibility
            // unchanged.
            if (bouton)
            {
                // The coroutine is started by method name with one argument, so renaming
                // AfficherBoutonRetarde only fails at run time.
                StartCoroutine("AfficherBoutonRetarde", retardement);
            }
        }

        public void AfficherMessageGlissantEtBoutonRetarde(Color color, string message, string buttonText = "", bool bouton = false, float retardement = 0.0f)
        {
            // Anchors from -1 to 0 of the parent width place the panel one full width to the left,
            // offscreen, before GlisseMessage slides it in.
            uiMessagePanelRectTransform.anchorMin = new Vector2(-1, 0.5f);
            uiMessagePanelRectTransform.anchorMax = new Vector2(0, 0.5f);
            uiMessagePanelRectTransform.pivot = new Vector2(-0.5f, 0.5f);

            uiMessagePanel.GetComponent<Image>().color = color;

            uiTxtMessage.text = message;
            uiTxtMessage_surligne.text = uiTxtMessage.text;
            uiTxtBtnNextOrReload.text = buttonText;

            uiMessagePanel.gameObject.SetActive(true);

            StartCoroutine("GlisseMessage");

            if (bouton)
            {
                StartCoroutine("AfficherBoutonRetarde", retardement);
            }
        }

        public IEnumerator GlisseMessage()
        {
            // Each frame adds 0.05 to all three values, so the slide from -1 to 0 takes about 20
            // frames.
            float x1 = -1;
            float x2 = 0;
            float x3 = -0.5f;

            while (x1 < 0)
            {
                x1 += 0.05f;
                x2 += 0.05f;
                x3 += 0.05f;

                uiMessagePanelRectTransform.anchorMin = new Vector2(x1, 0.5f);
                uiMessagePanelRectTransform.anchorMax = new Vector2(x2, 0.5f);
                uiMessagePanelRectTransform.pivot = new Vector2(x3, 0.5f);
                yield return new WaitForEndOfFrame();
            }
            // The exact final layout is set after the loop because repeated float additions of
            // 0.05 do not land exactly on 0.
            uiMessagePanelRectTransform.anchorMin = new Vector2(0, 0.5f);
            uiMessagePanelRectTransform.anchorMax = new Vector2(1, 0.5f);
            uiMessagePanelRectTransform.pivot = new Vector2(0.5f, 0.5f);

        }

        /// <summary>
        /// Shows the message for duree and then hides it; the button label and visibility are left
        /// as they were.
        /// </summary>
        public void AfficherMessage(Color color, string message, float duree)
        {
            uiMessagePanel.GetComponent<Image>().color = color;

            uiTxtMessage.text = message;
            uiTxtMessage_surligne.text = uiTxtMessage.text;

            StartCoroutine("AfficherMessageDuree", duree);
        }

        /// <summary>
        /// With retardement 2, the wait is 2 seconds at timeScale 1 and 0 at timeScale 0.
        /// </summary>
        IEnumerator AfficherBoutonRetarde(float retardement)
        {
            yield return new WaitForSeconds(retardement * Time.timeScale); // On utilise le retardement mule a l'envers en termps que timeScale est a 0 a l'ecran de fin de partie
            uiBtnNextOrReload.gameObject.SetActive(true);
        }

        public IEnumerator AfficherBoutonLeaderboardRetarde(float retardement)
        {
            // The leaderboard button appears only when a social platform has an authenticated
            // local user; otherwise the coroutine ends without showing it.
            if (UnityEngine.Social.Active != null && UnityEngine.Social.Active.localUser != null && UnityEngine.Social.Active.localUser.authenticated)
            {
                yield return new WaitForSeconds(retardement * Time.timeScale); // On utilise le retardement mule a l'envers en termps que timeScale est a 0 a l'ecran de fin de partie
                uiBtnEndLevelLeaderboard.gameObject.SetActive(true);
            }
            yield return null;

        }

        IEnumerator AfficherMessageDuree(float duree)
        {
            // The panel is shown immediately and hidden after the delay, whatever message it holds
            // by then.
            uiMessagePanel.gameObject.SetActive(true);

            yield return new WaitForSeconds(duree * Time.timeScale); // On utilise le retardement mule a l'envers en termps que timeScale est a 0 a l'ecran de fin de partie
            uiMessagePanel.gameObject.SetActive(false);
        }

        public void CacherMessageEtBouton()
        {
            uiMessagePanel.gameObject.SetActive(false);
            uiBtnNextOrReload.gameObject.SetActive(false);
            uiBtnEndLevelLeaderboard.gameObject.SetActive(false);
        }

        void OnApplicationQuit()
        {
            StopAllCoroutines();
        }

        void OnDisable()
        {
            // Disabling also cancels any pending delayed button, slide or timed hide; a slide
            // stopped midway leaves the panel at its intermediate anchors.
            StopAllCoroutines();
        }

        /// <summary>
        /// True selects the chevron icon and false the reload icon; the label text is set
        /// separately by AfficherBouton or the message methods.
        /// </summary>
        public void SetCorrectBtnNextOrReloadIcon(bool success)
        {
            if (success)
            {
                btnNextOrReloadIcon.sprite = nextIcon;
            }
            else
            {
                btnNextOrReloadIcon.sprite = reloadIcon;
            }
        }
    }
}
