/*
 * Loads the scene named in the inspector when transition_scene is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class menu_transition : MonoBehaviour
{
    [SerializeField] private string scene_name;
    
    public void transition_scene()
    {
        SceneManager.LoadScene(scene_name);
    }
}
