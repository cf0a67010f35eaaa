/*
 * Opens and closes a single menu in response to the menu-button event or the continue button. Game
 * input is turned off while the menu is open and turned back on when it closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Gameplay
{
    public class MenuManager : MonoBehaviour {

        public Menu CurrentMenu;

        /// <summary>
        /// The subscription here is undone in OnDisable, so a disabled manager receives no clicks
        /// and re-enabling it adds just one handler.
        /// </summary>
        public void OnEnable() {
            EventManager.OnMenuButtonClicked += MenuButtonClicked;
        }

        public void OnDisable() {
            EventManager.OnMenuButtonClicked -= MenuButtonClicked;
        }

        public void start()
        {
            ShowMenu();
        }

        public void ShowMenu()
        {
            if (CurrentMenu.IsOpen) {
                CurrentMenu.IsOpen = false;
                InputWrapper.EnableInput();
            }
            else {
                // The buttons are refreshed before opening so their toggles show the saved music
                // and sound settings.
                CurrentMenu.SetupButtons();
                CurrentMenu.IsOpen = true;
                InputWrapper.DisableInput();
            }
        }

        public void MenuButtonClicked() {
            ShowMenu();
        }

        public void ContinueButtonClicked()
        {
            ShowMenu();
        }

        public void ExitButtonClicked()
        {
        }

    }
}
