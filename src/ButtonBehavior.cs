/*
 * Moves a button and its text up or down and swaps still art for videos, for UI events; Start
 * restarts the video from zero. Raise and lower calls must pair, since lowering subtracts yVal
 * from wherever the button sits.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class ButtonBehavior : MonoBehaviour
{
    private Vector3 initialposition;

    [SerializeField]
    private float yVal = 10;
    [SerializeField]
    private GameObject chibiArt;
    [SerializeField]
    private GameObject chibiVideos;
    [SerializeField]
    private VideoPlayer videoPlayer;
    [SerializeField]
    private GameObject buttonText;
    [SerializeField]
    private GameObject Quit;

    void Start()
    {
     
        initialposition = buttonText.transform.position;
        videoPlayer.time = 0;
        videoPlayer.Play();
    }

    public void raiseButton()
    {
        gameObject.transform.position += new Vector3(0, yVal, 0);
        // With the default yVal of 10, the text rises only 5, so it shifts down relative to the
        // button.
        buttonText.transform.position += new Vector3(0, yVal - 15, 0);
    }

    public void lowerButton()
    {
        gameObject.transform.position -= new Vector3(0, yVal, 0);
        // The text snaps back to the position saved in Start instead of subtracting an offset.
        buttonText.transform.position = initialposition;

    }

    public void revealColoredChibi()
    {
        chibiArt.SetActive(true);
        chibiVideos.SetActive(false);
    }

    public void hideColoredChibi()
    {
        chibiArt.SetActive(false);
        chibiVideos.SetActive(true);
    }
}
