/*
 * Lists UI element kinds: text, menus, HUD and popups.
 */
namespace Ralvelia
{
    /** @brief What type of UI stuff to display.
     */
    public enum UIElementType
    {
        BASIC_TEXT,
        GAME_OVER_POPUP,
        MINOR_POPUP,
        GAME_TITLE,
        MAIN_MENU,
        OPTIONS_MENU,
        GAME_OVER_MENU,
        MORE_INFO_MENU,
        SCORE_ADVANCE_MENU,
        HIGH_SCORE_MENU,
        SHARE_MENU,
        HUD,
        SCORE_POPUP,
        COMBO_POPUP,
        AD_MENU,
        TUTORIAL_POPUP,
        AWESOME_POPUP,
        /// <summary>
        /// Equals 17, the number of element kinds, since values start at zero.
        /// </summary>
        NUM_UIELEMENT_TYPES
    }
}
