/*
 * Steps the scene tracker forward and loads the chosen stage. It starts from the serialized name,
 * or a built-in default when that name is blank, and a stage stored on the configuration manager
 * overrides both. Loading goes through the helper when one is set, or SceneManager otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI.SceneManagement
{
    public class LoadStageSelect : MonoBehaviour
    {
        [SerializeField]
        private LoadScene loadSceneScript;

        [SerializeField]
        private string gameScene = "CharacterVersusScene";
        public SceneTrackerSO trackerSO;

        public void Load()
        {
            trackerSO.NextScene();

            string targetScene = !string.IsNullOrEmpty(gameScene) ? gameScene : "CharacterVersusScene";
            // The override needs both an existing singleton and a non-empty SelectedStage, so
            // otherwise the fallback name is used.
            if (PlayerConfigurationManager.Instance != null && !string.IsNullOrEmpty(PlayerConfigurationManager.Instance.SelectedStage))
            {
                targetScene = PlayerConfigurationManager.Instance.SelectedStage;
            }

            if (loadSceneScript != null)
            {
                loadSceneScript.LoadNextScene(targetScene);
            }
            else
            {
                SceneManager.LoadScene(targetScene);
            }
        }
    }
}
