namespace Ralvelia
{

    /** @brief State of the tutorial.
     */
    public enum TutorialState
    {
        /// <summary>
        /// START is 0, so a default-initialised TutorialState is START.
        /// </summary>
        START,
        SLIDE_ANY,
        SLIDE_ANY2,
        COLOR_LINE,
        FIRST_AD,
        FIRST_AD2,
        FIRST_AD3,
        DONE
    }
}
