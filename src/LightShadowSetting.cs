/*
 * Turns off shadows on this object's Light at start when the ShadowSetting preference is 1.
 */
using UnityEngine;

public class LightShadowSetting : MonoBehaviour {

	// Use this for initialization
	void Start () {
	    if(PlayerPrefs.GetInt("ShadowSetting") == 1)
        {
            GetComponent<Light>().shadows = LightShadows.None;
        }
	}
	
}
