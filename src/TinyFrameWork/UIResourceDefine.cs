/*
 * Maps each window ID to its prefab name and holds the shared folder prefix for UI prefabs.
 */
using System;
using System.Collections.Generic;

namespace TinyFrameWork
{
    public class UIResourceDefine
    {
        /// <summary>
        /// Values are bare prefab names with no folder part. A WindowID missing here has no entry,
        /// and indexing the dictionary with it throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<WindowID, string> windowPrefabPath = new Dictionary<WindowID, string>() {
            { WindowID.WindowID_SelectTheme, "UISelectTheme" },
            { WindowID.WindowID_SelectType, "UISelectType" },
            { WindowID.WindowID_CreateGame, "UICreateGame" },
            { WindowID.WindowID_DevGameSetting, "UIDevGameSetting" },
            { WindowID.WindowID_SelectPlatform, "UISelectPlatform"},
            { WindowID.WindowID_GameScore, "UIGameScore" },
            { WindowID.WindowID_GamePublish, "UIGamePublish" },
            { WindowID.WindowID_GameHistory, "UIGameHistory" },
            { WindowID.WindowID_Staff, "UIStaff" },
            { WindowID.WindowID_Research, "UIResearch" },
            { WindowID.WindowID_Contract, "UIContract" },
            { WindowID.WindowID_Shop, "UIShop" },
            { WindowID.WindowID_Login, "UILogin" },
            { WindowID.WindowID_Exit, "UIExit" },
            { WindowID.WindowID_Rank, "UIRank" },
            { WindowID.WindowID_MessageBox, "UIMessageBox" }
                    };
        /// <summary>
        /// Ends with a slash, so appending a prefab name gives a path such as UIPrefab/UIShop.
        /// </summary>
        public static String UIPrefabPath = "UIPrefab/";
    }
}
