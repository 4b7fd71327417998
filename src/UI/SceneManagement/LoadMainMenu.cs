/*
 * Returns to the menu scene. It first resets player configuration if the manager singleton exists,
 * then steps the scene tracker back and loads through the LoadScene helper.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI.SceneManagement
{
    public class LoadMainMenu : MonoBehaviour
    {
        [SerializeField]
        private LoadScene loadSceneScript;

        [SerializeField]
        private string gameScene = "PrinolorTestMenuScene";

        public SceneTrackerSO trackerSO;

        public void Load()
        {
            Debug.Log("Load Main Menu");
            if (PlayerConfigurationManager.Instance != null)
            {
                PlayerConfigurationManager.Instance.ResetPlayerState();
            }

            trackerSO.PreviousScene();
            // This must be assigned, because this loader has no SceneManager fallback.
            loadSceneScript.LoadNextScene(gameScene);
        }

    }
}
