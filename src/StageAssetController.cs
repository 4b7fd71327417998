/*
 * Activates the stage object chosen by PlayerConfigurationManager, or stage 0 when there is no
 * manager, and tints the floor sprite for that stage. It runs in Awake, before any Start. Stage 1
 * and any index above 4 leave the floor colour unchanged.
 */
using UnityEngine;

/// <summary>
/// Serializable so arrays of it can be edited in the inspector.
/// </summary>
[System.Serializable]
public class StageAssetConfig
{
    public GameObject[] objectsToEnable;
    public GameObject[] objectsToDisable;
}

public class StageAssetController : MonoBehaviour
{
    [SerializeField] private StageAssetConfig[] stageConfigs;
    [SerializeField] private GameObject[] stages;
    [SerializeField] private GameObject floor;

    private void Awake()
    {
        int stageIndex = 0;
        if (PlayerConfigurationManager.Instance != null)
        {
            stageIndex = PlayerConfigurationManager.Instance.SelectedStageIndex;
        }

        // The index must lie within stages. Other stage objects are not deactivated here.
        stages[stageIndex].SetActive(true);
        if(stageIndex == 0)
        {
            // Color32 takes channels from 0 to 255, with alpha 255 giving a fully opaque floor.
            floor.GetComponent<SpriteRenderer>().color = new Color32(54, 71, 70, 255);
        }
        else if(stageIndex == 2)
        {
            floor.GetComponent<SpriteRenderer>().color = new Color32(54, 52, 54, 255);
        }
        else if (stageIndex == 3)
        {
            floor.GetComponent<SpriteRenderer>().color = new Color32(60, 45, 35, 255);
        }
        else if(stageIndex == 4)
        {
            floor.GetComponent<SpriteRenderer>().color = new Color32(35, 40, 60, 255);
        }
    }
}
