using Microsoft.Xna.Framework;
using ProjectIsagoras.Utilities;
using Microsoft.Xna.Framework.Graphics;
using ProjectIsagoras.Source.ENI;

namespace ProjectIsagoras.Source.Mayas
{
    /// <summary>
    /// Collision shape placed at a mesh's position; sphere is the bounding sphere the subclasses
    /// are built on.
    /// </summary>
    public abstract class cEstructuraColision
    {
        public BoundingSphere sphere;

        protected ContainmentType type;

        public cEstructuraColision(BoundingSphere sphere)
        {
            this.sphere = sphere;
        }

        public abstract bool colision(ref Vector3 posicionMaya, ref Vector3 posicionToCheck);
        public abstract bool colision(ref Vector3 posicionMaya, ref BoundingSphere esferaToCheck);
        public abstract bool colision(ref Vector3 posicionMaya, ref BoundingBox boxToCheck);
        public abstract bool colision(ref Vector3 posicionMaya, ref Plane plano);
        public abstract bool colision(ref Vector3 posicionMaya, ref cEstructuraColision EC, ref Vector3 posicionEC);

        /// <summary>
        /// Returns the hit distance along the ray, or null when the ray misses.
        /// </summary>
        public abstract float? colision(ref Vector3 posicionMaya, ref Ray rayToCheck);

        /// <summary>
        /// These overloads also take the mesh rotation, so the shape can be tested in its rotated
        /// pose.
        /// </summary>
        public abstract bool colision(ref Vector3 posicionMaya, ref Vector3 posicionToCheck, ref Matrix rotacion);
        public abstract bool colision(ref Vector3 posicionMaya, ref BoundingSphere esferaToCheck, ref Matrix rotacion);
        public abstract bool colision(ref Vector3 posicionMaya, ref BoundingBox boxToCheck, ref Matrix rotacion);
        public abstract bool colision(ref Vector3 posicionMaya, ref cEstructuraColision EC, ref Vector3 posicionEC, ref Matrix rotacion);

        //para armas nuevas
        public abstract bool colision(ref BoundingSphere sphereToCheck, ref Matrix transformacion);
        public abstract bool colision(ref BoundingBox boxToCheck, ref Matrix transformacion);
        public abstract bool colision(ref cEstructuraColision EC, ref Vector3 posicionEC, ref Matrix transformacion);

        public abstract void render(ref Vector3 posicionMaya);
        public abstract void render(ref Vector3 posicionMaya, ref Matrix rotacion);

        /// <summary>
        /// Draws the shape under a full transformation instead of a plain position, to match the
        /// transform-based collision overloads.
        /// </summary>
        public abstract void render_transformacion(ref Vector3 posicion_maya, ref Matrix transformacion);
    }
}
