/*
 * Runs the in-game calendar. FixedUpdate collects time, and each time Rate seconds have built up
 * it advances PlayerData's date by one day, runs GameLogic's daily logic, then calls the
 * registered day-tick actions. A month is four weeks of four days, twelve months make a year, and
 * staff salaries are charged at each month change. The pause flag is static and also freezes or
 * resumes character animations through PlayerController.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour
{

    private static TimeManager _instance;

    public static TimeManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(TimeManager)) as TimeManager;
            }
            if (_instance == null)
            {
                string name = "DontDestryContainer";
                GameObject obj = GameObject.Find(name);
                if (obj == null)
                {
                    obj = new GameObject(name);
                }
                _instance = obj.AddComponent<TimeManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Seconds per game day. At 1.5, a 16-day month passes in 24 seconds.
    /// </summary>
    public static float Rate = 1.5f;

    public static float tickTime = 0f;

    private static bool _pause = false;

    public static bool Pause
    {
        get
        {
            return _pause;
        }
    }

    public System.Action dayTickAction;

    void Awake()
    {
        tickTime = 0f;
        _pause = false;
    }

    public static void SetPause(bool pause)
    {
        _pause = pause;
        if (pause)
        {
            PlayerController.Instance.PauseAnimation();
        }
        else
        {
            PlayerController.Instance.ResumeAnimation();
        }
    }

    /// <summary>
    /// Goes through Instance, so registering may attach the component to the container object if
    /// none exists.
    /// </summary>
    public static void RegisterDayTickAction(System.Action action)
    {
        Instance.dayTickAction += action;
    }

    public static void UnRegisterDayTickAction(System.Action action)
    {
        Instance.dayTickAction -= action;
    }

    void Start()
    {
        // 每次打开游戏都做检查
        if ((PlayerData.Instance.timeYear == 1 && PlayerData.Instance.timeMonth == 1 && PlayerData.Instance.timeWeak == 1 && PlayerData.Instance.timeDay == 1) || PlayerData.Instance.isTutorial)
        {
            TinyFrameWork.UIManager.GetInstance().ShowWindow(TinyFrameWork.WindowID.WindowID_Login);
        }
    }

    void FixedUpdate()
    {
        if (Pause)
        {
            return;
        }

        // Inside FixedUpdate, Time.deltaTime gives the fixed step, so days advance by summed fixed
        // steps.
        tickTime += Time.deltaTime;

        if (tickTime >= Rate)
        {
            // Any exception from a day's logic is swallowed and the clock keeps running.
            // Subtracting Rate keeps the leftover time, and at most one day is added per step.
            try
            {
                AddOneDay();
            }
            catch (System.Exception)
            {

            }
            tickTime -= Rate;
        }
    }

    private void AddOneDay()
    {
        // Example: year 1, month 12, week 4, day 4 rolls to year 2, month 1, week 1, day 1 and
        // charges salaries.
        if (PlayerData.Instance.timeDay >= 4)
        {
            PlayerData.Instance.timeDay = 1;
            if (PlayerData.Instance.timeWeak >= 4)
            {
                PlayerData.Instance.timeWeak = 1;
                // Salaries are charged at every new month, the December-to-January rollover too.
                if (PlayerData.Instance.timeMonth >= 12)
                {
                    PlayerData.Instance.timeMonth = 1;
                    PlayerData.Instance.timeYear++;
                }
                else
                {
                    PlayerData.Instance.timeMonth++;
                }
                // 增加到新的一个月，交工资阿
                long totalCost = 0;
                foreach (Staff staff in PlayerData.Instance.mStaffs)
                {
                    totalCost += staff.salary;
                }

                // With no staff, or only zero salaries, AddGold is not called.
                if (totalCost > 0)
                {
                    GameLogic.Instance.AddGold(-totalCost, TableManager.GetString("monthcost"));
                }
            }
            else
            {
                PlayerData.Instance.timeWeak++;
            }
        }
        else
        {
            PlayerData.Instance.timeDay++;
        }
        // Daily logic runs after the date fields change, and the registered actions run after it,
        // so both see the new date.
        GameLogic.Instance.DailyLogic();

        if (dayTickAction != null)
        {
            dayTickAction();
        }
    }

}
