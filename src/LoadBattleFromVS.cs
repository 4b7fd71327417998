/*
 * Waits out the timeline's duration in scaled frame time, then has the LoadScene component
 * transition to the configured battle scene.
 */
using UnityEngine;
using UnityEngine.Playables;

public class LoadBattleFromVS : MonoBehaviour
{
    [SerializeField] private string gameScene = "SampleTestBattleScene";
    [SerializeField] private PlayableDirector timeline;
    [SerializeField] private LoadScene loadSceneScript;

    public SceneTrackerSO trackerSO;

    private float timer;
    private bool loading;

    void Start()
    {
        Debug.Log(timeline.duration);
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime * 1f;

        // The loading flag limits this to one call; with a 5-second timeline, the first frame
        // where timer passes 5 triggers Load.
        if (!loading && timer > timeline.duration)
        {
            loading = true;
            Debug.Log("finished");
            Load();
        }
    }

    public void Load()
    {
        Debug.Log("Load Battle");
        loadSceneScript.LoadNextScene(gameScene);
    }
}
