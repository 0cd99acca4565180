/*
 * Shows research progress bars that fill only while game time runs and spawn bubbles along the
 * way. ShowProgressBar reuses a hidden bar or instantiates one under a container beneath "UI
 * Root", storing the duration, researchPoint and callback on the bar's ButtonData. FixedUpdate
 * returns early while TimeManager.Pause is set, fills each active bar, emits type-3 bubbles at
 * even intervals and, when a bar is full, runs its callback, hides it and stops the player's
 * animation if no bar is left.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using TinyFrameWork;

public class ProgressTask : MonoBehaviour
{
    public static ProgressTask Instance;

    private GameObject progressContainer;
    /// <summary>
    /// Parallel lists indexed by bar; a hidden bar stays in them and is reused by ShowProgressBar.
    /// </summary>
    private List<GameObject> mProgressBarObj = new List<GameObject>();
    private List<ButtonData> mProgressData = new List<ButtonData>();
    private List<UISlider> mUiProgressSliders = new List<UISlider>();

    void Awake()
    {
        Instance = this;
    }

    void FixedUpdate()
    {
        // Bars freeze while game time is paused, e.g. while a development setting window is open.
        if (TimeManager.Pause)
        {
            return;
        }
        int barCount = mProgressBarObj.Count;
        for (int i = 0; i < barCount; i++)
        {
            if (!mProgressBarObj[i].activeSelf)
            {
                continue;
            }

            ButtonData bd = mProgressData[i];
            mUiProgressSliders[i].value += Time.deltaTime / TimeManager.Rate / bd.fNum;
            if (bd.dNum != 0)
            {
                // dNum bubbles are spread over the fill time in dNum + 1 gaps; fNum 10, Rate 1 and
                // dNum 4 give a bubble after each 2 seconds, and fNum1 restarts from 0 rather than
                // carrying the excess.
                float bubbleInterval = bd.fNum * TimeManager.Rate / (bd.dNum + 1);
                bd.fNum1 += Time.deltaTime;
                if (bd.fNum1 > bubbleInterval)
                {
                    UIMainMenu.Instance.CreateBubble(3, 1);
                    bd.fNum1 = 0;
                }
            }

            // The callback runs once, because the bar is hidden in the same step and hidden bars
            // are skipped.
            if (mUiProgressSliders[i].value >= 1.0f)
            {
                if (bd.action != null)
                {
                    bd.action();
                }

                SoundManager.Instance.PlaySound("research");

                mProgressBarObj[i].SetActive(false);

                if (!HasTask())
                {
                    PlayerController.Instance.StopAnimation();
                }
            }
        }
    }

    public GameObject ShowProgressBar(Vector3 pos, float allTime, string text, int researchPoint, System.Action finishCallBack)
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

        if (progressContainer == null)
        {
            progressContainer = new GameObject("ProgressContainer");
            progressContainer.transform.parent = GameObject.Find("UI Root").transform;
            progressContainer.transform.localPosition = Vector3.zero;
            progressContainer.transform.localScale = Vector3.one;
            progressContainer.transform.localRotation = Quaternion.identity;
        }

        if (gResearch == null)
        {
            gResearch = GameCommon.LoadAndInstantiatePrefabs(progressContainer, "progressbar");
            mProgressBarObj.Add(gResearch);
            mProgressData.Add(gResearch.AddComponent<ButtonData>());
            mUiProgressSliders.Add(gResearch.GetComponent<UISlider>());
            // Only new bars are parented here; reused bars already sit under the container.
            gResearch.transform.parent = progressContainer.transform;
        }

        gResearch.transform.localPosition = pos;
        GameCommon.SetUIText(gResearch, text);
        gResearch.GetComponent<UISlider>().value = 0;

        bdResearch = gResearch.GetComponent<ButtonData>();
        bdResearch.action = finishCallBack;
        bdResearch.fNum = allTime;
        // A researchPoint of 0 turns off the bubble timer for this bar.
        bdResearch.dNum = researchPoint;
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
}
