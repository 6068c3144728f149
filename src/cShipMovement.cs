/*
 * Plain data for a ship movement and its computed result.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace ProjectIsagoras
{
    class cShipMovement
    {
        public Curve curveX;
        public Curve curveY;
        public Curve curveZ;
        /// <summary>
        /// Duration after which cCurveManager reports end.
        /// </summary>
        public float time;
    }

    class cShipMovementStatus
    {
        public Vector3 pos;
        /// <summary>
        /// Set when the current time has passed the movement's time.
        /// </summary>
        public bool end;
    }
}
