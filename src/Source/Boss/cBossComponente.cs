/*
 * Handles one boss part tied to a model bone; its life is the summed life of its destructible weak
 * spots. loadXML reads the weak spots and flat boxes from the boss XML and then resolves the bone.
 * update runs each frame with the boss position and rotation: it builds matTransformacion,
 * advances the part's own rotations and movement, updates its weapon and moves every weak-spot
 * sphere into world space. The three collision methods test against those spheres and against the
 * mesh part of the same bone, so they use the positions from the most recent update.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml;
using ProjectIsagoras.Source.AtaquesEspeciales;

using ProjectIsagoras.Source.Mayas;

namespace ProjectIsagoras.Source.Boss
{
    /// <summary>
    /// Esta clase es la encargada de realizar un componente del jefe (pieza estructural, compuerta, cañon, etc)
    /// que puede tener varios puntos debiles (weaknesses).
    /// 
    /// Para ello dispone del hueso al que está anclado, posición relativa con respecto al boss,
    /// matriz de transformacion final, matrices de rotacion de la componente,
    /// las weaknesses con sus esferas y las bounding box de la estructura.
    /// 
    /// También es encargada de gestionar las componentes de transformación sobre si misma, componentes de movimiento sobre el boss
    /// y su armamento.
    /// 
    /// El update del componente realiza el movimiento del propio componente, ejecuta el update del armamento y los update de las weakness.
    /// 
    /// </summary>

    class cBossComponente
    {
        
        Matrix boneTransform;

        public ModelBone bone;
        public string componenteName;
        string meshName;
        
        /// <summary>
        /// Offset from the boss position. loadBones sets it to zero and movimiento moves it.
        /// </summary>
        Vector3 posicionLocal;
        /// <summary>
        /// Midpoint of this part's mesh box, computed in loadBones.
        /// </summary>
        Vector3 posicionCentro;

        /// <summary>
        /// Rotation angles per axis. RC is combined with the boss rotation, and SS is applied
        /// before the bone transform.
        /// </summary>
        public Vector3 current_rotacion_RC;
        public Vector3 current_rotacion_SS;

        cTransformacion transformacionRC;
        cTransformacion transformacionSS;
        cMovimiento movimiento;
        cArmamento armamento;
        
        Vector3 posicionBoss;

        /// <summary>
        /// World matrix of the part: its own SS rotation, the bone transform, the RC rotation, then
        /// the translation.
        /// </summary>
        public Matrix matTransformacion;
        public Matrix rotacion_SS;
        public Matrix rotacion_RC;

        /// <summary>
        /// A weak spot is removed from this list by the collision methods once its life reaches
        /// zero.
        /// </summary>
        public List<cWeakness> weaknesses;

        /// <summary>
        /// Boxes read from the XML. Only X and Z are set, so Min.Y and Max.Y stay 0.
        /// </summary>
        public List<BoundingBox> estructura;
        BoundingBox bb;

        public cMesh mesh;
        public cBossComponente()
        {
            weaknesses = new List<cWeakness>();
            estructura = new List<BoundingBox>();
            current_rotacion_RC = new Vector3();
        }

        /// <summary>
        /// Contact test that deals no damage. It returns true on the first weak-spot sphere hit, or
        /// when the mesh part indexed by the bone collides under matTransformacion.
        /// </summary>
        public bool collisionCheck(ref cEstructuraColision EC, ref Vector3 posicionEC)
        {
            for (int wp = 0; wp < weaknesses.Count; wp++)
            {

                if (EC.colision(ref posicionEC, ref weaknesses[wp].sphere))
                {
                    return true;
                }
            }

            if (mesh.ECs_mesh_parts[bone.Index].colision(ref EC, ref posicionEC, ref matTransformacion))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Single-shot hit: only the first intersecting weak spot goes to meHanTocado. That call
        /// may refuse damage on a color mismatch, but this method still returns true. A weak spot
        /// at zero life is removed, and a mesh-part hit returns true without dealing damage.
        /// </summary>
        public bool collisionDisparo(int poder, int num_player, ref BoundingSphere sphere)
        {
            for (int wp = 0; wp < weaknesses.Count; wp++)
            {
                
                if (weaknesses[wp].sphere.Intersects(sphere)) 
                {
                    weaknesses[wp].meHanTocado(poder, num_player);
                    if (weaknesses[wp].vida <= 0)
                    {
                        weaknesses.RemoveAt(wp);
                        wp--;
                    }
                    return true;
                }
            }
            if (mesh.ECs_mesh_parts[bone.Index].colision(ref sphere, ref matTransformacion))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Beam hit: every intersecting weak spot takes damage, not just the first. The impact
        /// point is the hit with the smallest Z, so centres at Z 300 and 120 give 120.
        /// </summary>
        public bool collisionDisparoNoDestructivo(int poder, int num_player, ref BoundingBox box, out Vector3? impacto)
        {
            bool returnValue = false;
            impacto = null;

            for (int wp = 0; wp < weaknesses.Count; wp++)
            {
                if (box.Intersects(weaknesses[wp].sphere))
                {
                    // A weak spot destroyed by this hit is removed and neither sets returnValue
                    // nor offers an impact point. Destroying the only touched spot therefore
                    // returns false unless the mesh is also hit.
                    weaknesses[wp].meHaTOcadoUnKame(poder, num_player);
                    if (weaknesses[wp].vida <= 0)
                    {
                        weaknesses.RemoveAt(wp);
                        wp--;
                    }
                    else
                    {
                        returnValue = true;
                        if (impacto == null)
                        {
                            impacto = weaknesses[wp].sphere.Center;
                        }
                        else if (weaknesses[wp].sphere.Center.Z < impacto.Value.Z)
                        {
                            impacto = weaknesses[wp].sphere.Center;
                        }
                    }
                }
            }

            if (mesh.ECs_mesh_parts[bone.Index].colision(ref box, ref matTransformacion))
            {
                // Transforming the origin yields the translation part of matTransformacion, which
                // is the part's world position; it serves as the mesh impact point.
                Vector3 centroBB = Vector3.Zero;
                Vector3.Transform(ref centroBB, ref matTransformacion, out centroBB);
                if (impacto == null)
                {
                    impacto = centroBB;
                }
                else if (centroBB.Z < impacto.Value.Z)
                {
                    impacto = centroBB;
                }
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the summed weak-spot life after this frame's moves. The matrix is built from the
        /// angles and local offset left by the previous call, and the transformations and movement
        /// advance afterwards, so their new values take effect one frame later.
        /// </summary>
        public int update(float elapsed, Vector3 bossPosition, ref Matrix rotBoss)
        {
            posicionBoss = bossPosition;

            // Rotaciones propias
            Matrix rotacionX_RC = Matrix.CreateRotationX(current_rotacion_RC.X);
            Matrix rotacionY_RC = Matrix.CreateRotationY(current_rotacion_RC.Y);
            Matrix rotacionZ_RC = Matrix.CreateRotationZ(current_rotacion_RC.Z);

            Matrix rotacionX_SS = Matrix.CreateRotationX(current_rotacion_SS.X);
            Matrix rotacionY_SS = Matrix.CreateRotationY(current_rotacion_SS.Y);
            Matrix rotacionZ_SS = Matrix.CreateRotationZ(current_rotacion_SS.Z);


            // Multiplicacion de cada una de las rotaciones
            // Multiplico la rotacion Z por la matriz del boss
            Matrix.Multiply(ref rotacionZ_RC, ref rotBoss, out rotacionZ_RC);

            // Multiplico mi rotacion Z por las otras componentes
            Matrix.Multiply(ref rotacionZ_RC, ref rotacionY_RC, out  rotacionY_RC);
            // With XNA's row vectors, rotacion_RC applies the part's Z rotation, then the boss
            // rotation, then Y, then X.
            Matrix.Multiply(ref rotacionY_RC, ref rotacionX_RC, out  rotacion_RC);

            // Primero de la componente desde mis vectores
            Matrix.Multiply(ref rotacionZ_SS, ref rotacionY_SS, out  rotacionY_SS);
            // rotacion_SS applies Z, then Y, then X, with no boss rotation.
            Matrix.Multiply(ref rotacionY_SS, ref rotacionX_SS, out  rotacion_SS);

            // Transformacion de la maya en el espacio del boss
            Matrix[] Transforms = new Matrix[mesh.modelo.Bones.Count];
            // A new array of absolute bone transforms is filled on every call, and only the entry
            // for this part's bone is used.
            mesh.modelo.CopyAbsoluteBoneTransformsTo(Transforms);

            // Applied in order: the SS rotation, the bone's absolute transform, the RC rotation
            // that includes the boss, then the move to boss position plus local offset.
            matTransformacion = rotacion_SS * Transforms[bone.Index] * rotacion_RC * Matrix.CreateTranslation(posicionBoss + posicionLocal);

            // Comprobmos si tengo alguna transformacion

            if (transformacionRC != null)
            {
                // Each transformation returns the angles used by the next matrix build.
                current_rotacion_RC = transformacionRC.update(elapsed);
            }

            if (transformacionSS != null)
            {
                current_rotacion_SS = transformacionSS.update(elapsed);
            }

            // Comprobamos si tengo movimiento

            if (movimiento != null)
            {
                // Movement changes posicionLocal in place through ref.
                movimiento.update(ref posicionLocal, elapsed);
            }

            


            // Actualizar armamento

            if (armamento != null)
            {
                // The weapon receives this frame's matrix by ref.
                armamento.update(elapsed, ref matTransformacion);
            }

            for (int wp = 0; wp < weaknesses.Count; wp++)
            {
                weaknesses[wp].update_color_impacto(elapsed);
                // Spheres are rebuilt from their fixed local offsets every frame so they follow
                // the part. Until the first update they sit at the boss position set in loadXML.
                Vector3.Transform(ref weaknesses[wp].posicion_inicial, ref matTransformacion, out weaknesses[wp].sphere.Center);
            }

            return Vida;
        }

        /// <summary>
        /// Sum of the remaining weak-spot life. It is 0 once every weak spot has been removed, or
        /// when the part never had any.
        /// </summary>
        public int Vida
        {
            get
            {
                int vida = 0;

                foreach (cWeakness weakness in weaknesses)
                {
                    vida += weakness.vida;
                }
                return vida;
            }
        }

        public void render()
        {
            for (int wp = 0; wp < weaknesses.Count; wp++)
            {
                weaknesses[wp].render();
            }
        }

       
        /// <summary>
        /// componenteName must already be set, because both the bone and the mesh box are looked up
        /// by that name.
        /// </summary>
        private void loadBones(Model modelo, string meshName)
        {
            //Cargar boneTransform a partir del nombre del bone.
            bone = modelo.Bones[componenteName];

            boneTransform = bone.Transform;

            bb = cGameParams.mManager.getMesh(meshName).getBoundingBox(componenteName);

            // Midpoint per axis: Min.X -20 and Max.X 60 give 20.
            posicionCentro.X = bb.Min.X + (bb.Max.X - bb.Min.X)/2;
            posicionCentro.Y = bb.Min.Y + (bb.Max.Y - bb.Min.Y)/2;
            posicionCentro.Z = bb.Min.Z + (bb.Max.Z - bb.Min.Z)/2;

           posicionLocal = Vector3.Zero;
        }

        /// <summary>
        /// Both properties return the same world point, the boss position plus the local offset.
        /// </summary>
        public Vector3 Posicion
        {
            get { return posicionBoss + posicionLocal; }
        }

        public Vector3 PosicionRenderizado
        {
            get { return posicionBoss + posicionLocal; }
        }

        public cTransformacion TransformacionRC
        {get{ return transformacionRC; }
        set{ transformacionRC = value; }
        }
        public cTransformacion TransformacionSS
        {
            get { return transformacionSS; }
            set {transformacionSS = value; }
        }

        public cMovimiento Movimiento
        {
            get { return movimiento; }
            set{ movimiento = value; }
        }

        public cArmamento Armamento
        {
            get { return armamento; }
            set{ armamento = value; }
        }

        /// <summary>
        /// Reads the part's name, its weak spots (elements named weaknes) and its boxes. The bone
        /// is resolved last because that step needs the name.
        /// </summary>
        public void loadXML(XmlElement nodo, Model modelo, Vector3 posicionBoss, string meshName)
        {
            this.posicionBoss = posicionBoss;

            //Cargar las weaknesses y las bounding box de la estructura

            componenteName = nodo.GetAttribute("name").ToString();
                   XmlNodeList nodesWeakness = nodo.GetElementsByTagName("weaknes");
            foreach (XmlElement actualNodeWeakness in nodesWeakness)
            {
                cWeakness weakness = new cWeakness();
                weakness.sphere = new BoundingSphere();
                // posicionRelativa holds three space-separated numbers in the shared culture.
                // update later transforms this offset by matTransformacion.
                string[] xyz = actualNodeWeakness.GetAttribute("posicionRelativa").ToString().Split(' ');
                weakness.posicion_inicial = new Vector3();
                weakness.posicion_inicial.X = float.Parse(xyz[0], cGameParams.floatParser);
                weakness.posicion_inicial.Y = float.Parse(xyz[1], cGameParams.floatParser);
                weakness.posicion_inicial.Z = float.Parse(xyz[2], cGameParams.floatParser);

                weakness.sphere.Center = posicionBoss;
                
                weakness.sphere.Radius = float.Parse(actualNodeWeakness.GetAttribute("radius"), cGameParams.floatParser);

                weakness.vida = int.Parse(actualNodeWeakness.GetAttribute("vida"));

                weakness.maya = cGameParams.mManager.getMesh("punto_debil");
                weakness.diffuseColor = Color.White.ToVector3();
                // Defaults to COLOR_FUSION. A color attribute of 1 or 2 picks the matching player
                // color, and any other number keeps the default.
                weakness.colorDisparo = ColorDisparo.COLOR_FUSION;
                if(actualNodeWeakness.HasAttribute("color"))
                {
                    switch (int.Parse(actualNodeWeakness.GetAttribute("color")))
                    {
                        case 0:
                            weakness.colorDisparo = ColorDisparo.COLOR_FUSION;
                            break;
                        case 1:
                            weakness.colorDisparo = ColorDisparo.COLOR_1;
                            break;
                        case 2:
                            weakness.colorDisparo = ColorDisparo.COLOR_2;
                            break;
                    }
                }

                // setColor turns the chosen color into the base tint that the hit flash later
                // restores.
                weakness.setColor();
                
                weaknesses.Add(weakness);
            }

            XmlNodeList nodesBoundingsBox = nodo.GetElementsByTagName("boundingbox");
            foreach (XmlElement actualNodeBoundingBox in nodesBoundingsBox)
            {
                BoundingBox boundBox = new BoundingBox();
                string[] xyz = actualNodeBoundingBox.GetAttribute("posicionRelativa").ToString().Split(' ');
                Vector3 posicion = new Vector3();
                posicion.X = float.Parse(xyz[0], cGameParams.floatParser);
                posicion.Y =  float.Parse(xyz[1], cGameParams.floatParser);
                posicion.Z = float.Parse(xyz[2], cGameParams.floatParser);
                float ancho = float.Parse(actualNodeBoundingBox.GetAttribute("ancho"), cGameParams.floatParser);
                float alto = float.Parse(actualNodeBoundingBox.GetAttribute("alto"), cGameParams.floatParser);

                // ancho spans X and alto spans Z around the centre, so centre X 10 with ancho 40
                // gives X from -10 to 30.
                boundBox.Max.X = posicion.X + ancho/2;
                boundBox.Max.Z = posicion.Z + alto/2;

                boundBox.Min.X = posicion.X - ancho / 2;
                boundBox.Min.Z = posicion.Z - alto / 2;

                estructura.Add(boundBox);
            }
            loadBones(modelo, meshName);
        }

    }
}
