/*
 * Lists the four states a player can be in, INACTIVO through INVULNERABLE.
 */
namespace ProjectIsagoras
{
    public enum PlayerState
    {
        INACTIVO,
        NORMAL,
        APARECIENDO,
        INVULNERABLE
    }
}
