/*
 * Relays game events: a loaded level starts the LevelStuff game, and the pop-up shows the level
 * selection before calling its endLevel.
 */
using UnityEngine;

public class InGameButtons : MonoBehaviour
{
    public LevelStuff levelStuff;
    public LevelSelection levelSelection;

    public void loadedLevel()
    {
        levelStuff.startGame();
    }

    public void levelPopUp()
    {
        levelSelection.gameObject.SetActive(true);
        levelSelection.endLevel();
    }
}
