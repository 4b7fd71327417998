/*
 * Handlers for menu buttons. Load steps the scene tracker forward and loads the configured scene,
 * through the LoadScene helper when one is assigned or with SceneManager otherwise. OpenControls
 * shows the controls menu object, and ExitGame quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI.SceneManagement
{
    public class LoadCharacterSelect : MonoBehaviour
    {
        [SerializeField]
        private LoadScene loadSceneScript;

        [SerializeField]
        private string gameScene = "VelnelinTestStageSelect";

        [SerializeField]
        private GameObject controlsMenu;

        public SceneTrackerSO trackerSO;

        public bool ready = false;

        public void Load()
        {
            Debug.Log("Load Stage Select");
            trackerSO.NextScene();
            if(loadSceneScript != null)
            {
                loadSceneScript.LoadNextScene(gameScene);
            }
            else
            {
                SceneManager.LoadScene(gameScene);
            }
        }

        public void OpenControls()
        {
            controlsMenu.SetActive(true);
        }

        public void ExitGame()
        {
            Debug.Log("Exit Game");
            // Application.Quit does nothing inside the Unity editor, so there only the log line
            // shows.
            Application.Quit();
        }
    }
}
