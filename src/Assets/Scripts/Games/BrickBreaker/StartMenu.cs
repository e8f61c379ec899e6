using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Games.BrickBreaker
{
    /// <summary>
    /// The start menu script for the main menu.
    /// </summary>
    public class StartMenu : MonoBehaviour
    {

        public Text highscoreText;
        
        /// <summary>
        /// Start is called before the first frame update
        /// </summary>
        void Start()
        {
            // The label is only set when a name has been saved, so before any high score is
            // recorded the text is left as authored.
            if(PlayerPrefs.GetString("HIGHSCORENAME") != "")
                highscoreText.text = "High Score is " + PlayerPrefs.GetInt("HIGHSCORE") + " by " + PlayerPrefs.GetString("HIGHSCORENAME"); 
            
        }

        /// <summary>
        /// The quit game method. 
        /// </summary>
        public void QuitGame()
        {
            Application.Quit();
            // Application.Quit has no effect in the editor; this log confirms the press there.
            Debug.Log("Quit Button Pushed");
        }
        
        /// <summary>
        /// load the main scene.
        /// </summary>
        public void StartGame()
        {
            
            // The scene name must match a scene added to the build settings.
            SceneManager.LoadScene("Main");
        }
    }
}
