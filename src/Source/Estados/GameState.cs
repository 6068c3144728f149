/*
 * Lists the five top-level game states, from INTRO to EXIT.
 */
namespace ProjectIsagoras.Source.Estados
{
    public enum GameState
    {
        INTRO,
        MENU,
        LOADING,
        PLAYING,
        EXIT
    }

}
