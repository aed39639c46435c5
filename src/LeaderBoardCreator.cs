/*
 * Shows a leaderboard in one label. Enabling the board shows Loading and starts the score
 * handler's GetHighScores coroutine for the selected level and the stored UserName. createList
 * then writes one numbered row for each entry, and createBlankTile writes a placeholder row for a
 * user.
 */
using UnityEngine;

public class LeaderBoardCreator : MonoBehaviour
{
    public OnlineScoreHandler onlineScores;
    public LevelSelection levelSelect;
    public UILabel list;

    void OnEnable()
    {
        list.text = "Loading";
        StartCoroutine(onlineScores.GetHighScores(levelSelect.levelName, "GetAll", PlayerPrefs.GetString("UserName")));
    }

    public void createList()
    {
        list.text = string.Empty;
        // Rows stop at the first empty name or at the end of the array: names A, B and "" give
        // only rows 1 and 2.
        for (int i = 0; i < onlineScores.UserNames.Length && onlineScores.UserNames[i] != string.Empty; i++)
        {
            list.text += (i + 1) + ". " + onlineScores.UserNames[i] + " " + onlineScores.Scores[i] + " " + onlineScores.Trucks[i] + "\n";
        }
    }

    public void createBlankTile(string user)
    {
        list.text = "-. " + user + " --:--:--";
    }
}
