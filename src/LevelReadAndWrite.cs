/*
 * Builds levels from comma-separated text and writes them back in the same format. Each row
 * describes one piece: an index into pieces, a dynamic flag, a position and an Euler rotation. One
 * loader reads a file on disk and the other reads a bundled TextAsset. Both parse rows the same
 * way and first clear old pieces and gate triggers through deleteAll. After loading,
 * addCheckpoints pairs cones tagged CheckpointCone into stretched gate triggers. SaveLevel walks
 * the objects tagged EditorPiece and writes their rows to a file, keeping a copy in levelInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Globalization;


public class LevelReadAndWrite : MonoBehaviour {

    /// <summary>
    /// Text of the last save: one row per piece, fields joined by plain commas, with a newline
    /// after each row. SaveLevel builds it alongside the file.
    /// </summary>
    [HideInInspector]
    public string levelInfo;

    /// <summary>
    /// Writer shared by SaveLevel and the test-file copy in LoadEditorLevel; each of them opens and
    /// closes it within the call.
    /// </summary>
    StreamWriter thisFile;
    public string publicFileName;
    /// <summary>
    /// Prefabs indexed by the first field of each row. Start copies them from the editor, so every
    /// row's index must be below this count.
    /// </summary>
    public List<GameObject> pieces;
    public LevelEditor editorScript;

    public bool useTestLevel;
    public TextAsset testFile;

    /// <summary>
    /// When set, dynamic pieces keep their flag but get no Rigidbody. They stay in place for
    /// editing and are still saved as dynamic.
    /// </summary>
    [HideInInspector]
    public bool editorLoad;
    public bool usePrefLoad;

    public GameObject checkpointTrigger;

    // Use this for initialization
    void Start () {
        pieces = editorScript.levelPieces;
        // Loads the .txt file whose position in the persistent data folder listing matches the
        // stored level preference. An index past the listing throws.
        if(usePrefLoad)
        {
            string[] levels = Directory.GetFiles(Application.persistentDataPath + "/", "*.txt");
            LoadEditorLevel(levels[PlayerPrefs.GetInt("level")]);
        }
        // Runs after the preference load, so when both flags are set the bundled test level
        // replaces the loaded one.
        if(useTestLevel)
        {
            LoadBuiltInLevel(testFile);
        }
    }

    public void LoadEditorLevel(string fileName)
    {
        deleteAll();
        if(useTestLevel)
        {
            // The test file is rewritten from the bundled asset when it is missing or while the
            // reset flag is still 0. Setting the flag to 1 keeps later edits to the file.
            if (!File.Exists(Application.persistentDataPath + "/test.txt") || PlayerPrefs.GetInt("resetTestLevel1") == 0)
            {
                thisFile = File.CreateText(Application.persistentDataPath + "/test.txt");
                thisFile.Write(testFile.ToString());
                thisFile.Close();
                PlayerPrefs.SetInt("resetTestLevel1", 1);
            }
            // With the test flag on, the name passed in is ignored and the copy in persistent data
            // is read instead.
            fileName = Application.persistentDataPath + "/test.txt";
        }
        using StreamReader oFile = new StreamReader(fileName);
        string thisLine;
        thisLine = oFile.ReadLine();

        // Every line must carry at least eight fields; a blank or short line throws.
        while(thisLine != null)
        {
            string[] splitInto = thisLine.Split(',');
            // 0 - pieceNumber , 1 - dynamic? , 2 - x, 3 - y, 4 - z, 5 to 7 - rotation
            int pieceNumber = int.Parse(splitInto[0]);
            int isDynamic = int.Parse(splitInto[1]);
            Vector3 position = new Vector3(float.Parse(splitInto[2], CultureInfo.InvariantCulture), float.Parse(splitInto[3], CultureInfo.InvariantCulture), float.Parse(splitInto[4], CultureInfo.InvariantCulture));
            Vector3 rotation = new Vector3(float.Parse(splitInto[5], CultureInfo.InvariantCulture), float.Parse(splitInto[6], CultureInfo.InvariantCulture), float.Parse(splitInto[7], CultureInfo.InvariantCulture));
            // A row starting with 3 instantiates pieces[3]. The index is stored back on ObjectInfo
            // so SaveLevel can write it again.
            GameObject thing = Instantiate(pieces[pieceNumber], position, Quaternion.Euler(rotation)) as GameObject;
            thing.GetComponent<ObjectInfo>().pieceType = pieceNumber;


            if (isDynamic == 1)
            {
                thing.GetComponent<ObjectInfo>().isDynamic = 1;
                // Outside the editor a dynamic piece gets a non-kinematic Rigidbody whose mass
                // comes from ObjectInfo.weight.
                if(!editorLoad)
                {
                    thing.AddComponent<Rigidbody>();
                    thing.GetComponent<Rigidbody>().mass = thing.GetComponent<ObjectInfo>().weight;
                    thing.GetComponent<Rigidbody>().isKinematic = false;
                }
            }

            thisLine = oFile.ReadLine();
        }
        // Here gates are only paired when at least two cones exist.
        if (GameObject.FindGameObjectsWithTag("CheckpointCone").Length > 1)
        {
            addCheckpoints();
        }
        print("level " + fileName + " loaded");
        oFile.Close();
    }
    public void LoadBuiltInLevel(TextAsset levelFile)
    {
        deleteAll();
        // Splitting on '\n' keeps any '\r' on each line, which float.Parse skips; the text is
        // trimmed so that a trailing newline gives no empty last line.
        string[] oFileLines = levelFile.text.Trim().Split('\n');
        foreach(string thisLine in oFileLines)
        {
            string[] splitInto = thisLine.Split(',');
            // 0 - pieceNumber , 1 - dynamic? , 2 - x, 3 - y, 4 - z, 5 to 7 - rotation
            int pieceNumber = int.Parse(splitInto[0]);
            int isDynamic = int.Parse(splitInto[1]);
            Vector3 position = new Vector3(float.Parse(splitInto[2], CultureInfo.InvariantCulture), float.Parse(splitInto[3], CultureInfo.InvariantCulture), float.Parse(splitInto[4], CultureInfo.InvariantCulture));
            Vector3 rotation = new Vector3(float.Parse(splitInto[5], CultureInfo.InvariantCulture), float.Parse(splitInto[6], CultureInfo.InvariantCulture), float.Parse(splitInto[7], CultureInfo.InvariantCulture));
            GameObject thing = Instantiate(pieces[pieceNumber], position, Quaternion.Euler(rotation)) as GameObject;
            thing.GetComponent<ObjectInfo>().pieceType = pieceNumber;


            if (isDynamic == 1)
            {
                thing.GetComponent<ObjectInfo>().isDynamic = 1;
                if (!editorLoad)
                {
                    thing.AddComponent<Rigidbody>();
                    thing.GetComponent<Rigidbody>().mass = thing.GetComponent<ObjectInfo>().weight;
                    thing.GetComponent<Rigidbody>().isKinematic = false;
                }
            }

            
        }
        // Runs whatever the cone count; an unpaired cone gets no gate.
        addCheckpoints();

        print("level " + levelFile.name + " loaded");
    }

    public void SaveLevel(String fileName)
    {
        levelInfo = "";
        // File.CreateText replaces any existing file, so the saved file holds only the pieces
        // present now.
        thisFile = File.CreateText(fileName);
        foreach (GameObject item in GameObject.FindGameObjectsWithTag("EditorPiece"))
        {
            // Any isDynamic value other than 1 is written as 0.
            int isDynamic = 0;
            if (item.GetComponent<ObjectInfo>().isDynamic == 1)
                isDynamic = 1;


            Vector3 pos = item.transform.position;
            Vector3 rot = item.transform.eulerAngles;

            // Numbers are written in the invariant culture, so a comma decimal separator adds no
            // extra fields.
            thisFile.WriteLine("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", item.GetComponent<ObjectInfo>().pieceType.ToString(),
                isDynamic.ToString(), pos.x.ToString(CultureInfo.InvariantCulture), pos.y.ToString(CultureInfo.InvariantCulture), pos.z.ToString(CultureInfo.InvariantCulture), rot.x.ToString(CultureInfo.InvariantCulture), rot.y.ToString(CultureInfo.InvariantCulture), rot.z.ToString(CultureInfo.InvariantCulture));

            levelInfo += item.GetComponent<ObjectInfo>().pieceType.ToString() + "," + isDynamic.ToString() + "," + pos.x.ToString(CultureInfo.InvariantCulture) + "," +
                pos.y.ToString(CultureInfo.InvariantCulture) + "," + pos.z.ToString(CultureInfo.InvariantCulture) + "," + rot.x.ToString(CultureInfo.InvariantCulture) + "," + rot.y.ToString(CultureInfo.InvariantCulture) + "," + rot.z.ToString(CultureInfo.InvariantCulture) + "\n";
        }
        print("level " + fileName + " saved");
        thisFile.Close();
    }

    public void deleteAll()
    {
        // Both loaders call this first so a new level does not stack on the old one.
        foreach (GameObject item in GameObject.FindGameObjectsWithTag("EditorPiece"))
        {
            Destroy(item);
        }
        foreach (GameObject item in GameObject.FindGameObjectsWithTag("Checkpoint"))
        {
            Destroy(item);
        }
    }

    /// <summary>
    /// Pairs each cone with its nearest remaining cone and untags both, so each cone joins exactly
    /// one gate; an odd count leaves one cone with no partner and no gate.
    /// </summary>
    void addCheckpoints()
    {
        GameObject thisCone = GameObject.FindGameObjectWithTag("CheckpointCone");
        while (thisCone != null)
        {
            GameObject otherCone = null;
            // Nearest-partner search. maxDist ends as the distance to the chosen cone and later
            // sets the gate length.
            float maxDist = float.PositiveInfinity;
            foreach (GameObject item in GameObject.FindGameObjectsWithTag("CheckpointCone"))
            {
                float distTest = Vector3.Distance(thisCone.transform.position, item.transform.position);
                // Only cones still tagged are searched, so cones already paired are skipped.
                if (item != thisCone && (distTest < maxDist))
                {
                    otherCone = item;
                    maxDist = distTest;
                }
            }
            // A lone remaining cone ends the loop.
            if (otherCone == null)
            {
                break;
            }
            thisCone.tag = "Untagged";
            otherCone.tag = "Untagged";

            float angle = GetAngle(thisCone.transform.position, otherCone.transform.position);
            GameObject trigger = Instantiate(checkpointTrigger, thisCone.transform.position, Quaternion.Euler(0, angle, 0)) as GameObject;
            // The trigger starts at the first cone. If that cone is higher, the trigger drops to
            // the other cone's height, so the gate sits at the lower of the two.
            if(thisCone.transform.position.y > otherCone.transform.position.y)
            {
                Vector3 triggerPos = trigger.transform.position;
                trigger.transform.position = new Vector3(triggerPos.x, otherCone.transform.position.y, triggerPos.z);
            }
            // Stretches the trigger along its local x axis to the cone spacing; for example, cones
            // 6 units apart give an x scale of 6.
            trigger.transform.localScale = new Vector3(maxDist, 1, 1);

            Checkpoint script = trigger.GetComponent<Checkpoint>();
            // The tagged objects are children; the CheckpointCone components sit on their parents.
            script.cone1 = thisCone.transform.parent.GetComponent<CheckpointCone>();
            script.cone2 = otherCone.transform.parent.GetComponent<CheckpointCone>();

            // The next unpaired cone, if there is one, starts the next gate.
            if (GameObject.FindGameObjectWithTag("CheckpointCone"))
            {
                thisCone = GameObject.FindGameObjectWithTag("CheckpointCone");
            }
            else
                thisCone = null;
        }

    }

    /// <summary>
    /// Returns the yaw in degrees that turns local +x from p1 toward p2 on the horizontal plane.
    /// The z difference is negated because a positive Unity yaw turns +x toward -z. For p1 (0,0,0)
    /// and p2 (0,0,5), Atan2(-5, 0) gives -90, and a -90 yaw points +x along +z.
    /// </summary>
    float GetAngle(Vector3 p1, Vector3 p2)
    {
        float deltaY = p1.z - p2.z;
        float deltaX = p2.x - p1.x;
        return Mathf.Atan2(deltaY, deltaX) * Mathf.Rad2Deg;
    }
}
