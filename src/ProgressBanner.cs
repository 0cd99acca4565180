/*
 * Shows timed progress bars over the UI that fill in real time and fire a callback when full.
 * ShowProgressBar reuses the first hidden bar or instantiates one under a high-depth panel built
 * on first use, and stores the duration and callback on the bar's ButtonData. FixedUpdate advances
 * every active bar; when one is full it runs the callback, hides the bar and stops the player's
 * animation once no bar is active. Unlike ProgressTask it does not check TimeManager.Pause.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using TinyFrameWork;

public class ProgressBanner : MonoBehaviour
{
    public static ProgressBanner Instance;

    private GameObject progressContainer;
    /// <summary>
    /// Parallel lists: the same index always refers to the same bar, its ButtonData and its slider;
    /// entries are added but never removed, so hidden bars are kept for reuse.
    /// </summary>
    private List<GameObject> mProgressBarObj = new List<GameObject>();
    private List<ButtonData> mProgressData = new List<ButtonData>();
    private List<UISlider> mUiProgressSliders = new List<UISlider>();

    public static Color ColorBlue = new Color(0, 0, 0.545f);
    public static Color ColorGreen = new Color(0.7f, 1, 0.7f);

    void Awake()
    {
        Instance = this;
    }

    void FixedUpdate()
    {
        int barCount = mProgressBarObj.Count;
        for (int i = 0; i < barCount; i++)
        {
            if (!mProgressBarObj[i].activeSelf)
            {
                continue;
            }

            ButtonData bd = mProgressData[i];
            // The slider reaches 1 after fNum * TimeManager.Rate seconds of deltaTime; fNum 1 and
            // Rate 2 fill it in about 2 seconds.
            mUiProgressSliders[i].value += Time.deltaTime / TimeManager.Rate / bd.fNum;

            if (mUiProgressSliders[i].value >= 1.0f)
            {
                if (bd.action != null)
                {
                    bd.action();
                }

                SoundManager.Instance.PlaySound("research");

                // Hiding the bar stops further callbacks for it and frees it for reuse by
                // ShowProgressBar.
                mProgressBarObj[i].SetActive(false);

                if (!HasTask())
                {
                    PlayerController.Instance.StopAnimation();
                }
            }
        }
    }

    public GameObject ShowProgressBar(Vector3 pos, float allTime, string text, System.Action finishCallBack = null)
    {
        PlayerController.Instance.StartAnimation("note");
        GameObject gResearch = null;
        ButtonData bdResearch = null;
        for (int i = 0; i < mProgressBarObj.Count; i++)
        {
            if (!mProgressBarObj[i].activeSelf)
            {
                gResearch = mProgressBarObj[i];
                gResearch.SetActive(true);
                bdResearch = mProgressData[i];
                break;
            }
        }

        // The container needs an object named "UI Root" in the scene; it takes that object's
        // layer, and depth 9000 puts it in front of lower-depth panels.
        if (progressContainer == null)
        {
            progressContainer = new GameObject("ProgressBannerContainer");
            progressContainer.transform.parent = GameObject.Find("UI Root").transform;
            progressContainer.transform.localPosition = Vector3.zero;
            progressContainer.transform.localScale = Vector3.one;
            progressContainer.transform.localRotation = Quaternion.identity;
            UIPanel panel = progressContainer.AddComponent<UIPanel>();
            progressContainer.layer = progressContainer.transform.parent.gameObject.layer;
            panel.depth = 9000;
        }

        if (gResearch == null)
        {
            gResearch = GameCommon.LoadAndInstantiatePrefabs(progressContainer, "progressbar");
            mProgressBarObj.Add(gResearch);
            mProgressData.Add(gResearch.AddComponent<ButtonData>());
            mUiProgressSliders.Add(gResearch.GetComponent<UISlider>());
        }
        // Reused bars are reparented too, placing every bar under the container.
        gResearch.transform.parent = progressContainer.transform;

        gResearch.transform.localPosition = pos;
        SetProgressColor(gResearch, ColorBlue);
        GameCommon.SetUIText(gResearch, text);
        // A reused bar may still be full from its last run, so its slider is reset before
        // FixedUpdate next sees it active.
        gResearch.GetComponent<UISlider>().value = 0;

        // Fetched again from the bar, so the ButtonData found in the reuse loop and the one added
        // at creation end up as the same component.
        bdResearch = gResearch.GetComponent<ButtonData>();
        bdResearch.action = finishCallBack;
        bdResearch.fNum = allTime;
        // fNum1 is reset but not read by this class.
        bdResearch.fNum1 = 0;

        SoundManager.Instance.PlaySound("trainingProgress");

        return gResearch;
    }

    void AddBubble()
    {
        UIMainMenu.Instance.CreateBubble(3, 1);
    }

    public bool HasTask()
    {
        int barCount = mProgressBarObj.Count;
        for (int i = 0; i < barCount; i++)
        {
            if (mProgressBarObj[i].activeSelf)
            {
                return true;
            }
        }

        return false;
    }

    public void SetProgressColor(GameObject progress, Color color)
    {
        if (progress != null)
        {
            UISprite sprite = GameUtility.FindDeepChild<UISprite>(progress, "Overlay");
            if (sprite != null)
            {
                sprite.color = color;
            }
        }
    }
}
