/*
 * Lists the three states of a conversation: ACTIVE, WAITING and FINISHED.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace ProjectIsagoras
{
    public enum StateConversation
    {
        ACTIVE,
        WAITING,
        FINISHED,
    }
}
