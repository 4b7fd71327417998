/*
 * Holds inspector references to a PlayerInput and a scene tracker; Awake does no work.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

public class MainMenuController : MonoBehaviour
{
    [SerializeField] private PlayerInput input;
    private InputSystemUIInputModule mainMenuInputModule;
    public SceneTrackerSO trackerSO;


    private void Awake()
    {
    }
}
