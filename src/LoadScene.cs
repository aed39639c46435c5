/*
 * Loads the scene at build index sceneToLoad once delayTime seconds have passed after start.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour {
    public int sceneToLoad;
    public float delayTime;

    public float iosDelay;
    public float iosTimeScale;

    // Use this for initialization
    void Start()
    {
        Invoke("loadScene", delayTime);
    }
    void unfreeze()
    {
        Time.timeScale = 1;
        Invoke("loadScene", delayTime);
    }
    void loadScene()
    {
        Application.LoadLevel(sceneToLoad);
    } 
}
