using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.Mayas
{
    /// <summary>
    /// Base class for collision volumes. The sphere is protected internal so that one structure can
    /// move another structure's sphere, as the complex structure does.
    /// </summary>
    public abstract class cEstructuraColision
    {
        protected internal BoundingSphere sphere;
        /// <summary>
        /// Shared scratch result for Contains calls. Each test overwrites it, so its value is only
        /// meaningful inside a single call.
        /// </summary>
        protected ContainmentType type;

        public cEstructuraColision(BoundingSphere sphere)
        {
            this.sphere = sphere;
        }

        /// <summary>
        /// Every overload takes its arguments by ref so that XNA structs are not copied.
        /// Implementations may write into the arguments they receive.
        /// </summary>
        public abstract bool colision(ref Vector3 posicionMaya, ref Vector3 posicionToCheck);
        public abstract bool colision(ref Vector3 posicionMaya, ref BoundingBox boxToCheck);
        public abstract bool colision(ref Vector3 posicionMaya, ref BoundingSphere esferaToCheck);

        /// <summary>
        /// Whether a sphere wholly on one side of the plane counts as a hit depends on the
        /// subclass.
        /// </summary>
        public abstract bool colision(ref Vector3 posicionMaya, ref Microsoft.Xna.Framework.Plane plano);

        //METODO DISPARO EL CUAL DEVUELVE LA DISTANCIA A LA QUE SE HA TOCADO O  NULL
        public abstract float? colision(ref Vector3 posicionMaya, ref Ray rayToCheck);

        #region FUNCIONES_COLISION_ROTADAS

        //Metodo que evalua la colision entre estructura de colision con rotacion y una caja
        public abstract bool colision(ref Vector3 posicionMaya, ref BoundingBox boxToCheck, ref Matrix rotacion);
        
        //Metodo que evalua la colision entre estructura de colision con rotacion y una esfera
        public abstract bool colision(ref Vector3 posicionMaya, ref BoundingSphere esferaToCheck, ref Matrix rotacion);
        
        //Metodo que evalua la colision entre estructura de colision con rotacion y un punto
        public abstract bool colision(ref Vector3 posicionMaya, ref Vector3 posicionToCheck, ref Matrix rotacion);
        #endregion

        #region FUNCIONES_COLISIONCON_ESTRUCTURA_COLISION

        //Metodo que evalua la colision entre dos estructuras de colision tipo simple
        public abstract bool colision(ref Vector3 posicionMaya, ref cEstructuraColision EC, ref Vector3 posicionEC);

        //Ambos tipos de estructuras complejas!
        public abstract bool colision(ref Vector3 posicionMaya, ref cEstructuraColision EC, ref Vector3 posicionEC, ref Matrix rotacion);

        /// <summary>
        /// Transformed variants: the matrix maps the stored offsets directly to world space, with
        /// no separate position added.
        /// </summary>
        public abstract bool colision(ref cEstructuraColision EC, ref Vector3 posicionEC, ref Matrix transformacion);
        public abstract bool colision(ref BoundingSphere sphereToCheck, ref Matrix transformacion);
        public abstract bool colision(ref BoundingBox boxToCheck, ref Matrix transformacion);
       
        #endregion

        //FUNCIONES DE RENDERIZADO
        public abstract void render(ref Vector3 posicionMaya);

        //FUNCIONES DE RENDERIZADO CON ROTACION
        public abstract void render(ref Vector3 posicionMaya, ref Matrix rotacion);

        /// <summary>
        /// Debug drawing with a full transformation matrix; subclasses may ignore the matrix.
        /// </summary>
        public abstract void render_transformacion(ref Vector3 posicion_maya, ref Matrix transformacion);
    }
}
