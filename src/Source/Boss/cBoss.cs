/*
 * Drives a boss enemy made of several parts, all read from XML. loadXML reads the mesh, an entry
 * curve, the components and the numbered actions, then groups those actions into series
 * (cGrupoAcciones), each with a life threshold. update first flies the boss along the entry curve.
 * It then hands control to the active series, which moves and rotates the whole body while each
 * component updates and reports its remaining life. The summed component life decides when to move
 * to the next series and when the boss dies. Collision queries and render forward to the
 * components, and render passes their bone matrices to the shared mesh.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml;
using ProjectIsagoras.Source.Mayas;

namespace ProjectIsagoras.Source.Boss
{
    class cBoss
    {
        /// <summary>
        /// Current world position of the boss body; components receive it on every update and
        /// render places the mesh there.
        /// </summary>
        private Vector3 posicion;
        /// <summary>
        /// Start of the entry curve, taken from the posicion_inicial attribute; passed by reference
        /// to the curve manager on each entry frame.
        /// </summary>
        private Vector3 posicion_inicial;
        /// <summary>
        /// Euler angles in radians; the active transformation overwrites them during the fight, and
        /// they feed the Z, Y, X rotation matrix given to components.
        /// </summary>
        public Vector3 current_rotacion;

        /// <summary>
        /// Sum of all component lives from the last fight-phase update; compared with the active
        /// series' vida_limite and with zero.
        /// </summary>
        private int vida;

        private String meshName;

        public float pos;

        /// <summary>
        /// True while the entry curve is playing; set to false once the curve reports its end and
        /// the first series is initialized.
        /// </summary>
        private bool apareciendo = true;
        private List<cGrupoAcciones> grupos;
        /// <summary>
        /// Index into grupos of the active series; it only moves forward, one step at a time, and
        /// stops at the last series.
        /// </summary>
        private int iGrupoIt;

        /// <summary>
        /// Curve type id resolved by the curve manager from the movimiento_inicial attribute.
        /// </summary>
        private int movimiento_inicial;
        /// <summary>
        /// Seconds accumulated since the entry started; only advanced in the entry phase.
        /// </summary>
        private float currentTime;

        private List<cBossComponente> componentes;

        /// <summary>
        /// Maps a bone index to its transform matrix; render refills it each frame before the mesh
        /// is drawn.
        /// </summary>
        private Dictionary<int, Matrix> componentes_transformaciones;
        /// <summary>
        /// transformacion and movimiento are passed by reference to the series, which may replace
        /// them; either can be null, and update then leaves rotation or position unchanged.
        /// </summary>
        cTransformacion transformacion;
        cMovimiento movimiento;

        cMesh mesh;

        public cBoss()
        {
            componentes = new List<cBossComponente>();
            this.grupos = new List<cGrupoAcciones>();
            current_rotacion = Vector3.Zero;
            componentes_transformaciones = new Dictionary<int, Matrix>();
        }
        /// <summary>
        /// Advances the boss one frame and returns true only on the frame its total life reaches
        /// zero or below; the entry phase always returns false. grupos must hold at least one
        /// series, because grupos[0] is used when the entry ends.
        /// </summary>
        public bool update(float elapsed)
        {
            if (apareciendo)
            {
                currentTime += elapsed;
                // The curve is evaluated from the absolute time since the entry started, not from
                // elapsed, so the result depends only on how long the boss has been appearing.
                cShipMovementStatus result = cGameParams.curveManager.update(movimiento_inicial, ref posicion_inicial, currentTime);
                if (result.end)
                {
                    // On the frame the curve ends, neither posicion nor the components are
                    // updated; the first series sets up the transformation, movement and
                    // components for the fight.
                    this.grupos[0].initialize(ref this.transformacion, ref this.movimiento, ref this.componentes);
                    apareciendo= false;
                }
                else
                {
                    posicion.X = result.pos.X;
                    posicion.Y = result.pos.Y;
                    posicion.Z = result.pos.Z;

                    // Builds the rotation Z, then Y, then X: giroY becomes Z*Y and giroX becomes
                    // (Z*Y)*X, the same order as in the fight phase.
                    Matrix giroX = Matrix.CreateRotationX(current_rotacion.X);
                    Matrix giroY = Matrix.CreateRotationY(current_rotacion.Y);
                    Matrix giroZ = Matrix.CreateRotationZ(current_rotacion.Z);
                    Matrix.Multiply(ref giroZ, ref giroY, out giroY);
                    Matrix.Multiply(ref giroY, ref giroX, out giroX);

                    foreach (cBossComponente c in componentes)
                    {
                        c.update(elapsed, posicion, ref giroX);
                    }
                }
                return false;
            }
            else
            {
                if (transformacion != null)
                {
                    this.current_rotacion = transformacion.update(elapsed);
                }
                if (movimiento != null)
                {
                    movimiento.update(ref posicion, elapsed);
                }

                Matrix giroX = Matrix.CreateRotationX(current_rotacion.X);
                Matrix giroY = Matrix.CreateRotationY(current_rotacion.Y);
                Matrix giroZ = Matrix.CreateRotationZ(current_rotacion.Z);
                Matrix.Multiply(ref giroZ, ref giroY, out giroY);
                Matrix.Multiply(ref giroY, ref giroX, out giroX);

                // Each component's update returns its remaining life, and the boss life is their
                // sum. Example: components at 300, 0 and 150 give vida 450.
                int vida = 0;
                for (int i = 0; i < componentes.Count; i++)
                {
                    vida += componentes[i].update(elapsed, posicion, ref giroX);
                }
                this.vida = vida;                

                // Advancing needs both the life at or under the active series' vida_limite and a
                // later series to exist. Example: with thresholds 500, 200, 0, life 480 and
                // iGrupoIt 0, series 0 is asked whether it can hand over; if puedo_avanzar agrees,
                // series 1 begins with the current rotation.
                if(this.grupos[this.iGrupoIt].vida_limite>=this.vida && this.iGrupoIt < this.grupos.Count-1)
                {                    
                    if (this.grupos[this.iGrupoIt].puedo_avanzar(ref componentes, elapsed))
                    {
                        this.iGrupoIt++;
                        this.grupos[this.iGrupoIt].begin(current_rotacion, ref transformacion, ref movimiento, ref componentes);
                    }
                }

                // Runs on the same frame as a switch, so a newly begun series gets its first
                // update at once.
                this.grupos[this.iGrupoIt].update(current_rotacion, ref transformacion, ref movimiento, ref componentes, elapsed);
                
                if (this.vida <= 0)
                {
                    //Añadimos las explosiones
                    Vector3 pos;
                    // Five big explosions per component: one at its position and four offset by
                    // 600 on X or Z, with 100 up or down on Y.
                    foreach (cBossComponente c in componentes)
                    {
                        pos = c.Posicion;
                        Vector3 explosion;
                        float DELTA = 600;
                        explosion = pos;
                        cGameParams.explosionManager.addBigExplosion(ref explosion);
                        explosion = pos + new Vector3(DELTA, 100, 0);
                        cGameParams.explosionManager.addBigExplosion(ref explosion);
                        explosion = pos + new Vector3(-DELTA, -100, 0);
                        cGameParams.explosionManager.addBigExplosion(ref explosion);
                        explosion = pos + new Vector3(0, -100, DELTA);
                        cGameParams.explosionManager.addBigExplosion(ref explosion);
                        explosion = pos + new Vector3(0, 100, -DELTA);
                        cGameParams.explosionManager.addBigExplosion(ref explosion);
                        // The weapons of every component are reset, so no component keeps firing
                        // once the boss is gone.
                        for(int i=0;i<this.componentes.Count;i++)
                        {                            
                            if (componentes[i].Armamento != null)
                            {                                
                                componentes[i].Armamento.reset();
                            }
                        }
                    }
                    return true;
                }
                return false;
            }
           
        }
        /// <summary>
        /// True as soon as any component reports contact with the given collision structure; later
        /// components are not checked.
        /// </summary>
        public bool collisionCheck(ref cEstructuraColision EC, ref Vector3 posicionEC)
        {            
            foreach (cBossComponente c in this.componentes)
            {
                if (c.collisionCheck(ref EC, ref posicionEC))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Stops at the first component that reports a hit, so one shot is handled by at most one
        /// component.
        /// </summary>
        public bool collisionDisparo(int poder, int num_player, ref BoundingSphere sphere)
        {
            foreach (cBossComponente c in componentes)
            {
                if (c.collisionDisparo(poder,num_player, ref sphere))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Every component is tested against the box; among the hits, impacto keeps the point with
        /// the smallest Z. Example: hits at Z 800 and Z 300 yield the Z 300 point. Returns false
        /// with impacto null when nothing is hit.
        /// </summary>
        public bool collisionDisparoNoDestructivo(int poder, int num_player, ref BoundingBox box, out Vector3? impacto)
        {
            impacto = null;
            Vector3? candidato = null;
            bool hay_colision = false;

            foreach (cBossComponente c in componentes)
            {
                if (c.collisionDisparoNoDestructivo(poder, num_player, ref box, out candidato))
                {
                    if (impacto == null)
                    {
                        impacto = candidato;
                    }
                    else
                    {
                        if (candidato.Value.Z < impacto.Value.Z)
                        {
                            impacto = candidato;
                        }
                    }
                    hay_colision = true;
                }
            }
            return hay_colision;
        }
        /// <summary>
        /// Components render and publish their bone matrix first, so the mesh draws every bone with
        /// this frame's transform.
        /// </summary>
        public void render()
        {   
            for (int i = 0; i < componentes.Count; i++)
            {
                this.componentes[i].render();
                this.componentes_transformaciones[componentes[i].bone.Index] = componentes[i].matTransformacion;
            }
            mesh.pos = this.posicion;
            mesh.render(ref componentes_transformaciones);
            
        }      
        /// <summary>
        /// Reads the boss from its XML element; components, actions and series all share the mesh
        /// named by the mesh attribute. Components and both action dictionaries are loaded before
        /// the series, because series look actions up by id.
        /// </summary>
        public void loadXML(XmlElement nodo)
        {
            //Cargamos el pos;
            this.pos = float.Parse(nodo.GetAttribute("pos"), cGameParams.floatParser);

            //Cargamos el mesh
            this.meshName = nodo.GetAttribute("mesh");
            this.mesh = cGameParams.mManager.getMesh(this.meshName);

            //Cargar la posicion y el movimiento inicial
            this.movimiento_inicial = cGameParams.curveManager.getShipMovementType(nodo.GetAttribute("movimiento_inicial"));
            
            posicion = Vector3.Zero;
            // posicion_inicial holds three space-separated floats x y z parsed with the game's
            // float format; both the current and the start position begin there.
            String[] spliteado = nodo.GetAttribute("posicion_inicial").Split(' ');
            posicion.X = float.Parse(spliteado[0], cGameParams.floatParser);
            posicion.Y = float.Parse(spliteado[1], cGameParams.floatParser);
            posicion.Z = float.Parse(spliteado[2], cGameParams.floatParser);
            this.posicion_inicial = posicion;

            //Cargamos los bones
            XmlNodeList bonesXML = nodo.GetElementsByTagName("componente");
            cBossComponente bone;            
            foreach (XmlElement boneXML in bonesXML)
            {
                bone = new cBossComponente();
                // Each component gets the mesh model and the boss start position; bone.mesh is
                // then set to the same mesh the boss renders.
                bone.loadXML(boneXML, cGameParams.mManager.getMesh(this.meshName).modelo, this.posicion,this.meshName);
                bone.mesh = this.mesh;
                this.componentes.Add(bone);
            }
            
            Dictionary<int, cAccionBoss> acciones_boss  = new Dictionary<int, cAccionBoss>();
            int id_accion;
            cAccionBoss accion;
            XmlNodeList accionBossXML = nodo.GetElementsByTagName("accion_boss");
            foreach (XmlElement accion_boss in accionBossXML)
            {
                accion = new cAccionBoss();
                id_accion = System.Convert.ToInt32(accion_boss.GetAttribute("id"));
                accion.loadXML(accion_boss, this.meshName);
                // Actions are keyed by their id attribute; a repeated id makes Dictionary.Add
                // throw.
                acciones_boss.Add(id_accion, accion);
            }

            Dictionary<int, cAccionComponente> acciones_componente = new Dictionary<int, cAccionComponente>();
            int id_accion_componente;
            cAccionComponente accionComponente;
            XmlNodeList accionComponenteXML = nodo.GetElementsByTagName("accion_componente");
            foreach (XmlElement accion_componente in accionComponenteXML)
            {
                accionComponente = new cAccionComponente();
                id_accion_componente = System.Convert.ToInt32(accion_componente.GetAttribute("id"));
                accionComponente.loadXML(accion_componente, this.meshName);
                acciones_componente.Add(id_accion_componente, accionComponente);
            }


            // Series are appended in document order, which is the order update walks through them
            // with iGrupoIt.
            XmlNodeList seriesXML = nodo.GetElementsByTagName("serie");

            foreach (XmlElement serieXML in seriesXML)
            {
                cGrupoAcciones serie= new cGrupoAcciones();
                serie.vida_limite = System.Convert.ToInt32(serieXML.GetAttribute("vida_limite"));
                XmlNodeList acciones_bossXML = serieXML.GetElementsByTagName("acciones_boss");
                if (acciones_bossXML.Count > 0)
                {
                    // Only the first acciones_boss element of a series is read; its text is a
                    // space-separated list of boss action ids.
                    string acciones_serie = acciones_bossXML[0].InnerText;
                    String[] acciones_acciones_serie = acciones_serie.Split(' ');                    
                    serie.loadAccionesBoss(acciones_acciones_serie, acciones_boss);           
                }

                XmlNodeList acciones_componenteXML = serieXML.GetElementsByTagName("acciones_componente");
                String accion_serie;
                String[] acciones_componente_serie;


                foreach (XmlElement accion_componenteXML in acciones_componenteXML)
                {
                    accion_serie = accion_componenteXML.InnerText;
                    acciones_componente_serie = accion_serie.Split(' ');

                    // Each acciones_componente element lists component action ids and names,
                    // through its componente attribute, the component they apply to.
                    serie.loadAccionesComponentes(acciones_componente_serie, acciones_componente, accion_componenteXML.GetAttribute("componente"));
                }

                this.grupos.Add(serie);
            }

            
        }
    }
}
