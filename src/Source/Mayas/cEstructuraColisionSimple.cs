/*
 * Represents a collision volume that is only the base class's main sphere, recentred on the mesh
 * position at each test. Rotations are ignored because a sphere centred on that position is
 * unchanged by them. Tests against another structure hand this sphere to that structure so it can
 * apply its own shape. Containment and intersection both count as hits.
 */
namespace ProjectIsagoras.Source.Mayas
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class cEstructuraColisionSimple : cEstructuraColision
    {
        /// <summary>
        /// Scratch sphere that holds the transformed centre for the transformation overloads, so
        /// the main sphere keeps its stored centre.
        /// </summary>
        private BoundingSphere auxiliarSphere;

        public cEstructuraColisionSimple(BoundingSphere sphere)
            : base(sphere)
        { }

        public override bool colision(ref Vector3 posicionMaya, ref Vector3 posicionToCheck)
        {
            sphere.Center = posicionMaya;
            sphere.Contains(ref posicionToCheck, out this.type);

            if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
                return true;

            return false;
        }

        public override bool colision(ref Vector3 posicionMaya, ref BoundingBox boxToCheck)
        {
            sphere.Center = posicionMaya;
            sphere.Contains(ref boxToCheck, out this.type);

            if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
                return true;

            return false;
        }

        public override bool colision(ref Vector3 posicionMaya, ref BoundingSphere esferaToCheck)
        {
            sphere.Center = posicionMaya;
            sphere.Contains(ref esferaToCheck, out this.type);

            if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
                return true;

            return false;
        }

        /// <summary>
        /// Returns the distance to the main sphere along the ray, or null on a miss.
        /// </summary>
        public override float? colision(ref Vector3 posicionMaya, ref Ray rayToCheck)
        {
            this.sphere.Center = posicionMaya;
            return this.sphere.Intersects(rayToCheck);
        }

        #region FUNCIONES_COLISION_ROTADAS

        /// <summary>
        /// Rotation cannot change the result, so this defers to the unrotated test.
        /// </summary>
        public override bool colision(ref Vector3 posicionMaya, ref BoundingBox boxToCheck, ref Matrix rotacion)
        {
            return this.colision(ref posicionMaya, ref boxToCheck);
        }

        public override bool colision(ref Vector3 posicionMaya, ref BoundingSphere esferaToCheck, ref Matrix rotacion)
        {
            return this.colision(ref posicionMaya, ref esferaToCheck);
        }

        public override bool colision(ref Vector3 posicionMaya, ref Vector3 posicionToCheck, ref Matrix rotacion)
        {
            return this.colision(ref posicionMaya, ref posicionToCheck);
        }
        #endregion

        /// <summary>
        /// Drawing moves the main sphere to posicionMaya first, so it appears where the tests place
        /// it.
        /// </summary>
        public override void render(ref Vector3 posicionMaya)
        {
            sphere.Center = posicionMaya;
            cDebugForms.renderBoundingSphere(this.sphere, Color.Violet);
        }

        public override void render(ref Vector3 posicionMaya, ref Matrix rotacion)
        {
            this.render(ref posicionMaya);
        }

        /// <summary>
        /// Only a sphere crossing the plane counts; one wholly in front of it does not.
        /// </summary>
        public override bool colision(ref Vector3 posicionMaya, ref Microsoft.Xna.Framework.Plane plano)
        {
            sphere.Center = posicionMaya;
            return (this.sphere.Intersects(plano) == PlaneIntersectionType.Intersecting);
        }

        #region FUNCIONES_COLISIONCON_ESTRUCTURA_COLISION

        //Metodo que evalua la colision entre dos estructuras de colision tipo simple
        public override bool colision(ref Vector3 posicionMaya, ref cEstructuraColision EC, ref Vector3 posicionEC)
        {
            // EC receives this main sphere centred at posicionMaya and tests it with its own shape
            // at posicionEC.
            sphere.Center = posicionMaya;
            return EC.colision(ref posicionEC, ref this.sphere);
        }
        
        //Metodo que evalua la colision entre dos estructuras de colision tipo simple y rotacion
        public override bool colision(ref Vector3 posicionMaya, ref cEstructuraColision EC, ref Vector3 posicionEC, ref Matrix rotacion)
        {
            sphere.Center = posicionMaya;
            // rotacion is passed to EC so a complex EC can rotate its own sphere offsets; this
            // sphere needs no rotation.
            return EC.colision(ref posicionEC, ref this.sphere, ref rotacion);
        }

        public override bool colision(ref cEstructuraColision EC, ref Vector3 posicionEC, ref Matrix transformacion)
        {
            // The centre transformed is the one the main sphere currently holds, set by the
            // constructor or by the last call that recentred it, so the matrix is applied to that
            // point rather than to an offset.
            Vector3.Transform(ref sphere.Center, ref transformacion, out this.auxiliarSphere.Center);
            this.auxiliarSphere.Radius = this.sphere.Radius;

            return EC.colision(ref posicionEC, ref this.auxiliarSphere);
        }

        /// <summary>
        /// Tests the transformed sphere against a plain sphere, using a local result variable
        /// instead of the inherited type field.
        /// </summary>
        public override bool colision(ref BoundingSphere sphereToCheck, ref Matrix transformacion)
        {
            Vector3.Transform(ref this.sphere.Center, ref transformacion, out this.auxiliarSphere.Center);
            this.auxiliarSphere.Radius = this.sphere.Radius;

            ContainmentType tipoContenido;
            this.auxiliarSphere.Contains(ref sphereToCheck, out tipoContenido);

            if (tipoContenido == ContainmentType.Contains || tipoContenido == ContainmentType.Intersects)
                return true;

            return false;
        }

        public override bool colision(ref BoundingBox boxToCheck, ref Matrix transformacion)
        {
            Vector3.Transform(ref this.sphere.Center, ref transformacion, out this.auxiliarSphere.Center);
            this.auxiliarSphere.Radius = this.sphere.Radius;

            ContainmentType tipoContenido;
            this.auxiliarSphere.Contains(ref boxToCheck, out tipoContenido);

            if (tipoContenido == ContainmentType.Contains || tipoContenido == ContainmentType.Intersects)
                return true;

            return false;
        }

        #endregion

        /// <summary>
        /// The matrix is ignored; this draws exactly as render does at posicion_maya.
        /// </summary>
        public override void render_transformacion(ref Vector3 posicion_maya, ref Matrix transformacion)
        {
            this.render(ref posicion_maya);
        }
    }
}
