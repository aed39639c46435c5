/*
 * Runs one play session: the race timer, checkpoint tracking, a direction arrow and penalties.
 * startGame resets the counters and caches the label tweens that penalty uses. Update starts the
 * timer when the vehicle first moves faster than startSens along x or z, counts the gate triggers
 * and opens the start gate. It then keeps the nearest checkpoint as the arrow's target. Once
 * checkpointsHit reaches the gate count, it stops the timer and calls Finish a second after the
 * vehicle settles.
 */
using UnityEngine;
using System;

public class LevelStuff : MonoBehaviour {

    public int winCash, winAgainCash;
    public float goldCashBonus, damageCashReduction;

    [HideInInspector]
    public float timer;
    float checkpointsTotal;
    [HideInInspector]
    public float checkpointsHit;
    TweenColor colorChanger;
    TweenColor penaltyColor;
    TweenScale scaleChanger;
    TweenPosition penaltyPosition;

    [HideInInspector]
    public bool startTimer;

    [HideInInspector]
    public bool finished;

    [HideInInspector]
    public bool setUp;

    public float damage;

    /// <summary>
    /// Speed on either horizontal axis, in either direction, that starts the run.
    /// </summary>
    float startSens = 0.5f;
    public UILabel timerText;
    public UILabel penaltyText;
    public UILabel checkpoints;
    public UILabel conesHit;
    public Rigidbody vehicle;

    TriggerRotate startGate;

    public int timePenalty;
    public int cratePenalty;
    public int penalties;

    public InGameButtons pauseStuff;
    public TruckControls truckStuff;
    public EndLevelInfo endLevelStuff;
    public GameObject levelEndStuff;
    public Transform arrowLook, arrowUI, mainCam;
    Transform lookAtObject;

    Checkpoint currentCheckpoint;
    public AudioSource audioSource;
    public AudioClip penaltySound;
    public AudioClip checkpointSound;
    public AudioClip finishSound;
    

    public void startGame()
    {
        

        colorChanger = timerText.GetComponent<TweenColor>();
        scaleChanger = timerText.GetComponent<TweenScale>();
        penaltyColor = penaltyText.GetComponent<TweenColor>();
        penaltyPosition = penaltyText.GetComponent<TweenPosition>();

        timer = 0;
        checkpointsHit = 0;
        checkpointsTotal = 0;
        penalties = 0;

        finished = false;
        startTimer = false;
        setUp = false;
        timerText.enabled = true;
        checkpoints.enabled = true;
        arrowUI.gameObject.SetActive(true);

        conesHit.gameObject.SetActive(true);
        conesHit.color = Color.white;
        conesHit.text = "0";
    }


    // Update is called once per frame
    void Update()
    {
        if (startTimer && (!finished))
        {
            timer += Time.deltaTime;
            
        }
        if ((currentCheckpoint != null) && startTimer)
        {
            // The arrow copies the local rotation of a helper that looks at the checkpoint's
            // target point.
            arrowLook.LookAt(lookAtObject.position);
            arrowUI.eulerAngles = arrowLook.localEulerAngles;
        }
        else if (!startTimer)
            arrowUI.transform.localEulerAngles = Vector3.zero;


        //update timer
        TimeSpan timeSpan = TimeSpan.FromSeconds(timer);
        timerText.text = string.Format("{0}:{1:00}:{2:000}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);

        //start timer
        if ((vehicle.velocity.x > startSens) || (vehicle.velocity.z > startSens) ||
            ((vehicle.velocity.x < -startSens) || (vehicle.velocity.z < -startSens)))
        {
            // setUp makes this run once per session, so the gate count comes from the triggers
            // present at that moment.
            if (!setUp)
            {
                foreach (GameObject item in GameObject.FindGameObjectsWithTag("Checkpoint"))
                {
                    checkpointsTotal++;
                }
                startTimer = true;


                // The start gate is found by the clone name of the starting platform.
                GameObject startingPlatform = GameObject.Find("StartingPlatform(Clone)");
                startGate = startingPlatform.GetComponentInChildren<TriggerRotate>();
                startGate.rotate();
                setUp = true;
            }
        }

        if (!finished)
        {
            // Requires at least one hit, so a level with no gates never finishes this way.
            if (checkpointsHit == checkpointsTotal && checkpointsHit > 0)
            {
                currentCheckpoint.cone1.celebration.SetActive(true);
                currentCheckpoint.cone2.celebration.SetActive(true);
                truckStuff.lockWheels();
                // startTimer is still true only on the first frame of this branch, so the finish
                // sound and the damage reading happen once.
                if(startTimer)
                {
                    audioSource.PlayOneShot(finishSound);
                    damage = truckStuff.damageScript.amountOfDamage;
                }
                    
                startTimer = false;
                // The run ends only when both linear and angular speed are below 1.5. Setting
                // finished stops this block from repeating.
                if (vehicle.velocity.magnitude < 1.5f)
                {
                    if (vehicle.angularVelocity.magnitude < 1.5f)
                    {
                        Invoke("Finish", 1);
                        finished = true;
                    }
                }

            }

            // With no target, the nearest Checkpoint-tagged trigger becomes the target and its
            // cone lines turn green. The checkpoint sound plays for each new target after the
            // first hit.
            if ((currentCheckpoint == null) && startTimer)
            {
                float maxDist = float.PositiveInfinity;
                foreach (GameObject item in GameObject.FindGameObjectsWithTag("Checkpoint"))
                {
                    float distTest = Vector3.Distance(vehicle.position, item.transform.position);
                    if (distTest < maxDist)
                    {
                        currentCheckpoint = item.GetComponent<Checkpoint>();
                        maxDist = distTest;
                    }
                }

                lookAtObject = currentCheckpoint.lookAtObject;

                currentCheckpoint.cone1.line.SetColors(Color.green, Color.green);
                currentCheckpoint.cone2.line.SetColors(Color.green, Color.green);

                if (checkpointsHit > 0)
                    audioSource.PlayOneShot(checkpointSound);
            }
        }
        checkpoints.text = checkpointsHit + "/" + checkpointsTotal;
    }
    public void penalty(int type)
    {
        // Ignored before the start and after the finish, because startTimer is false then.
        if (startTimer)
        {
            // Type 0 adds timePenalty seconds; any other type adds cratePenalty.
            if (type == 0)
            {
                timer += timePenalty;
                penaltyText.text = "+" + timePenalty;
            }
            else
            {
                timer += cratePenalty;
                penaltyText.text = "+" + cratePenalty;
            }
            // Each tween is reset before playing so a quick second hit restarts it.
            colorChanger.Reset();
            colorChanger.PlayForward();
            scaleChanger.Reset();
            scaleChanger.PlayForward();
            penaltyColor.Reset();
            penaltyColor.PlayForward();
            penaltyPosition.Reset();
            penaltyPosition.PlayForward();
            penalties++;
            conesHit.text = penalties.ToString();
            conesHit.color = Color.red;
            audioSource.PlayOneShot(penaltySound);

        }
    }
    void Finish()
    {
        pauseStuff.levelPopUp();
        levelEndStuff.SetActive(true);
        // Disabling this object stops its Update, so the timer and checks halt.
        gameObject.SetActive(false);
    }


}
