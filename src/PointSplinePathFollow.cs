/*
 * An empty component: attaching it gives an object no behaviour.
 */
using UnityEngine;

public class PointSplinePathFollow : MonoBehaviour { }
