/*
 * Places each spawned player, sets its collider layers by player slot, and registers it with the
 * Cinemachine target group and the CameraAnchor. The slot comes from the order of SetupPlayer
 * calls: the first call is player 1, the second player 2, and any later call is ignored. player1
 * is kept from the first call so the second can pass both transforms to FightingCameraController.
 */
using UnityEngine;
using Unity.Cinemachine;
using UnityEngine.InputSystem;

public class PlayerSpawner : MonoBehaviour
{
    [Header("Spawn Points")]
    [SerializeField] private Transform player1SpawnPoint;
    [SerializeField] private Transform player2SpawnPoint;
    [SerializeField] private CinemachineTargetGroup targetGroup;

    [Header("Components")]
    [SerializeField] private CameraAnchor camAnchor;

    [Header("Layers")]
    [SerializeField] private int player1Layer;
    [SerializeField] private int player1HitboxLayer;
    [SerializeField] private int player1HurtboxLayer;
    [SerializeField] private int player2Layer;
    [SerializeField] private int player2HitboxLayer;
    [SerializeField] private int player2HurtboxLayer;
    /// <summary>
    /// Counts accepted calls and is never lowered, so this component handles at most two players.
    /// </summary>
    private int playersJoined = 0;
    private Transform player1;

    /// <summary>
    /// Places a newly created player, assigns its layers and adds it to the camera targets.
    /// </summary>
    public void SetupPlayer(PlayerInput input)
    {
        Setup(input);
    }

    void Setup(PlayerInput playerInput)
    {
        if (playersJoined == 2) return;

        playersJoined++;

        if (playersJoined == 1)
        {
            playerInput.transform.position = player1SpawnPoint.position;
            player1 = playerInput.transform;
        }
        else if (playersJoined == 2)
        {
            // localPosition equals the world spawn position only when the object has no parent.
            // The 180° Y rotation turns player 2 to face player 1.
            playerInput.transform.localPosition = player2SpawnPoint.position;
            playerInput.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            FightingCameraController.Instance?.SetPlayerTransforms(player1, playerInput.transform);
        }

        SetLayerOfCollidersRecursively(playerInput.gameObject, playersJoined);

        // AddMember takes weight 1 and radius 3 for framing.
        targetGroup.AddMember(playerInput.transform, 1f, 3f);
        camAnchor.AddPlayer(playerInput.transform);
    }

    /// <summary>
    /// Only objects that carry a Collider2D change layer. The "Hitbox" or "Hurtbox" tag picks the
    /// matching layer, other colliders get the body layer, and children are visited either way.
    /// </summary>
    private void SetLayerOfCollidersRecursively(GameObject obj, int playerNum)
    {
        if (obj == null) return;

        if (obj.GetComponent<Collider2D>())
        {
            if (obj.CompareTag("Hitbox"))
            {
                obj.layer = playerNum == 1 ? player1HitboxLayer : player2HitboxLayer;
            }
            else if (obj.CompareTag("Hurtbox"))
            {
                obj.layer = playerNum == 1 ? player1HurtboxLayer : player2HurtboxLayer;
            }
            else
            {
                obj.layer = playerNum == 1 ? player1Layer : player2Layer;
            }
        }

        foreach (Transform child in obj.transform)
        {
            SetLayerOfCollidersRecursively(child.gameObject, playerNum);
        }
    }
}
