/*
 * Starts a video when the user gazes at a thumbnail button. The video player's CurrentButton
 * records which button is marked as playing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSystem : MonoBehaviour
{
    private Button uiButton;
    private string filename;
    private MediaPlayerCtrl vrVideoManager;

    [HideInInspector]
    public bool isPlaying = false;
    public bool m_bFinish = false;


    void Start ()
    {
        uiButton = gameObject.GetComponent<Button>();
        vrVideoManager = GameObject.Find("VideoPlane").GetComponent<MediaPlayerCtrl>();
    }


    void Update ()
    {
        
    }


    public void GazeAt()
    {
        // The file name comes from the button's sprite name, so a sprite named "Intro" loads
        // "Intro.mp4".
        filename = uiButton.image.sprite.name + ".mp4";
        Debug.Log("Gaze Entered on " + filename);
        // Gazing again at the button that is already playing does nothing.
        if (!isPlaying)
        {
            // Clears the label and flag of the button that was playing before, so only one button
            // shows "PLAYING".
            if (vrVideoManager.CurrentButton != null)
            {
                vrVideoManager.CurrentButton.GetComponentInChildren<Text>().text = string.Empty;
                vrVideoManager.CurrentButton.GetComponentInChildren<ButtonSystem>().isPlaying = false;
            }
            vrVideoManager.CurrentButton = uiButton;
            uiButton.GetComponentInChildren<Text>().text = "PLAYING";
            vrVideoManager.Load(filename);
            m_bFinish = false;
            isPlaying = true;
        }
    }
    
    void QuitApplication(){
        Application.Quit();
    }
    
    public void TestClicl(){
        print("Clicked...");
    }
}
