namespace TinyFrameWork
{
    /// <summary>
    /// One id per window in UIResourceDefine, plus the invalid id that marks "no previous window".
    /// </summary>
    public enum WindowID
    {
        WindowID_Invaild = 0,
        WindowID_SelectTheme,
        WindowID_SelectType,
        WindowID_CreateGame,
        WindowID_DevGameSetting,
        WindowID_SelectPlatform,
        WindowID_GameScore,
        WindowID_GamePublish,
        WindowID_GameHistory,
        WindowID_Staff,
        WindowID_Research,
        WindowID_Contract,
        WindowID_Shop,
        WindowID_Login,
        WindowID_Exit,
        WindowID_Rank,
        WindowID_MessageBox,
    }

    //窗口类型：弹出窗口不会被HideOther隐藏
    public enum UIWindowType
    {
        Normal,
        PopUp,
    }

    //窗口显示模式
    public enum UIWindowShowMode
    {
        Normal,
        DoNothing,
        HideOther,
    }

    //窗口碰撞框
    public enum UIWindowColliderMode
    {
        None,
        Normal,
        WithBg,
    }

    public interface IWindowAnimation
    {
        void EnterAnimation(EventDelegate.Callback onComplete);

        void QuitAnimation(EventDelegate.Callback onComplete);

        void ResetAnimation();
    }

    /// <summary>
    /// Bubble slots are 0 bug, 1 design, 2 skill, 3 research; Max is the number of settings in one dev stage.
    /// </summary>
    public enum BubbleType
    {
        E_Design = 1,
        E_Skill = 2,
        Max = 3,
    }

    /// <summary>
    /// The nine experience slots, three per dev stage.
    /// </summary>
    public enum TabType
    {
        Max = 9,
    }

    /// <summary>
    /// Index into the array GameLogic.FormatLevel returns.
    /// </summary>
    public enum Exp
    {
        level,
        curLevelExp,
        toNextLevelExp,
    }

    /// <summary>
    /// Review comments per score run commit{score}0 to commit{score}5.
    /// </summary>
    public enum BubbleLevel
    {
        Commit5 = 5,
    }
}
