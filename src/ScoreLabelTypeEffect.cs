/*
 * Plays a score reveal on a UILabel. SetTextInfo clears the label and hides the child word and
 * name objects. Once the delay has passed, Update flickers random digits from 1 to 9 and plays a
 * counting sound one time. Invoke timers later stop the flicker, show the real score and word, and
 * restart the typewriter effect on the word, then on the name 0.3 seconds after.
 */
using UnityEngine;
using TinyFrameWork;

public class ScoreLabelTypeEffect : MonoBehaviour
{
    private UILabel mUIScore;
    private UILabel mUIWord;
    private float mAnimationTime = 1f;
    private TypewriterEffect mTypeEffect;
    private GameObject mNameObj;
    private GameObject mWordObj;
    private float time;
    private float mlastTime;
    private float mDelay;
    private string mScore;
    private string mWord;
    private bool dirty = false;
    private bool isPlaySound = false;

    void Awake()
    {
        mUIScore = GetComponent<UILabel>();
        mUIWord = GameUtility.FindDeepChild<UILabel>(gameObject, "word");
        mNameObj = GameUtility.FindDeepChild(gameObject, "name").gameObject;
        mTypeEffect = GameUtility.FindDeepChild<TypewriterEffect>(gameObject, "word");
        mWordObj = GameUtility.FindDeepChild(gameObject, "word").gameObject;
    }

    void Update()
    {
        if (dirty == false)
        {
            return;
        }

        time += Time.deltaTime;
        // Throttles the flicker to one tick per 0.05 seconds of accumulated time, about 20 changes
        // a second.
        if (time - mlastTime < 0.05f)
        {
            return;
        }
        mlastTime = time;

        if (time >= mDelay)
        {
            if (isPlaySound == false)
            {
                SoundManager.Instance.PlaySound("pointCount");
                isPlaySound = true;
            }
            mUIScore.text = Random.Range(1, 10) + string.Empty;
        }
    }

    public void SetTextInfo(string score, string word, float delay = 0)
    {
        // Drops reveal timers from an earlier call, so they cannot show old text in the middle of
        // this animation.
        CancelInvoke();
        mScore = score;
        mWord = word;
        mDelay = delay;

        mUIScore.text = string.Empty;
        mNameObj.SetActive(false);
        mWordObj.SetActive(false);
        time = 0f;
        dirty = true;
        mlastTime = 0f;
        isPlaySound = false;
        // For example, with delay 2 the word appears at 3 seconds and the name at 3.3 seconds.
        Invoke("SetActiveWordText", delay + mAnimationTime);
        Invoke("SetActiveNameText", delay + mAnimationTime + 0.3f);
    }

    private void SetActiveWordText()
    {
        dirty = false;
        mUIScore.text = mScore;
        mUIWord.text = mWord;
        mWordObj.SetActive(true);
        mWordObj.GetComponent<TypewriterEffect>().ResetToBeginning();
    }

    private void SetActiveNameText()
    {
        dirty = false;
        mNameObj.SetActive(true);
        mNameObj.GetComponent<TypewriterEffect>().ResetToBeginning();
    }
}
