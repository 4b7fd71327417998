/*
 * Drives a screen transition on an Animator: LoadNextScene fires the Start trigger, waits
 * transitionTime seconds, then loads the named scene, while PlayScreenEnd fires the End trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    [SerializeField] public float transitionTime = 1f;
    [SerializeField] private Animator transition;

    public void LoadNextScene(string scene)
    {
        // A coroutine can't start on an inactive GameObject, so the object is activated first.
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }
        StartCoroutine(LoadLevel(scene));
    }

    public void PlayScreenStart()
    {
        print("Start");
        transitionTime = 1f;
        print("Done");
    }

    public void PlayScreenEnd()
    {
        transitionTime = 1f;
        StartCoroutine(LoadedLevel());
    }

    IEnumerator LoadLevel(string scene)
    {
        transition.SetTrigger("Start");

        // WaitForSeconds uses scaled time, so the load stalls while Time.timeScale is 0.
        yield return new WaitForSeconds(transitionTime);
        SceneManager.LoadScene(scene);
    }

    IEnumerator LoadedLevel()
    {
        transition.SetTrigger("End");

        yield return new WaitForSeconds(transitionTime);
    }
}
