using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml;

namespace ProjectIsagoras.Source.Armas
{
    /// <summary>
    /// Clase abstracta de arma
    /// </summary>
    abstract class cArma
    {
        #region attributes

        /// <summary>
        /// Posición relativa del arma en el personaje
        /// </summary>
        protected Vector3 posicionRelativa = Vector3.Zero;
        /// <summary>
        /// Posición 3D del arma
        /// </summary>
        public Vector3 posicion;
        /// <summary>
        /// Dirección donde apunta el arma
        /// </summary>
        protected Vector3 direction;

        /// <summary>
        /// Lista de colores para los disparos
        /// </summary>
        protected List<Microsoft.Xna.Framework.Graphics.Color> color_arma;
        /// <summary>
        /// Ángulo inicial del arma
        /// </summary>
        protected float inicialAngulo;
        /// <summary>
        /// Angulo actual del arma
        /// </summary>
        protected float currentAngulo;
        /// <summary>
        /// Boleano que determina que el arma persigue al jugador
        /// </summary>
        public bool directional = false;
        /// <summary>
        /// Boleano que determina que el personaje aparece y dispara inmendiatamente
        /// </summary>
        private bool aYDisparar = false;

        /// <summary>
        /// Tipo de movimiento que indica si el arma se mueve
        /// </summary>
        public int movimientoDireccion = CurveType.ZERO;
        /// <summary>
        /// Tiempo transcurrido de movimiento
        /// </summary>
        private float currentTimeMovDireccion = 0;

        /// <summary>
        /// Velocidad con la que el arma actualiza su angulo hacia el personaje
        /// </summary>
        public float velocidadPersecucion = 10;

        #region Rafaga Attributes
        /// <summary>
        /// Tiempo entre disparo y disparo
        /// </summary>
        public float frecuenciaEntreRafagas = 0.5f;
        /// <summary>
        /// Tiempo transcurrido desde la ultima rafaga de disparos
        /// </summary>
        protected float currentTimeRafaga = 0;
        /// <summary>
        /// Indica si está en su rafaga de disparos
        /// </summary>
        protected bool enRafaga = false;
        #endregion

        #region update methods abstract
        /// <summary>
        /// Updatea el arma
        /// </summary>
        /// <param name="elapsed">Tiempo transcurrido</param>
        /// <param name="posicionSoporte">Posición del personaje</param>
        public abstract void update(float elapsed, ref Vector3 posicionSoporte);
        /// <summary>
        /// Updatea el arma
        /// </summary>
        /// <param name="elapsed">Tiempo transcurrido</param>
        /// <param name="posicionSoporte">Posición del personaje</param>
        /// <param name="trans">Matriz de transformacion del personaje</param>
        public abstract void update(float elapsed, ref Vector3 posicionSoporte, ref Matrix trans);
        /// <summary>
        /// Updatea el arma
        /// </summary>
        /// <param name="elapsed">Tiempo transcurrido</param>
        /// <param name="transformacion">Matriz de transformacion del personaje</param>
        public abstract void update(float elapsed, ref Matrix transformacion);
        /// <summary>
        /// A implementar por cada tipo de disparo
        /// </summary>
        /// <param name="elapsed">Tiempo transcurrido</param>
        protected abstract void update(float elapsed);
        #endregion

        #region debug abstract
        /// <summary>
        /// Metodo para pintar las esferas de debug
        /// </summary>
        public abstract void render_debug();
        #endregion
        #region rafaga functions abstract
        /// <summary>
        /// Activa el modo rafaga del arma
        /// </summary>
        public abstract void activarEnRafaga();
        /// <summary>
        /// Desactiva el modo rafaga del arma
        /// </summary>
        public abstract void desactivarEnRafaga();
        #endregion

        #region setters & getters abstract
        /// <summary>
        /// Carga los valores del XML arma
        /// </summary>
        /// <param name="iArma">Elemento xml</param>
        public abstract void loadXML(XmlElement iArma, ref List<Microsoft.Xna.Framework.Graphics.Color> c);
        #endregion

        /// <summary>
        /// Subclasses must store the angle in degrees and derive the direction from it; the
        /// constructor calls this before the subclass constructor runs.
        /// </summary>
        public abstract void setDirection(float angulo);

        #endregion


        #region constructor
        /// <summary>
        /// Constructor del arma
        /// </summary>
        public cArma()
        {
            currentTimeRafaga = 0;

            // Virtual calls from the base constructor run subclass code before the subclass
            // constructor has set its own fields.
            desactivarEnRafaga();

            movimientoDireccion = CurveType.ZERO;
            currentTimeMovDireccion = 0;

            inicialAngulo = 0;
            aYDisparar = false;

            this.setDirection(0);
        }
        #endregion

        #region functions
        /// <summary>
        /// Transforma un angulo a un vector tridimensional normalizado
        /// </summary>
        /// <param name="angulo">Ángulo a calcular</param>
        /// <returns>Vector3 con la posición normalizada</returns>
        public Vector3 angleToDirection(float angulo)
        {
            Vector3 direccion = Vector3.Zero;
            angulo = MathHelper.ToRadians(angulo);
            // Angles are in degrees around the Y axis: 0 points along -Z and 90 along -X, e.g. 90
            // gives (-1, 0, 0).
            direccion.X = -1 * (float)Math.Sin(angulo);
            direccion.Z = -1 * (float)Math.Cos(angulo);


            return direccion;
        }
        /// <summary>
        /// Transforma una dirección normalizada en su ángulo
        /// </summary>
        /// <param name="v">Dirección a cambiar</param>
        /// <returns>Ángulo en grados</returns>
        public float directionToAngle(Vector3 v)
        {
            // A zero vector cannot be normalised and gives NaN components, so the returned angle
            // would be NaN.
            v.Normalize();
            float angle;
            // Atan2 covers the whole turn, a zero Z included (90 along -X, 270 along +X); the
            // result is in [0, 360), matching angleToDirection.
            angle = MathHelper.ToDegrees((float)(Math.Atan2(-v.X, -v.Z)));

            if (angle >= 0) return angle;

            return 360 + angle;
        }
        #region setters && getters

        public void setDirection(Vector3 direction)
        {
            this.direction = direction;
        }
        /// <summary>
        /// Getter de la direccion de disparo
        /// </summary>
        /// <returns></returns>
        public Vector3 getDirection()
        {
            return direction;
        }
        #endregion

        #region rafaga functions
        /// <summary>
        /// comprueba el tipo de disparo y llama a la función en consecuencia
        /// </summary>
        /// <param name="elapsed">Tiempo transcurrido</param>
        protected void checkRafaga(float elapsed)
        {
            // Counts up to frecuenciaEntreRafagas, starts a burst and goes back to zero; time
            // beyond the threshold is dropped.
            this.currentTimeRafaga += elapsed;
            if (this.currentTimeRafaga >= this.frecuenciaEntreRafagas)
            {
                this.activarEnRafaga();
                this.currentTimeRafaga = 0;
            }
        }
        #endregion
        #region update functions
        /// <summary>
        /// Metodo que actualiza el angulo del arma
        /// </summary>
        protected void updateDirection(float elapsed)
        {
            this.currentTimeMovDireccion += elapsed;
            if (this.directional)
            {
                Vector3 vectorADireccion = Vector3.Zero;
                Vector3 posicionObjetivo;
                // With both players alive the nearer one is chased; otherwise player 2 if alive,
                // and player 1 in every other case, including when both are down.
                if (
                    cGameParams.player1.player_state == PlayerState.NORMAL &&
                    cGameParams.player2.player_state == PlayerState.NORMAL
                    )
                {
                    float d1;
                    Vector3.Distance(ref cGameParams.player1.posicion, ref this.posicion, out d1);
                    float d2;
                    Vector3.Distance(ref cGameParams.player2.posicion, ref this.posicion, out d2);
                    if (d1 < d2)
                    {
                        posicionObjetivo = cGameParams.player1.posicion;
                    }
                    else
                    {
                        posicionObjetivo = cGameParams.player2.posicion;
                    }
                }
                else if (cGameParams.player2.player_state == PlayerState.NORMAL)
                {
                    posicionObjetivo = cGameParams.player2.posicion;
                }
                else
                {
                    posicionObjetivo = cGameParams.player1.posicion;
                }
                vectorADireccion.X = posicionObjetivo.X - this.posicion.X;
                vectorADireccion.Y = posicionObjetivo.Y - this.posicion.Y;
                vectorADireccion.Z = posicionObjetivo.Z - this.posicion.Z;

                // Height is ignored so the aim stays in the horizontal plane.
                vectorADireccion.Y = 0;

                float angulo = this.directionToAngle(vectorADireccion);
                // A 0.1 degree dead band keeps the weapon from jittering around the target angle.
                if (!(angulo > (this.currentAngulo - 0.1f) && angulo < (this.currentAngulo + 0.1f)))
                {
                    if (angulo > this.currentAngulo)
                    {
                        // A gap of 180 or more means the short way round crosses 0/360, so the
                        // turn goes the other way.
                        if (angulo - this.currentAngulo >= 180)
                        {
                            // Example: at 10 degrees per second and 0.5 s elapsed, the weapon
                            // turns 5 degrees this frame and may overshoot the dead band.
                            this.currentAngulo -= this.velocidadPersecucion*elapsed;
                        }
                        else
                        {
                            this.currentAngulo += this.velocidadPersecucion*elapsed;
                        }
                    }
                    else
                    {
                        if (this.currentAngulo - angulo >= 180)
                        {
                            this.currentAngulo += this.velocidadPersecucion*elapsed;
                        }
                        else
                        {
                            this.currentAngulo -= this.velocidadPersecucion*elapsed;
                        }

                    }

                    // Wraps back into [0, 360) so comparisons with directionToAngle stay valid.
                    if (this.currentAngulo >= 360)
                    {
                        this.currentAngulo -= 360;
                    }
                    else if (this.currentAngulo < 0)
                    {
                        this.currentAngulo += 360;
                    }
                    this.setDirection(this.currentAngulo);
                }
            }
            else
            {
                // Without tracking, the angle follows the curve over time, offset by the initial
                // angle.
                this.setDirection(cGameParams.curveManager.update(this.movimientoDireccion, this.currentTimeMovDireccion) + this.inicialAngulo);
            }
                 
        }
        /// <summary>
        /// Actualiza la posición del arma
        /// </summary>
        /// <param name="posicionSoporte">Posición del personaje</param>
        protected void updatePosicionArma(ref Vector3 posicionSoporte)
        {
            this.posicion.X = posicionSoporte.X + this.posicionRelativa.X;
            this.posicion.Y = posicionSoporte.Y + this.posicionRelativa.Y;
            this.posicion.Z = posicionSoporte.Z + this.posicionRelativa.Z;
        }
        /// <summary>
        /// Actualiza la posición del arma
        /// </summary>
        /// <param name="posicionSoporte">Posición del personaje</param>
        /// <param name="trans">Matriz de transformación del personaje</param>
        protected void updatePosicionArma(ref Vector3 posicionSoporte, ref Matrix trans)
        {
            // The offset is rotated by the owner's transform before the owner's position is added;
            // any translation in trans is added as well.
            this.posicion = Vector3.Transform(this.posicionRelativa, trans);
            this.posicion.X += posicionSoporte.X;
            this.posicion.Y += posicionSoporte.Y;
            this.posicion.Z += posicionSoporte.Z;
        }
        /// <summary>
        /// Actualiza la posición del arma
        /// </summary>
        /// <param name="transformacion">Matriz de transformación del personaje</param>
        protected void updatePosicionArma(ref Matrix transformacion)
        {
            // Here the owner's position comes only from the translation in the matrix.
            Vector3.Transform(ref this.posicionRelativa, ref transformacion, out this.posicion);
        }
        #endregion
        #region aparecerYDisparar
        /// <summary>
        /// Determina que el arma aparece y dispara inmediatamente
        /// </summary>
        public bool aparecerYDisparar
        {
            set
            {
                // Filling the timer makes the next checkRafaga start a burst straight away.
                if (value)
                    this.currentTimeRafaga = this.frecuenciaEntreRafagas;
                this.aYDisparar = value;
            }
        }
        #endregion

        /// <summary>
        /// Resetea el arma
        /// </summary>
        public void reset()
        {
            currentTimeMovDireccion = 0;
            desactivarEnRafaga();
            // The tracking angle goes back to the initial one, but the stored direction is only
            // refreshed on the next setDirection.
            this.currentAngulo = this.inicialAngulo;
            if (aYDisparar)
                currentTimeRafaga = frecuenciaEntreRafagas;
            else
                currentTimeRafaga = 0;
        }

        /// <summary>
        /// Carga los datos básicos
        /// </summary>
        /// <param name="nodo">Nodo con los datos</param>
        protected void loadXMLArma(XmlElement nodo, ref List<Microsoft.Xna.Framework.Graphics.Color> color_arma)
        {
            this.color_arma = color_arma;

            if (nodo.HasAttribute("posicionRelativa"))
            {
                // Expects three space separated floats; fewer parts throw an
                // IndexOutOfRangeException.
                string[] pos = nodo.GetAttribute("posicionRelativa").ToString().Split(' ');
                this.posicionRelativa.X = float.Parse(pos[0], cGameParams.floatParser);
                this.posicionRelativa.Y = float.Parse(pos[1], cGameParams.floatParser);
                this.posicionRelativa.Z = float.Parse(pos[2], cGameParams.floatParser);
            }

            if (nodo.HasAttribute("velocidadPersecucion"))
            {
                this.velocidadPersecucion = float.Parse(nodo.GetAttribute("velocidadPersecucion"), cGameParams.floatParser);
            }
            if (nodo.HasAttribute("direccional"))
            {
                // Only the exact text "yes" enables it; anything else sets false.
                this.directional = nodo.GetAttribute("direccional").ToString() == "yes";
            }
            if (nodo.HasAttribute("anguloArma"))
            {
                this.inicialAngulo = float.Parse(nodo.GetAttribute("anguloArma"), cGameParams.floatParser);
            }
            else
            {
                this.inicialAngulo = 0;
            }
            // setDirection is virtual and also sets currentAngulo in cArmaBolasAbanico.
            this.setDirection(this.inicialAngulo);

            if (nodo.HasAttribute("frecuenciaEntreRafagas"))
            {
                this.frecuenciaEntreRafagas = float.Parse(nodo.GetAttribute("frecuenciaEntreRafagas"), cGameParams.floatParser);
            }
            if (nodo.HasAttribute("movimientoDireccion"))
            {
                this.movimientoDireccion = cGameParams.curveManager.getCurveType(nodo.GetAttribute("movimientoDireccion").ToString());
            }
            if (nodo.HasAttribute("aparecerYDisparar"))
            {
                // Applied last, so it uses the frecuenciaEntreRafagas read above.
                this.aparecerYDisparar = nodo.GetAttribute("aparecerYDisparar").ToString() == "yes";
            }
        }
        #endregion
    }

    /// <summary>
    /// Esquema de armas Básico consistente en bolas de fuego
    /// </summary>
    abstract class cArmaBolas : cArma
    {
        /// <summary>
        /// Número de bolas por disparo
        /// </summary>
        public uint Nbolas;
        /// <summary>
        /// Numero de bolas creadas
        /// </summary>
        protected uint contadorBolas;
        /// <summary>
        /// Curva que indica el tipo de movimiento de la bola que se usara
        /// </summary>
        public int velocidadBolas;
        /// <summary>
        /// Textura del tipo de disparo
        /// </summary>
        protected TexturaProyectil textura;

        #region constructor
        /// <summary>
        /// Constructor del arma básica
        /// </summary>
        public cArmaBolas()
        {
            this.Nbolas = 1;
            this.velocidadBolas = CurveType.ZERO;
            this.contadorBolas = 0;
            this.textura = TexturaProyectil.PLASMA_ROJO;
        }
        #endregion

        #region overrided methods
        /// <summary>
        /// Método para calcular las esferas que determina la explosion
        /// </summary>
        public override void render_debug()
        {
            cDebugForms.renderBoundingSphere(new Microsoft.Xna.Framework.BoundingSphere(posicion, 100), Color.Pink);
            cDebugForms.renderBoundingSphere(new Microsoft.Xna.Framework.BoundingSphere(posicion, 250), Color.Pink);
        }
        /// <summary>
        /// Activa la rafaga para el disparo
        /// </summary>
        public override void activarEnRafaga()
        {
            this.enRafaga = true;
        }
        /// <summary>
        /// Desactiva la rafaga del disparo
        /// </summary>
        public override void desactivarEnRafaga()
        {
            this.enRafaga = false;
        }
        #endregion

        #region loads
        /// <summary>
        /// Método para cargar los datos para el arma XML
        /// </summary>
        /// <param name="nodo">Nodo con los datos</param>
        protected void loadXMLArmaBolas(XmlElement nodo, ref List<Microsoft.Xna.Framework.Graphics.Color> c)
        {
            loadXMLArma(nodo, ref c);
            if (nodo.HasAttribute("nBolas"))
            {
                // Parsed with the current culture, unlike the floats, which use floatParser.
                this.Nbolas = uint.Parse(nodo.GetAttribute("nBolas"));
            }
            if (nodo.HasAttribute("velocidadBolas"))
            {
                this.velocidadBolas = cGameParams.curveManager.getCurveType(nodo.GetAttribute("velocidadBolas").ToString());
            }
            if (nodo.HasAttribute("textura"))
            {
                this.textura = TexturaProyectil.PLASMA_ROJO;
            }
        }
        #endregion
    }
    /// <summary>
    /// Disparo en abanico
    /// </summary>
    class cArmaBolasAbanico : cArmaBolas
    {
        private uint anguloObertura;
        #region constructor
        public cArmaBolasAbanico()
            : base()
        {
            this.anguloObertura = 15;
        }
        #endregion constructor
        #region update methods
        /// <summary>
        /// Método que dispara
        /// </summary>
        /// <param name="elapsed">Tiempo transcurrido</param>
        protected override void update(float elapsed)
        {
            if (this.enRafaga)
            {
                Random r = cGameParams.random;
                int i;
                for (i = 0; i < this.Nbolas; i++)
                {
                    // Example: anguloObertura 15 gives an offset from -15 to 14 degrees, since
                    // Random.Next excludes its upper bound.
                    int ang = r.Next(-1 * (int)this.anguloObertura, (int)this.anguloObertura);
                    // Colours cycle through the list by ball index; an empty colour list makes the
                    // modulo throw.
                    cGameParams.disparos.addProyectilEnemigo(this.posicion, this.angleToDirection(ang + this.currentAngulo), this.textura, this.velocidadBolas, this.color_arma[i % color_arma.Count]);
                }
                // One burst fires Nbolas balls in a single frame and then waits for the next
                // frequency interval.
                this.desactivarEnRafaga();
            }
            else
            {
                this.checkRafaga(elapsed);
            }
        }
        /// <summary>
        /// Método que actualiza el arma
        /// </summary>
        /// <param name="elapsed">Tiempo transcurrido</param>
        /// <param name="posicionSoporte">Posición del personaje</param>
        /// <param name="trans">Matriz de transformacion del personaje</param>
        public override void update(float elapsed, ref Vector3 posicionSoporte, ref Matrix trans)
        {
            this.updatePosicionArma(ref posicionSoporte, ref trans);
            // Weapons that neither track nor follow a curve keep the angle they were loaded with.
            if (this.directional || this.movimientoDireccion != CurveType.ZERO)
            {
                this.updateDirection(elapsed);
            }
            
            this.update(elapsed);
        }
        /// <summary>
        /// Método que actualiza el arma
        /// </summary>
        /// <param name="elapsed">Tiempo transcurrido</param>
        /// <param name="posicionSoporte">Posición del personaje</param>
        public override void update(float elapsed, ref Vector3 posicionSoporte)
        {
            this.updatePosicionArma(ref posicionSoporte);
            if (this.directional || this.movimientoDireccion != CurveType.ZERO)
            {
                this.updateDirection(elapsed);
            }
            
            this.update(elapsed);
        }
        /// <summary>
        /// Método que actualiza el arma
        /// </summary>
        /// <param name="elapsed">Tiempo transcurrido</param>
        /// <param name="transformacion">Matriz de transformación del personaje</param>
        public override void update(float elapsed, ref Matrix transformacion)
        {
            this.updatePosicionArma(ref transformacion);
            if (this.directional || this.movimientoDireccion != CurveType.ZERO)
            {
                this.updateDirection(elapsed);
            }
    
            
            this.update(elapsed);
        }
        #endregion
        #region loads 
        /// <summary>
        /// Método que carga el arma desde un XML
        /// </summary>
        /// <param name="nodo">Nodo con los datos</param>
        public override void loadXML(XmlElement nodo, ref List<Microsoft.Xna.Framework.Graphics.Color> c)
        {
            this.loadXMLArmaBolas(nodo, ref c);

            if (nodo.HasAttribute("anguloObertura"))
            {
                // The XML value is the full opening; it is halved because the spread goes from
                // -half to +half. A negative value wraps to a huge unsigned number.
                this.anguloObertura = (uint)int.Parse(nodo.GetAttribute("anguloObertura")) / 2;
            }
        }
        #endregion
        #region setters & getters
        /// <summary>
        /// Método que actualiza el angulo
        /// </summary>
        /// <param name="angulo">Angulo a cambiar</param>
        public override void setDirection(float angulo)
        {
            this.currentAngulo = angulo;
            this.direction = angleToDirection(angulo);
        }
        #endregion
    }
}
