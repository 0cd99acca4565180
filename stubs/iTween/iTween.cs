// Stand-in for iTween: MoveTo and ValueTo animate over game time and send onstart, onupdate and oncomplete to their targets.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { spring, easeInOutQuart }

    private Hashtable args;
    private bool moves;
    private float wait;
    private float duration;
    private float elapsed;
    private bool begun;
    private Vector3 fromPosition;
    private Vector3 toPosition;
    private float fromValue;
    private float toValue;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        // An odd trailing argument is dropped without notice, where iTween logs an error and
        // returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, true); }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, false); }

    private static void Launch(GameObject target, Hashtable args, bool moves)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.moves = moves;
        tween.wait = Number(args, "delay", 0);
        tween.duration = Number(args, "time", 1);
    }

    private static float Number(Hashtable args, string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    private bool IsLocal() { return args.ContainsKey("islocal") && (bool)args["islocal"]; }

    private void Send(string name, object value)
    {
        if (!args.ContainsKey(name)) return;
        GameObject target = args[name + "target"] as GameObject ?? gameObject;
        target.SendMessage((string)args[name], value);
    }

    void Update()
    {
        if (wait > 0)
        {
            wait -= Time.deltaTime;
            return;
        }
        if (!begun)
        {
            begun = true;
            if (moves)
            {
                fromPosition = IsLocal() ? transform.localPosition : transform.position;
                toPosition = (Vector3)args["position"];
            }
            else
            {
                fromValue = Number(args, "from", 0);
                toValue = Number(args, "to", 0);
            }
            Send("onstart", null);
        }
        elapsed += Time.deltaTime;
        // Progress is always linear here and any easetype is ignored, unlike iTween, which shapes
        // the motion by its ease type.
        float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
        if (moves)
        {
            Vector3 p = Vector3.Lerp(fromPosition, toPosition, t);
            if (IsLocal()) transform.localPosition = p;
            else transform.position = p;
            Send("onupdate", null);
        }
        else
        {
            Send("onupdate", Mathf.Lerp(fromValue, toValue, t));
        }
        if (t >= 1)
        {
            Destroy(this);
            Send("oncomplete", args["oncompleteparams"]);
        }
    }
}
