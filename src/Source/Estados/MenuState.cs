/*
 * Lists the eight screens and selection steps the menu can be in.
 */
namespace ProjectIsagoras.Source.Estados
{
    public enum MenuState
    {
        MAIN,
        CREDITOS,
        SCORE,
        EXIT,
        SELECCION_CONTROL,
        SELECCION_DIFICULTAD,
        START_TO_PLAY,
        SELECCION_NIVEL
    }
}
