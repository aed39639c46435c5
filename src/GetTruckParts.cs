/*
 * Holds truck data for other scripts as plain fields, with no methods: a list of upgrade entries,
 * a selected index, and a maker and name.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetTruckParts : MonoBehaviour
{
    public List<TruckUpgrades> upgrades;
    public int selectTruck;
    public TruckStats truckStats;
}

[System.Serializable]
public class TruckUpgrades
{
    public int engine;
}

[System.Serializable]
public class TruckStats
{
    public string manufacturer;
    public string name;
}
