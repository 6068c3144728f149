/*
 * Declares three value sets for projectiles: whether an impact happens and kills, which texture to
 * draw, and which shot colour applies.
 */
namespace ProjectIsagoras
{
    public enum ImpactoProyectil
    {
        NO_IMPACTO,
        IMPACTO_Y_MUERTE,
        IMPACTO_Y_NO_MUERTE
    }

    public enum TexturaProyectil
    {
        PLASMA_ROJO,
        PLASMA_FUSION,
        PLASMA_DEBIL_1,
        PLASMA_DEBIL_2
    }
    public enum ColorDisparo
    {
        COLOR_FUSION,
        COLOR_1,
        COLOR_2
    }
}
