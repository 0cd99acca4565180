// Stand-in for NGUI: widgets, buttons, slider, input, event listener, table, scroll view, centring, tweens, EventDelegate.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback mCallback;

    public EventDelegate(Callback callback) { mCallback = callback; }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        return Add(list, callback);
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray())
        {
            if (del.mCallback != null) del.mCallback();
        }
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }
}

public static class Localization
{
    public static string language { get; set; }
}

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget
{
    private string mText = string.Empty;

    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }

    /// <summary>
    /// This does nothing here; in NGUI it marks the widget so its geometry is rebuilt.
    /// </summary>
    public void SetDirty() { }
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;
}

public class UIButtonColor : MonoBehaviour
{
    public Color defaultColor = Color.white;
}

// A disabled button takes no click.
public class UIButton : UIButtonColor
{
    /// <summary>
    /// This is a plain field here; NGUI's isEnabled is a property that also switches the button's
    /// collider and colour state.
    /// </summary>
    public bool isEnabled = true;
}

public class UIButtonScale : MonoBehaviour { }

public class UIPanel : MonoBehaviour
{
    public int depth;
}

public class UIScrollView : MonoBehaviour
{
    // Nothing scrolls in the console, so the view is always at its start.
    public void ResetPosition() { }
}

public class TypewriterEffect : MonoBehaviour
{
    // The console shows a label's whole text at once, so there is nothing to type again.
    public void ResetToBeginning() { }
}

// The value stays in 0..1; a change runs onChange.
public class UISlider : MonoBehaviour
{
    private float mValue = 1f;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            EventDelegate.Execute(onChange);
        }
    }
}

// Setting the value writes it into the child label and runs onChange.
public class UIInput : MonoBehaviour
{
    private string mValue = string.Empty;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    public string value
    {
        get { return mValue; }
        // This runs onChange on every set, even when the value is unchanged, where NGUI's input
        // does so only on a change. The text goes to the first UILabel found among the descendants
        // rather than to an assigned label field.
        set
        {
            mValue = value ?? string.Empty;
            UILabel label = FindLabel(transform);
            if (label != null) label.text = mValue;
            EventDelegate.Execute(onChange);
        }
    }

    private static UILabel FindLabel(Transform t)
    {
        foreach (Transform child in t)
        {
            UILabel label = child.GetComponent<UILabel>() ?? FindLabel(child);
            if (label != null) return label;
        }
        return null;
    }
}

// Receives NGUI's OnClick and hands it to onClick.
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : go.AddComponent<UIEventListener>();
    }

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }
}

// Lays its active children out top to bottom, in the order its sorting gives.
public class UITable : MonoBehaviour
{
    public enum Sorting { None, Custom }

    public Sorting sorting = Sorting.None;
    public bool repositionNow;

    // A Custom order comes from a subclass (SortTable).
    protected virtual void Sort(List<Transform> list)
    {
    }

    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf) list.Add(child);
        }
        if (sorting == Sorting.Custom) Sort(list);
        // Children are set one unit apart at y = 0, -1, -2 and so on, whereas NGUI spaces them by
        // their widget bounds and padding.
        for (int i = 0; i < list.Count; i++) list[i].localPosition = new Vector3(0, -i, 0);
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    public GameObject centeredObject;

    // As NGUI does on enable: the centred child again if it is still shown, else the top one.
    void OnEnable()
    {
        if (centeredObject != null && centeredObject.activeInHierarchy && centeredObject.transform.parent == transform)
        {
            CenterOn(centeredObject.transform);
            return;
        }
        Transform top = null;
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf && (top == null || child.localPosition.y > top.localPosition.y)) top = child;
        }
        if (top != null) CenterOn(top);
    }

    public void CenterOn(Transform target)
    {
        // This only records the child and calls onCenter; NGUI also springs the scroll view so the
        // child moves to the centre.
        centeredObject = target != null ? target.gameObject : null;
        if (onCenter != null) onCenter(centeredObject);
    }
}

// Animates from -> to over duration after delay, driven by Update; onFinished runs at the end.
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float mFactor;
    private int mDirection = 1;
    private bool mStarted;
    private float mWait;

    protected abstract void Sample(float factor);

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0 ? 1 : 0;
        Sample(mFactor);
    }

    public void PlayForward() { Play(1); }

    public void PlayReverse() { Play(-1); }

    private void Play(int direction)
    {
        mDirection = direction;
        enabled = true;
    }

    void Update()
    {
        if (!mStarted)
        {
            mStarted = true;
            mWait = delay;
        }
        if (mWait > 0)
        {
            mWait -= Time.deltaTime;
            return;
        }
        mFactor += (duration > 0 ? Time.deltaTime / duration : 1) * mDirection;
        mFactor = Mathf.Clamp01(mFactor);
        Sample(mFactor);
        if ((mDirection > 0 && mFactor >= 1) || (mDirection < 0 && mFactor <= 0))
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    private float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            mValue = value;
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null) widget.alpha = value;
        }
    }

    protected override void Sample(float factor) { value = Mathf.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void Sample(float factor) { value = Vector3.Lerp(from, to, factor); }
}
