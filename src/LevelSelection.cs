/*
 * Drives the level menu, a vertical list of buttons: one per bundled level, then one per .txt
 * level in persistent data. A button's list index is therefore the level number stored under the
 * CurrentLevel preference, with built-in levels first. Update scales the buttons by their distance
 * from this object, treats an enlarged one as selected and shows its stored best time, penalty
 * count and online rank. Clicking the selected button saves its number and reloads the scene, and
 * Start then loads that level through LevelReadAndWrite. endLevel, updateScore and the leaderboard
 * methods manage the panel after a level ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public class LevelSelection : MonoBehaviour {
    public LevelReadAndWrite levelLoader;
    public TextAsset[] levels;
    /// <summary>
    /// Clones in list order. An index here matches the level number, with editor levels offset by
    /// levels.Length.
    /// </summary>
    private List<GameObject> levelButtons = new List<GameObject>();
    public GameObject levelButton;
    public GameObject goldGear;
    public GameObject dragPanel;
    public GameObject leaderboardButton;
    public GameObject leaderboard;
    public GameObject highscorePanel;
    public GameObject levelSectionPanel;
    public GameObject scrollBar;
    public GameObject endLevelPanel;
    public GameObject backButton;
    public ParticleSystem gearBurst;
    public float levelButtonSize;
    public float buttonUpScale;
    public float clickDragSensitivity;
    string[] editorLevels;

    public UILabel time;
    public UILabel rank;
    public UILabel conesHit;
    public UILabel titleText;
    GameObject currentLevel;
    GameObject oldLevel;
    int currentLevelNumber;
    float mouseStart;
    public InGameButtons buttonScript;
    public LevelStuff levelStuff;
    public Transform listParent;

    /// <summary>
    /// Stored best time of the selected level in seconds; 0 means no time has been recorded.
    /// </summary>
    [HideInInspector]
    public float thisScore;
    /// <summary>
    /// Value shown on screen, moved toward thisScore each frame.
    /// </summary>
    [HideInInspector]
    public float timeScore;
    float lastTime;

    public Camera UICam;

    bool canClick;
    public string levelName;
    [HideInInspector]
    public bool viewingBoards;
    [HideInInspector]
    public bool levelEnded; //for after beating level to hide highscores, keys off for level selection tab boards though
    /// <summary>
    /// Set once the list has advanced after a level end, so disableBoard does not scroll it a
    /// second time.
    /// </summary>
    [HideInInspector]
    public bool advanced;

    public OnlineScoreHandler onlineScores;


    // Use this for initialization
    void Start()
    {
        // The name is only taken for a built-in level; an editor level number leaves levelName as
        // it was.
        if (PlayerPrefs.GetInt("CurrentLevel") < levels.Length)
            levelName = levels[PlayerPrefs.GetInt("CurrentLevel")].name;

        editorLevels = Directory.GetFiles(Application.persistentDataPath + "/", "*.txt");
        Vector3 levelButtonPos = levelButton.transform.position;

        for(int i=0; i< levels.Length;i++)
        {
            GameObject currentButton = Instantiate(levelButton, levelButtonPos, Quaternion.identity) as GameObject;
            currentButton.transform.parent = levelButton.transform.parent;

            UILabel myName = null;
            foreach (UILabel item in currentButton.GetComponentsInChildren<UILabel>())
            {
                if (item.name == "LevelName")
                    myName = item;
            }
            myName.text = levels[i].name;

            // Each clone sits one levelButtonSize below the previous one.
            levelButtonPos -= Vector3.up * levelButtonSize;
            levelButtons.Add(currentButton);

            // A built-in level unlocks when it is the first or the previous level has a stored
            // nonzero time. Editor levels in the next loop are always unlocked.
            if (i == 0 || PlayerPrefs.GetFloat(levels[i - 1].name + "Time") != 0)
            {
                foreach (UISprite item in currentButton.GetComponentsInChildren<UISprite>())
                {
                    if (item.gameObject.name == "Lock")
                        item.gameObject.SetActive(false);
                }
            }

        }

        for(int i = 0; i< editorLevels.Length;i++)
        {
            GameObject currentButton = Instantiate(levelButton, levelButtonPos, Quaternion.identity) as GameObject;
            currentButton.transform.parent = levelButton.transform.parent;

            UILabel myName = null;
            foreach (UILabel item in currentButton.GetComponentsInChildren<UILabel>())
            {
                if (item.name == "LevelName")
                    myName = item;
            }
            myName.text = removeExtension(editorLevels[i]);

            levelButtonPos -= Vector3.up * levelButtonSize;
            levelButtons.Add(currentButton);

            foreach (UISprite item in currentButton.GetComponentsInChildren<UISprite>())
            {
                if (item.gameObject.name == "Lock")
                    item.gameObject.SetActive(false);
            }

        }

        // The template is removed once cloned, so only real levels stay in the list.
        Destroy(levelButton);


        // Loads the level picked before the last scene reload, then hides the menu until it is
        // needed.
        loadLevel();

        gameObject.SetActive(false);

        centerOnCurrent();
    }

    // Update is called once per frame
    void Update()
    {
        int count = 0;
        foreach (GameObject item in levelButtons)
        {
            // Scale falls by 1/20 per unit of vertical distance from this object and is clamped
            // between 1 and 1 + buttonUpScale. With buttonUpScale 0.5, a button 4 units away gets
            // 1.3, the selection threshold, so only closer buttons are selected. If several pass,
            // the later one in the list wins.
            float distVal = 1 + buttonUpScale - (Mathf.Abs(item.transform.position.y - transform.position.y)/20);
            distVal = Mathf.Clamp(distVal, 1, 1 + buttonUpScale);
            item.transform.localScale = Vector3.one * distVal;
            if(distVal > (1+buttonUpScale*0.6f))
            {
                currentLevel = item;
                currentLevelNumber = count;
            }
            count++;

        }

        // Highlight and score are refreshed only when the selection changes.
        if (currentLevel != oldLevel)
        {
            loadLevelInfo();
        }

        //play level if clicking on level
        if (Input.GetMouseButtonDown(0))
        {
            // A press records its height and arms canClick only if it lands on the selected
            // button.
            mouseStart = Input.mousePosition.y;

            Ray ray = UICam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100))
            {
                if (hit.collider.gameObject == currentLevel)
                {
                    canClick = true;
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            float dif = Mathf.Abs(mouseStart - Input.mousePosition.y);
            // A release within clickDragSensitivity pixels of the press counts as a click; a
            // longer move is a drag of the list.
            if (dif < clickDragSensitivity)
            {
                Ray ray = UICam.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 100))
                {
                    if (hit.collider.gameObject == currentLevel && canClick)
                    {
                        PlayerPrefs.SetInt("CurrentLevel", currentLevelNumber);
                        // Reloading the scene runs Start again, which loads the saved level
                        // number.
                        Application.LoadLevel(Application.loadedLevel);
                    }
                    else if (hit.collider.gameObject == leaderboardButton)
                    {
                        viewingBoards = true;
                        endLevelPanel.SetActive(false);
                        highscorePanel.SetActive(false);
                        levelSectionPanel.SetActive(false);
                        titleText.text = levelName + " Highscores";
                        leaderboard.SetActive(true);
                        backButton.SetActive(true);
                        StartCoroutine(onlineScores.GetRank(PlayerPrefs.GetString("UserName"), levelName));
                    }
                    else if (hit.collider.gameObject == backButton)
                    {
                        disableBoard();
                    }
                }
            }
            // Cleared on every release so a drag cannot later be read as a click.
            canClick = false;
        }

        if(thisScore == 0)
        {
            time.text = "--:--:--";
            rank.text = "-"; 
        }
        else
        {
            float dif = Time.realtimeSinceStartup - lastTime;
            // Counts the shown time up at 30 display seconds per real second. Real time is used,
            // so the count does not depend on Time.timeScale.
            timeScore = Mathf.MoveTowards(timeScore, thisScore, dif * 30);

            TimeSpan timeSpan = TimeSpan.FromSeconds(timeScore);
            // Minutes, seconds and milliseconds; for example, 75.5 seconds shows as 1:15:500.
            // Whole hours are not shown.
            time.text = string.Format("{0}:{1:00}:{2:000}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);

            lastTime = Time.realtimeSinceStartup;
            if (onlineScores.rank == string.Empty)
            {
                rank.text = "-";
            }
            else
            {
                rank.text = "#" + onlineScores.rank;
            }
        }
        // E clears the stored time and penalties of the selected built-in level. With its time at
        // 0, the next level shows locked again the next time the list is built.
        if (Input.GetKeyDown("e") && currentLevelNumber < levels.Length)
        {
            levelName = levels[currentLevelNumber].name;
            PlayerPrefs.SetInt(levelName + "Penalties", 0);
            PlayerPrefs.SetFloat(levelName + "Time", 0);
            loadLevelInfo();
        }

    }

    public void loadLevel()
    {
        // Numbers at or above levels.Length address editor files; for example, with 5 built-in
        // levels, number 6 loads editorLevels[1].
        if (PlayerPrefs.GetInt("CurrentLevel") < levels.Length)
        {
            levelLoader.LoadBuiltInLevel(levels[PlayerPrefs.GetInt("CurrentLevel")]);
        }
        else
        {
            levelLoader.LoadEditorLevel(editorLevels[PlayerPrefs.GetInt("CurrentLevel")-levels.Length]);
        }
        buttonScript.loadedLevel();
    }
    string removeExtension(string fileName)
    {
        // Strips the folder prefix and every ".txt"; for example, the persistent data path plus
        // "/track.txt" becomes "track".
        fileName = fileName.Replace(Application.persistentDataPath + "/", string.Empty);
        fileName = fileName.Replace(".txt", string.Empty);

        return fileName;
    }
    void loadLevelInfo()
    {
        // If nothing is selected yet, the button at currentLevelNumber is used.
        if (!currentLevel)
            currentLevel = levelButtons[currentLevelNumber];
        if (oldLevel)
        {
            oldLevel.GetComponent<UISprite>().color = Color.white;
        }
        currentLevel.GetComponent<UISprite>().color = new Color(1, 0.3f, 0, 1);
        oldLevel = currentLevel;

        // Score fields load only for built-in levels; an editor level changes only the highlight.
        if (currentLevelNumber < levels.Length)
        {
            levelName = levels[currentLevelNumber].name;
            thisScore = PlayerPrefs.GetFloat(levelName + "Time");

            // The gold gear shows for a recorded run with no penalties. Otherwise the penalty
            // count shows, and it is hidden again when there is no time.
            if (PlayerPrefs.GetInt(levelName + "Penalties") == 0 && thisScore > 0)
            {
                goldGear.SetActive(true);
                conesHit.gameObject.SetActive(false);
            }
            else
            {
                goldGear.SetActive(false);
                conesHit.gameObject.SetActive(true);
                conesHit.text = PlayerPrefs.GetInt(levelName + "Penalties").ToString();
            }

            if (thisScore == 0)
            {
                conesHit.gameObject.SetActive(false);
            }

            StartCoroutine(onlineScores.GetRank(PlayerPrefs.GetString("UserName"), levelName));
        }
    }
    public void endLevel()
    {
        // The list is reset, then moved up one button spacing per level number so the finished
        // level's button lands at the selection point.
        listParent.GetComponent<UIDraggablePanel>().ResetPosition();
        currentLevelNumber = (PlayerPrefs.GetInt("CurrentLevel"));
        if (currentLevelNumber < levels.Length)
            levelName = levels[currentLevelNumber].name;
        currentLevel = levelButtons[currentLevelNumber];
        listParent.GetComponent<UIDraggablePanel>().MoveRelative(Vector3.up * (levelButtonSize * (currentLevelNumber)));
        listParent.GetComponent<UICenterOnChild>().Recenter();
        // Setting both values to the stored time shows it without the count-up.
        timeScore = PlayerPrefs.GetFloat(levelName + "Time");
        thisScore = timeScore;
    }
    public void updateScore()
    {
        // Only built-in levels store scores.
        if (PlayerPrefs.GetInt("CurrentLevel") < levels.Length)
        {
            levelName = levels[PlayerPrefs.GetInt("CurrentLevel")].name;
            // Penalties are saved when fewer than stored, or when timeScore is 0 (no earlier time
            // was shown). timeScore is the stored best that endLevel loads.
            if (levelStuff.penalties < PlayerPrefs.GetInt(levelName + "Penalties") || timeScore == 0)
            {
                PlayerPrefs.SetInt(levelName + "Penalties", levelStuff.penalties);
                if (levelStuff.penalties == 0)
                {
                    goldGear.SetActive(true);
                    goldGear.GetComponent<TweenPosition>().PlayForward();
                    goldGear.GetComponent<TweenScale>().PlayForward();
                    goldGear.GetComponent<AudioSource>().PlayDelayed(0.3f);
                    gearBurst.Play(true);
                }
            }
            // A faster time, or the first time, is saved and the time label plays its highlight.
            if (levelStuff.timer < timeScore || timeScore == 0)
            {
                time.GetComponent<TweenColor>().PlayForward();
                time.GetComponent<TweenScale>().PlayForward();
                time.GetComponent<AudioSource>().Play();
                PlayerPrefs.SetFloat(levelName + "Time", levelStuff.timer);
    
            }
        }

        loadLevelInfo();
    }
    public void advanceLevelSelection()
    {
        // Moves the list one button spacing, then unlocks the next button half a second later.
        listParent.GetComponent<UIDraggablePanel>().MoveAbsolute(Vector3.up * levelButtonSize);
        listParent.GetComponent<UICenterOnChild>().Recenter();
        Invoke("RemoveLock", .5f);

    }
    void RemoveLock()
    {
        // Unlocks the button after the current level; the last button has none.
        if (PlayerPrefs.GetInt("CurrentLevel") + 1 >= levelButtons.Count)
        {
            return;
        }
        foreach (UnlockAnimation item in levelButtons[PlayerPrefs.GetInt("CurrentLevel") + 1].GetComponentsInChildren<UnlockAnimation>())
        {
            item.Unlock();
        }
    }
    void centerOnCurrent()
    {
        // Scrolls by the stored level number times the button spacing so that level's button is
        // centred.
        currentLevelNumber = (PlayerPrefs.GetInt("CurrentLevel"));
        listParent.GetComponent<UIDraggablePanel>().MoveRelative(Vector3.up * (levelButtonSize * (currentLevelNumber)));
        listParent.GetComponent<UICenterOnChild>().Recenter();
    }
    public void disableBoard()
    {
        viewingBoards = false;
        highscorePanel.SetActive(true);
        levelSectionPanel.SetActive(true);
        scrollBar.SetActive(true);
        titleText.text = "Select Level";
        leaderboard.SetActive(false);
        // After a level end the back button is hidden and the list advances at most once.
        if(levelEnded)
        {
            backButton.SetActive(false);
            if (!advanced)
            {
                advanceLevelSelection();
            }
            advanced = true;
        }
    }
}
