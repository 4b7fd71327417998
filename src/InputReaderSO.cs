/*
 * Owns one PlayerControls instance and exposes its GameplayControls action map as Controls.
 * OnEnable creates and enables a fresh instance, and OnDisable disables the map before destroying
 * that instance's asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Input Reader", menuName = "Input Reader")]
public class InputReaderSO : ScriptableObject
{
    private PlayerControls _playerControls;

    public PlayerControls.GameplayControlsActions Controls { get; private set; }

    private void OnEnable()
    {
        _playerControls = new PlayerControls();

        Controls = _playerControls.GameplayControls;

        Controls.Enable();
    }

    private void OnDisable()
    {
        Controls.Disable();
        // OnEnable builds a new PlayerControls, so this one's asset is released.
        Destroy(_playerControls.asset);
    }
}
