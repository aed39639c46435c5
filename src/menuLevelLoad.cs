/*
 * At Start, lists the .txt files in the persistent data folder into levels.
 */
using UnityEngine;
using System.IO;

public class menuLevelLoad : MonoBehaviour
{
    public string[] levels;

    void Start()
    {
        levels = Directory.GetFiles(Application.persistentDataPath + "/", "*.txt");
    }
}
