/*
 * Controls the characters of the current level: the main player at levelN/player and staff seats
 * at levelN/player1 to player6, where N is PlayerData.level. Each animation method gathers these
 * transforms again through GetAllCharacters and acts on each one's Spine animation state, so a
 * level change in PlayerData is picked up on the next call. The position helpers resolve seats the
 * same way, and RefreshStaffPosition shows only the seats held by staff. Instance is set in Awake
 * and cleared in OnDestroy, so it is null before Awake and after destruction.
 */
using UnityEngine ;
using System.Collections.Generic ;
using Spine ;
using TinyFrameWork;

public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;

    private GameObject mLevelObj;

    void Awake ()
    {
        mLevelObj = GameObject.Find ("level");
        Instance = this;
    }

    void Start ()
    {

    }

    void OnDestroy ()
    {
        Instance = null;
    }

    /// <summary>
    /// Track 0 carries the looping base animation and track 1 the one-shot extras queued on top.
    /// The name "idle" clears track 0 instead.
    /// </summary>
    public void StartAnimation (string name)
    {
        if (name == "idle") {
            StopAnimation ();
            return;
        }

        List<Transform> allStaffs = GetAllCharacters ();

        for (int i = 0; i < allStaffs.Count; i++) {
            SkeletonAnimation mAni = allStaffs [i].GetComponent<SkeletonAnimation> ();
            if (mAni != null && mAni.state != null) {


                if (name == "type") {

                    mAni.state.SetAnimation (0, "daima", true);

                } else if (name == "think") {

                    // This runs again for each character in the loop. It only resets characters
                    // whose track 0 is not already on "daima".
                    CheckAndSetToTypeAnimation ();

                    // The first gathered character always gets the extra; that is the main player
                    // when its node exists. Every other character rolls twice with a 1-in-4 chance
                    // each, so about 1 in 4 get the first option, 3 in 16 the second, and the rest
                    // nothing.
                    if (i == 0) {
                        mAni.state.AddAnimation (1, "sikao", false, 0);
                    } else if (UnityEngine.Random.Range (0, 4) == 1) {
                        // Int Range excludes its upper bound, so delay is 0 or 1 and the extra is
                        // queued with a delay of 1 or 2.
                        float delay = UnityEngine.Random.Range (0, 2);
                        mAni.state.AddAnimation (1, "sikao", false, 1 + delay);
                    } else if (UnityEngine.Random.Range (0, 4) == 1) {
                        float delay = UnityEngine.Random.Range (0, 2);
                        mAni.state.AddAnimation (1, "xiezi", false, 1 + delay);
                    }

                } else if (name == "note") {

                    CheckAndSetToTypeAnimation ();
                    if (i == 0) {
                        mAni.state.AddAnimation (1, "sikao", false, 1);
                        mAni.state.AddAnimation (1, "xiezi", false, 1.5f);
                    } else if (UnityEngine.Random.Range (0, 4) == 1) {
                        // Here delay is 0 to 3, and the second clip's delay is one larger than the
                        // first's.
                        float delay = UnityEngine.Random.Range (0, 4);
                        mAni.state.AddAnimation (1, "sikao", false, 1 + delay);
                        mAni.state.AddAnimation (1, "xiezi", false, 2 + delay);
                    } else if (UnityEngine.Random.Range (0, 4) == 1) {
                        float delay = UnityEngine.Random.Range (0, 4);
                        mAni.state.AddAnimation (1, "xiezi", false, 1 + delay);
                        mAni.state.AddAnimation (1, "sikao", false, 2 + delay);
                    }

                }
            }

        }
    }

    /// <summary>
    /// Only track 0 is cleared, and track 1 is not touched.
    /// </summary>
    public void StopAnimation ()
    {
        List<Transform> allStaffs = GetAllCharacters ();
        for (int i = 0; i < allStaffs.Count; i++) {
            SkeletonAnimation mAni = allStaffs [i].GetComponent<SkeletonAnimation> ();
            if (mAni != null && mAni.state != null) {
                mAni.state.ClearTrack (0);
            }
        }
    }

    /// <summary>
    /// Sets TimeScale to 0. ResumeAnimation sets it back to exactly 1, which replaces any other
    /// scale set elsewhere.
    /// </summary>
    public void PauseAnimation ()
    {
        List<Transform> allStaffs = GetAllCharacters ();
        for (int i = 0; i < allStaffs.Count; i++) {
            SkeletonAnimation mAni = allStaffs [i].GetComponent<SkeletonAnimation> ();
            if (mAni != null && mAni.state != null) {
                mAni.state.TimeScale = 0f;
            }
        }
    }

    public void ResumeAnimation ()
    {
        List<Transform> allStaffs = GetAllCharacters ();
        for (int i = 0; i < allStaffs.Count; i++) {
            SkeletonAnimation mAni = allStaffs [i].GetComponent<SkeletonAnimation> ();
            if (mAni != null && mAni.state != null) {
                mAni.state.TimeScale = 1f;
            }
        }
    }

    /// <summary>
    /// Picks evenly among the staff and the main player. With 3 staff, Range(0, 4) gives 0 to 3,
    /// and 3 maps to the main player.
    /// </summary>
    public Vector3 GetRandomPlayerPosition ()
    {
        int staffCount = PlayerData.Instance.mStaffs.Count;
        int index = Random.Range (0, staffCount + 1);
        if (index == staffCount) {
            return GetMainPlayerPosition ();
        }
        return GetStaffPosition (index);
    }

    public Vector3 GetMainPlayerPosition ()
    {
        Transform tf = GameUtility.FindDeepChild (mLevelObj, "level" + PlayerData.Instance.level + "/player");
        if (tf != null) {
            return tf.position;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Seat names are 1-based, so staff.index 0 sits at levelN/player1. An index past the staff
    /// list, or a missing node, gives Vector3.zero.
    /// </summary>
    public Vector3 GetStaffPosition (int index)
    {
        if (PlayerData.Instance.mStaffs.Count - 1 < index) {
            return Vector3.zero;
        }
        Staff staff = PlayerData.Instance.mStaffs [index];
        int seat = staff.index + 1;
        Transform tf = GameUtility.FindDeepChild (mLevelObj, "level" + PlayerData.Instance.level + "/player" + seat);
        if (tf != null) {
            return tf.position;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// First hides all six seats of the current level, then shows the seat of each staff entry.
    /// Seats with no staff entry stay hidden.
    /// </summary>
    public void RefreshStaffPosition ()
    {
        for (int i = 0; i < 6; i++) {
            Transform tf = GameUtility.FindDeepChild (mLevelObj, "level" + PlayerData.Instance.level + "/player" + (i + 1));
            if (tf != null) {
                tf.gameObject.SetActive (false);
            }
        }

        for (int i = 0; i < PlayerData.Instance.mStaffs.Count; i++) {
            Staff staff = PlayerData.Instance.mStaffs [i];
            string name = "level" + PlayerData.Instance.level + "/player" + (staff.index + 1);
            Transform tf = GameUtility.FindDeepChild (mLevelObj, name);
            if (tf != null) {
                tf.gameObject.SetActive (true);
            }
        }
    }

    public void CheckAndSetToTypeAnimation ()
    {
        List<Transform> allStaffs = GetAllCharacters ();
        for (int i = 0; i < allStaffs.Count; i++) {
            SkeletonAnimation mAni = allStaffs [i].GetComponent<SkeletonAnimation> ();
            if (mAni != null && mAni.state != null) {
                // Track 0 is restarted only when it is empty or playing something other than
                // "daima". Characters already on the loop keep their place in it.
                TrackEntry currentEntry = mAni.state.GetCurrent (0);
                if (currentEntry == null || currentEntry.animation == null || currentEntry.animation.name != "daima") {
                    mAni.state.SetAnimation (0, "daima", true);
                }
            }
        }
    }

    public void SetGamePlayerName ()
    {
        // Writes the saved player name into the TextMesh at levelN/name. Nothing happens if the
        // node or the component is missing.
        Transform nameTransform = GameUtility.FindDeepChild (mLevelObj, "level" + PlayerData.Instance.level + "/name");
        if (nameTransform != null) {
            TextMesh textMesh = nameTransform.GetComponent<TextMesh> ();
            if (textMesh != null) {
                textMesh.text = PlayerData.Instance.name;
            }
        }
    }

    /// <summary>
    /// The order is the main player first, then seats 1 to 6. Missing nodes are skipped, so when
    /// the player node is absent, seat 1 moves to index 0.
    /// </summary>
    private List<Transform> GetAllCharacters ()
    {
        List<Transform> characters = new List<Transform> ();

        Transform tf = GameUtility.FindDeepChild (mLevelObj, "level" + PlayerData.Instance.level + "/player");
        if (tf != null) {
            characters.Add (tf);
        }

        for (int i = 1; i <= 6; i++) {
            Transform tfs = GameUtility.FindDeepChild (mLevelObj, "level" + PlayerData.Instance.level + "/player" + i);
            if (tfs != null) {
                characters.Add (tfs);
            }

        }
        return characters;
    }
}
