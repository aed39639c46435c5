// Stand-in for the iTween animation library: a move or rotation takes its end value at once.
using System;
using System.Collections;
using UnityEngine;

public class iTween
{
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        bool local = args["isLocal"] is bool b && b;
        Vector3 position = local ? target.transform.localPosition : target.transform.position;
        if (args["position"] is Vector3 end)
        {
            position = end;
        }
        position.x = args["x"] == null ? position.x : Convert.ToSingle(args["x"]);
        position.y = args["y"] == null ? position.y : Convert.ToSingle(args["y"]);
        position.z = args["z"] == null ? position.z : Convert.ToSingle(args["z"]);
        if (local)
        {
            target.transform.localPosition = position;
        }
        else
        {
            target.transform.position = position;
        }
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        if (args["isLocal"] is bool b && b)
        {
            // Sets the end rotation at once and ignores "time", unlike iTween, which turns over
            // that time.
            target.transform.localEulerAngles = (Vector3)args["rotation"];
        }
        else
        {
            target.transform.eulerAngles = (Vector3)args["rotation"];
        }
    }
}
