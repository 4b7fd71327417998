/*
 * Steps the scene tracker forward, then loads the battle scene through the LoadScene helper when
 * one is assigned, or directly with SceneManager.LoadScene otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI.SceneManagement
{
    public class LoadBattle : MonoBehaviour
    {
        [SerializeField]
        private LoadScene loadSceneScript;

        [SerializeField]
        private string gameScene = "PrinolorTestBattleScene";

        public SceneTrackerSO trackerSO;

        public void Load()
        {
            Debug.Log("Load Character Select");
            trackerSO.NextScene();

            if (loadSceneScript != null)
            {
                loadSceneScript.LoadNextScene(gameScene);
            }
            else
            {
                SceneManager.LoadScene(gameScene);
            }
        }
    }
}
