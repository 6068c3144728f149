/*
 * Lists the four display states of the GUI box, from NORMAL to HIDE.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ProjectIsagoras.Source.Estados;

namespace ProjectIsagoras.Source.Player
{
    public enum GUI_BOX_STATE
    {
        NORMAL,
        PRESS_START,
        CONTROL_MODE,
        HIDE
    }
}
