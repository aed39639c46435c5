/*
 * Drives the level-complete panel. Enabling it hides the in-game buttons, shows the finish time
 * and may upload that time as a new best. It also starts calculateEarnings, which reveals the
 * base, bonus and damage amounts one after another with pauses, then adds the total to the stored
 * Money. Finish ends that sequence: it unlocks the panel's buttons through the finished flag and
 * may open the upgrade offer, after which Update routes clicks on the continue, restart, replay
 * and garage buttons.
 */
using UnityEngine;
using System.Collections;

public class EndLevelInfo : MonoBehaviour
{
    public LevelStuff levelStuffScript;
    public LevelSelection levelSelectScript;
    public ImpactMeshDeform truckDamage;
    public UILabel time;
    public UILabel timePenalty;
    public UILabel money;
    public UILabel moneyPenalty;
    public UILabel title;

    public UILabel damageCash;
    public UILabel bonusCash;
    public UILabel baseCash;

    public GameObject continueButton;
    public GameObject restartButton;
    public GameObject backButton;
    public GameObject pauseButton;
    public GameObject garageButton;
    public GameObject leaderBoardCover;
    public GameObject listParent;
    public GameObject scrollBar;
    public GameObject everyPlayButton;
    public GameObject everyPlayMenu;
    public GameObject everyPlayClose;
    public GameObject replayMessage;

    public Camera UICam;
    private bool finished;

    public OnlineScoreHandler onlineScores;
    public GetTruckParts truckParts;

    public GameObject goldGearBonusIcon;
    public GameObject damageIcon;

    public AudioSource endLevelSounds;
    public AudioClip popIn;
    public AudioClip cashSound;

    public GameObject purchaseUpgradesMenu;
    public GameObject upgradeYes;
    public GameObject upgradeNo;

    void OnEnable()
    {
        backButton.SetActive(false);
        pauseButton.SetActive(false);
        title.text = "Level Complete!";
        updateTime();
        submitScore();

        // Tells LevelSelection the level has ended before any results are shown.
        levelSelectScript.levelEnded = true;

        listParent.SetActive(false);
        scrollBar.SetActive(false);

        // Random.Range(0, 2) returns 0 or 1, so the replay message is hidden on about half of
        // completions.
        if (Random.Range(0, 2) == 1)
        {
            replayMessage.SetActive(false);
        }
    }

    void submitScore()
    {
        float myTime = levelStuffScript.timer;

        float prevBest = PlayerPrefs.GetFloat(levelSelectScript.levelName + "Time");
        // A stored best of 0 means no time is saved yet, so the first finish is always uploaded;
        // after that, only a faster time is.
        if (myTime < prevBest || prevBest == 0)
        {
            string playerName = PlayerPrefs.GetString("UserName");
            string levelName = levelSelectScript.levelName;
            string truckName = truckParts.truckStats.manufacturer + " " + truckParts.truckStats.name;
            StartCoroutine(onlineScores.UploadScore(playerName, levelName, myTime, truckName));
        }
    }

    void updateTime()
    {
        System.TimeSpan t = System.TimeSpan.FromSeconds(levelStuffScript.timer);
        // Formats as minutes:seconds:milliseconds with only seconds zero-padded; for example,
        // 75.25 s gives 1:15:250.
        time.text = t.Minutes + ":" + t.Seconds.ToString("00") + ":" + t.Milliseconds;
        time.GetComponent<TweenScale>().PlayForward();
        endLevelSounds.PlayOneShot(popIn);
        StartCoroutine("calculateEarnings");
    }

    void updateMoney(int cash, int change)
    {
        // cash is the level's running total, not yet saved; the label shows stored Money plus it,
        // while moneyPenalty shows the latest step's change in green if positive and red
        // otherwise.
        money.text = "" + (PlayerPrefs.GetInt("Money") + cash);
        money.GetComponent<TweenScale>().PlayForward();

        if (change > 0)
        {
            moneyPenalty.text = "" + change;
            moneyPenalty.color = Color.green;
        }
        else
        {
            moneyPenalty.text = "" + change;
            moneyPenalty.color = Color.red;
        }
        // Resetting the tween first lets it replay on every step.
        moneyPenalty.GetComponent<TweenScale>().Reset();
        moneyPenalty.GetComponent<TweenScale>().PlayForward();

        endLevelSounds.PlayOneShot(popIn);
    }

    void Finish()
    {

        levelSelectScript.updateScore();
        finished = true;
        leaderBoardCover.SetActive(false);

        // upgradeScreen counts completions; once it passes 5 while Money exceeds 1000, the upgrade
        // offer opens and the count returns to 0.
        PlayerPrefs.SetInt("upgradeScreen", PlayerPrefs.GetInt("upgradeScreen") + 1);

        if (PlayerPrefs.GetInt("Money") > 1000)
        {
            if (PlayerPrefs.GetInt("upgradeScreen") > 5)
            {
                purchaseUpgradesMenu.SetActive(true);
                PlayerPrefs.SetInt("upgradeScreen", 0);
            }
        }
    }

    void updateAll()
    {
        updateTime();
        StartCoroutine("calculateEarnings");
    }

    IEnumerator calculateEarnings()
    {
        yield return new WaitForSeconds(1);
        int cash = 0;
        // A timeScore of 0 pays winCash; any other value pays winAgainCash.
        if (levelSelectScript.timeScore == 0)
        {
            cash += this.levelStuffScript.winCash;
        }
        else
        {
            cash += this.levelStuffScript.winAgainCash;
        }

        baseCash.text = "+" + cash;

        int change = cash;
        updateMoney(cash, change);

        yield return new WaitForSeconds(0.8f);
        // The bonus needs zero penalties: with timeScore 0 it adds winCash × 1.25 × goldCashBonus,
        // otherwise winCash × goldCashBonus. For example, winCash 100 and goldCashBonus 2 give a
        // base of 100 plus a bonus of 250, for 350.
        if (levelStuffScript.penalties == 0 && levelSelectScript.timeScore == 0)
            cash += Mathf.RoundToInt(levelStuffScript.winCash * 1.25f * levelStuffScript.goldCashBonus);
        else
            if(levelStuffScript.penalties == 0)
                cash += Mathf.RoundToInt(levelStuffScript.winCash * levelStuffScript.goldCashBonus);

        bonusCash.text = "+" + (cash - change);

        // A zero bonus is shown in red.
        if (cash - change == 0) bonusCash.color = Color.red;

        updateMoney(cash, cash - change);

        change = cash;

        yield return new WaitForSeconds(1);

        // Deducts damage × damageCashReduction and floors the total at 0. For example, 350 - 40 ×
        // 5 = 150, and damageCash shows -200.
        cash -= Mathf.RoundToInt(levelStuffScript.damage * levelStuffScript.damageCashReduction);
        cash = Mathf.Clamp(cash, 0, 1000000);
        damageCash.text = "-" + Mathf.Abs(cash - change);

        updateMoney(cash, cash - change);

        // Only here is the level total written to Money, after all three steps have been shown.
        int currentMoney = PlayerPrefs.GetInt("Money");
        PlayerPrefs.SetInt("Money", (currentMoney + cash));
        yield return new WaitForSeconds(0.5f);
        endLevelSounds.PlayOneShot(cashSound);
        // The money label turns green when anything was earned and red when damage took the total
        // to 0.
        if (cash > 0) money.color = Color.green;
        else money.color = Color.red;

        yield return new WaitForSeconds(1);

        Finish();
    }

    void Update()
    {
        // Buttons respond only after Finish sets finished, so clicks during the earnings sequence
        // are ignored.
        if (finished && Input.GetMouseButtonUp(0))
        {
            Ray inputRay = UICam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(inputRay, out hit, 100))
            {
                if (hit.collider.gameObject == continueButton)
                {

                    title.text = "Select Level";
                    // Continue switches to level selection within this scene and then disables
                    // this panel.
                    levelSelectScript.advanceLevelSelection();
                    levelSelectScript.advanced = true;


                    this.listParent.SetActive(true);

                    this.scrollBar.SetActive(true);

                    this.gameObject.SetActive(false);
                }
                else if (hit.collider.gameObject == restartButton)
                {
                    Application.LoadLevel(Application.loadedLevel);
                }
                else if (hit.collider.gameObject == everyPlayButton)
                {
                    // When DontUseEveryPlay is 0, this replays the last Everyplay recording;
                    // otherwise a menu is shown instead.
                    if (PlayerPrefs.GetInt("DontUseEveryPlay") == 0)
                    {
                        Everyplay.PlayLastRecording();
                    }
                    else
                    {
                        everyPlayMenu.SetActive(true);
                    }
                }

                else if (hit.collider.gameObject == everyPlayClose)
                {
                    everyPlayMenu.SetActive(false);
                }

                else if (hit.collider.gameObject == upgradeNo)
                {
                    purchaseUpgradesMenu.SetActive(false);
                }

                else if (hit.collider.gameObject == garageButton || hit.collider.gameObject == upgradeYes)
                {
                    // Garage, or accepting the upgrade offer, advances CurrentLevel up to the last
                    // index of levels, sets GarageMode and loads scene 1.
                    if (PlayerPrefs.GetInt("CurrentLevel") < levelSelectScript.levels.Length - 1)
                    {
                        PlayerPrefs.SetInt("CurrentLevel", (PlayerPrefs.GetInt("CurrentLevel") + 1));
                    }
                    PlayerPrefs.SetInt("GarageMode", 1);
                    Application.LoadLevel(1);
                }
            }
        }
    }
}
