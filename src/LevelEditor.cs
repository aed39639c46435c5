/*
 * Holds the list of pieces that can be placed, with no behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelEditor : MonoBehaviour
{
    public List<GameObject> levelPieces;
}
