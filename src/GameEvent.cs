/*
 * Lists the events passed to EventController.RaiseEvent along with a sender and optional
 * parameters. Members take implicit values counting up from zero in declaration order, so
 * CLICK_TAB_SHOP is 0 and TEST_START_NEW is 24. Inserting, removing or reordering a member
 * renumbers every later one, and any event kept as an int then names a different member.
 */
namespace DORLAVIA
{
    /// <summary>
    /// Every event raised through EventController. The EventButton* components store it as an int.
    /// </summary>
    public enum GameEvent
    {
        // Tabs / menu navigation
        CLICK_TAB_SHOP,
        CLICK_TAB_100_BALL,
        CLICK_TAB_LEVEL,
        CLICK_TAB_CLASSIC,
        CLICK_TAB_BALL,
        CLICK_TAB_LB,
        CLICK_TAB_IAP_SHOP,
        CLICK_TAB_BALL_SHOP,
        CLICK_SETTING,
        CLICK_CLOSE_SETTING,
        /// <summary>
        /// ButtonSound's toggle raises this through an EventButton and only shows the on or off
        /// look itself.
        /// </summary>
        CLICK_SOUND,
        CLICK_FACEBOOK,

        // Play flow buttons
        CLICK_PLAY_LEVEL,
        CLICK_PLAY_CLASSIC,
        CLICK_PLAY_100,
        FIRST_TIME_PLAY,
        CLICK_MENU,
        CLICK_RETRY,
        CLICK_RETRY_GAME_OVER,
        CLICK_RETRY_PAUSE,
        CLICK_NEXT_LEVEL,
        CLICK_NEXT_LEVEL_SHOW_AD,
        CLICK_PAUSE,
        CLICK_CLOSE_PAUSE,

        // Game state (TEST_* = real game-state events, not tests)
        TEST_START_NEW,
        TEST_SHOT_BALL,
        TEST_NEXT_TURN,
        TEST_BALLS_BACK,
        TEST_GAME_OVER,
        TEST_WIN,
        TEST_PAUSE,
        TEST_RESUME,
        TEST_SLOW,
        UPDATE_NEXT_POS,
        UPDATE_LINEDOWN,
        MULTI_LINE_DOWN,
        STEP_LINE_DOWN,
        SPEED_UP,
        SHOW_WARNING,

        // Continue after lose
        SHOW_CONTINUE,
        CLICK_CONTINUE,
        CLOSE_CONTINUE,
        CONTINUE_AFTER_LOSE,

        // Skills
        CLICK_SKILL_UNDO,
        CLICK_SKILL_LIGHTNING,
        CLICK_SKILL_ADDBALL,
        SKILL_UNDO_SHOT,
        SKILL_LIGHTNING,
        SKILL_ADD_BALLS,

        // Economy / shop / IAP
        UPDATE_RUBY,
        /// <summary>
        /// Also drives ClassicResultUI's remove-ads button, and may arrive before that panel's
        /// Init.
        /// </summary>
        OPEN_POPUP_SHOP,
        CLOSE_POPUP_SHOP,
        RELOAD_SHOP_UI,
        SET_LOCALIZED_PRICE,
        IAP_RUBY_CLICK,
        /// <summary>
        /// IapPackUI and IapNoAdsUI raise these two with their IapItem as the sender.
        /// </summary>
        IAP_PACK_CLICK,
        IAP_NOADS_CLICK,
        RESTORE_PURCHASE,
        ACTIVE_NO_ADS,
        /// <summary>
        /// Raised by the close button of the EffectPack popup.
        /// </summary>
        HIDE_EFFECT_PACK,
        /// <summary>
        /// BallUI raises this with itself as the sender, not a ball index.
        /// </summary>
        SHOP_BALL_CLICK,

        // Rewards / ads / consent
        RUBY_REWARD_CLICK,
        AFTER_REWARD_DONE,
        REWARD_GO_CLICK,
        REWARD_GO_DONE,
        RANDOM_REWARD_GO,
        SET_REWARD_GO,
        REWARD_DAILY_CLICK,
        REWARD_DAILY_DONE,
        HIDE_DAILY_REWARD,
        UPDATE_REWARD_PROGRESS,
        SHOW_REWARD_EFFECT,
        /// <summary>
        /// Raised by the close button of the EffectReward popup.
        /// </summary>
        HIDE_REWARD_EFFECT,
        SET_AB_BANNER,
        HIDE_LOGO_AFTER_LOADED_AD,
        SHOW_LOGO_AD_LOAD_FAIL,
        SHOW_GDPR,
        CLOSE_GDPR,

        // Leaderboard
        CLICK_WORLD_LB,
        CLICK_FRIEND_LB,
        CLICK_CLASSIC_LB,
        CLICK_100BALL_LB,
        CLICK_LEVEL_LB,
        CLICK_FB_LOGIN,
        CLICK_GUEST_LOGIN,
        CLICK_CONFIRM_NAME,
        CLOSE_INPUT_NAME_LB,
        LOG_LEADERBOARD,

        // How-to-play / cheat / debug / noti
        CLICK_HTP,
        CLICK_NEXT_HTP,
        CLICK_BACK_HTP,
        CLICK_CLOSE_HTP,
        CLOSE_CHEAT_CODE,
        TOGGLE_PANEL_EDIT,
        SCHEDULE_DAILY_NOTI,

        // Analytics logs
        LOG_PLAY,
        LOG_BUY_BALL,
        LOG_BUY_IAP,
        LOG_SHOW_FULL_AD,
        LOG_TUT_DONE,
        LOG_PREVIEW_COUNT,

        // Debug-only (TestEvent)
        PLAY,
        LEADER_BOARD,
        /// <summary>
        /// Adding new members after SHOP keeps every existing value unchanged.
        /// </summary>
        SHOP,
    }
}
