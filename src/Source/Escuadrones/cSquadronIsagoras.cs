/*
 * Runs one squadron of enemy ships described in XML. loadXML turns a named scenario point into a
 * base position, places each ship at a formation slot around it and builds the ship's timed list
 * of actions (movement, transformation, weapons). update is called each frame and applies
 * collisions with colliding ENIs and active players. It then runs each living ship's current
 * action, advances to the next action when time runs out, drops ships that die or finish their
 * last action, and returns true once the list is empty. The collision methods let player shots and
 * ships test against the squadron, and render draws every ship with its rotation and hit color.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml;
using ProjectIsagoras.Source.Mayas;

namespace ProjectIsagoras.Source.Escuadrones
{
    class cSquadronIsagoras
    {
        /// <summary>
        /// Live ships; update removes ships as they die or finish their actions, so the squadron is
        /// done when this list is empty.
        /// </summary>
        public List<cShipIsagoras> ships;
        /// <summary>
        /// Appearance value read from the aparicion attribute, either a plain number or a marker
        /// plus an offset.
        /// </summary>
        public int aparicion;

        /// <summary>
        /// Base spawn point from getEscenarioPoint; each ship starts here plus its formation
        /// offset.
        /// </summary>
        private Vector3 posicion;

        /// <summary>
        /// When true, ships turn their yaw each frame to face the way they moved; set from the
        /// direccional attribute.
        /// </summary>
        private bool direccional = false;
        /// <summary>
        /// Reference direction (0, -1) in the XZ plane against which the movement direction is
        /// measured.
        /// </summary>
        private Vector2 down;
        private Vector2 direccion;

        public cSquadronIsagoras()
        {
            ships = new List<cShipIsagoras>();
            posicion = Vector3.Zero;
            direccion = Vector2.Zero;
            down = Vector2.Zero;
            down.Y = -1f;
        }
        //devuelve true si destruyen toda la escuadron
        public bool update(float elapsed)
        {
            bool destruida;
            // Ships are walked by index so removals can happen in place; RemoveAt followed by i--
            // makes the loop revisit the slot that now holds the next ship. An empty squadron
            // returns true at once.
            for (int i = 0; i < ships.Count; i++)
            {
                destruida = false;

                //Comprobar colision de ENIs (SOLO DE LOS QUE PUEDEN COLISIONAR)
                List<ENI.cENI> listacolision = cGameParams.eniManager.current_enis_Colisionables;
                // Contact with a colliding ENI passes damage far above any life, so the ship fails
                // this frame's life check.
                if (listacolision.Count > 0)
                {
                    foreach (ENI.cENI eni in listacolision)
                    {
                        if (ships[i].maya.EC.colision(ref ships[i].posicion, ref eni.mesh.EC, ref eni.posicion, ref eni.M_rotacion))
                        {
                            this.ships[i].meHanTocado(999999999); //mas que su vida
                        }
                    }
                }
                //Comprobar colision con player1 y player2
                if (cGameParams.player1.player_state != PlayerState.INACTIVO &&
                    ships[i].maya.EC.colision(ref ships[i].posicion, ref cGameParams.player1.mesh.EC, ref cGameParams.player1.posicion, ref ships[i].M_rotacion))
                {
                    // A player that is not INACTIVO and touches the ship is hit, and the ship
                    // takes 5 damage; each player is checked separately, so touching both costs
                    // the ship 10.
                    cGameParams.player1.meHanTocado();
                    ships[i].meHanTocado(5);
                }

                if (cGameParams.player2.player_state != PlayerState.INACTIVO &&
                    ships[i].maya.EC.colision(ref ships[i].posicion, ref cGameParams.player2.mesh.EC, ref cGameParams.player2.posicion, ref ships[i].M_rotacion))
                {
                    cGameParams.player2.meHanTocado();
                    ships[i].meHanTocado(5);
                }


                // j is the action index at the start of the frame; an index advanced below takes
                // effect on the next frame.
                int j = ships[i].currentAccion;
                    // The life check comes after all collisions, so a ship killed by contact this
                    // frame runs no action and is removed.
                    if (ships[i].life>0)
                    {
                        bool compute_matrix = false;

                        if (ships[i].acciones[j].transformacion != null)
                        {
                            // The transformation changes the rotation angles in place, which is
                            // why the matrix must be rebuilt.
                            ships[i].acciones[j].transformacion.update(ref ships[i].rotacion, elapsed);
                            compute_matrix = true;
                        }

                        if (ships[i].acciones[ships[i].currentAccion].movimiento != null)
                        {
                            if (direccional)
                            {
                                // The direction is the change in X and Z across this frame's
                                // movement step, read before and after the call.
                                direccion.X = ships[i].posicion.X;
                                direccion.Y = ships[i].posicion.Z;

                                ships[i].acciones[j].movimiento.update(ref ships[i].posicion, elapsed);

                                direccion.X = ships[i].posicion.X - direccion.X;
                                direccion.Y = ships[i].posicion.Z - direccion.Y;

                                // Yaw is the angle between the move direction and (0, -1), made
                                // negative when the ship moved toward +X. Example: a step of +10
                                // on X normalizes to (1, 0), the dot is 0, and acos gives pi/2,
                                // which the sign turns into -pi/2; a step of +10 on Z gives (0,
                                // 1), a dot of -1 and a yaw of pi.
                                float verticalProjection = Vector2.Dot(Vector2.Normalize(direccion), down);
                                float angle = (float)Math.Acos(verticalProjection);
                                float newRotacion = ((direccion.X - down.X > 0) ? -1 : 1) * angle;

                                // A ship that did not move this frame keeps its own yaw instead
                                // of taking NaN.
                                if (float.IsNaN(newRotacion)) newRotacion = ships[i].rotacion.Y;
                                
                                ships[i].rotacion.Y = newRotacion;

                                compute_matrix = true;
                            }
                            else
                            { 
                                ships[i].acciones[j].movimiento.update(ref ships[i].posicion, elapsed);
                            }
                        }

                        if (compute_matrix)
                        {
                            // The rebuild runs only when rotation changed. The order here is
                            // Z*Y*X, the same as the initial matrix built in loadXML.
                            ships[i].M_rotacion = Matrix.CreateRotationZ(ships[i].rotacion.Z) * Matrix.CreateRotationY(ships[i].rotacion.Y) * Matrix.CreateRotationX(ships[i].rotacion.X);                        
                        }

                        // Weapons fire from the ship's updated position and rotation.
                        if (ships[i].acciones[j].armamento != null)
                        {
                            ships[i].acciones[j].armamento.update(elapsed, ref ships[i].posicion, ref ships[i].M_rotacion);
                        }

                        // Only ships flagged enImpacto advance their hit color.
                        if (ships[i].enImpacto)
                        {
                            ships[i].update_color_impacto(elapsed);
                        }
                        
                        // Each action's own time counts down, and at zero or less the ship moves
                        // to the next action. Example: a time of 2.0 at 0.5 per frame lasts four
                        // frames. Running past the last action removes the ship, the same as
                        // destruction.
                        ships[i].acciones[j].time -= elapsed;
                        if (ships[i].acciones[j].time <= 0)
                        {
                            ships[i].currentAccion++;
                            if (ships[i].currentAccion >= ships[i].acciones.Length)
                            {                                
                                destruida = true;
                            }

                        }
                    }
                    else
                    {
                        destruida = true;
                    }

                    if (destruida)
                    {
                        ships.RemoveAt(i);
                        i--;
                    }
                
            }

            // True when every ship is gone, whether killed or finished.
            return (ships.Count <= 0);
        }
        public void render()
        {
            // The mesh position is set from the ship just before the mesh is drawn with that
            // ship's rotation and color.
            foreach (cShipIsagoras ship in ships)
            {
                ship.maya.pos = ship.posicion;
                ship.maya.render(ref ship.M_rotacion, ref ship.diffuseColor);
            }
        }
        //Comprueba las colisiones con la nave del player

        public bool collisionCheck(ref BoundingSphere sphere)
        {
            // The collisionCheck overloads report whether any ship's collision structure, at its
            // position and rotation, touches the sphere, box or other structure; they apply no
            // damage and stop at the first hit.
            foreach (cShipIsagoras ship in ships)
                if (ship.maya.EC.colision(ref ship.posicion, ref sphere, ref ship.M_rotacion))
                    return true;
            return false;
        }
        public bool collisionCheck(ref BoundingBox box)
        {
            foreach (cShipIsagoras ship in ships)
                if (ship.maya.EC.colision(ref ship.posicion, ref box, ref ship.M_rotacion))
                    return true;
            return false;
        }
        public bool collisionCheck(ref cEstructuraColision EC, ref Vector3 posicionEC)
        {
            foreach (cShipIsagoras ship in ships)
                if (ship.maya.EC.colision(ref ship.posicion, ref EC, ref posicionEC, ref ship.M_rotacion))
                    return true;
            return false;
        }
        /// <summary>
        /// Damages and reports only the first ship the sphere touches, crediting num_player.
        /// </summary>
        public bool collisionDisparo(int poder, int num_player, ref BoundingSphere sphere)
        {
            foreach (cShipIsagoras ship in ships)
            {
                if (ship.maya.EC.colision(ref ship.posicion, ref sphere, ref ship.M_rotacion))
                {
                    ship.meHanTocado(poder,num_player);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same as the sphere version, but with a box and without a player number.
        /// </summary>
        public bool collisionDisparo(int poder, ref BoundingBox box)
        {
            foreach (cShipIsagoras ship in ships)
            {
                if (ship.maya.EC.colision(ref ship.posicion, ref box, ref ship.M_rotacion))
                {
                    ship.meHanTocado(poder);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Damages every ship inside the box, but only ships still alive after the hit count as an
        /// impact; among those, impacto is the position with the smallest Z. Example: surviving
        /// ships at Z 900 and Z 400 give impacto at Z 400; if the Z 400 ship dies, Z 900 is kept.
        /// </summary>
        public bool collisionDisparoNoDestructivo(int poder, int num_player, ref BoundingBox box, out Vector3? impacto)
        {
            bool hay_colision = false;
            impacto = null;
            foreach (cShipIsagoras ship in ships)
            {
                if (ship.maya.EC.colision(ref ship.posicion, ref box, ref ship.M_rotacion))
                {
                    ship.meHanTocado(poder, num_player);
                    if (ship.life > 0)
                    {
                        if (impacto == null)
                        {
                            impacto = ship.posicion;
                        }
                        else
                        {
                            if (ship.posicion.Z < impacto.Value.Z)
                            {
                                impacto = ship.posicion;
                            }
                        }

                        hay_colision = true;
                    }
                }
            }
            return hay_colision;
        }

        private void getEscenarioPoint(ref Vector3 posicion,string pos_referencia)
        {
            String[] spliteado = pos_referencia.Split('_');
            bool sumar = false;

            switch (spliteado[0])
            {
                case "ARR":
                    posicion.Z += 5000;
                    sumar = true;

                    break;
                case "AB":
                    
                    posicion.Z -= 4000;
                    sumar = true;

                    break;
            }

            if (sumar)
            {
                switch (spliteado[1])
                {
                    case "1":

                        posicion.X += 1700;

                        break;
                    case "2":
                        posicion.X += 600;

                        break;
                    case "3":
                        posicion.X -= 600;

                        break;
                    case "4":
                        posicion.X -= 1700;

                        break;
                }
            }
            else
            {
                switch (spliteado[0])
                {
                    case "I":
                        posicion.X += 5000;

                        break;
                    case "D":

                        posicion.X -= 5000;

                        break;
                }

                switch (spliteado[1])
                {
                    case "1":
                        posicion.Z += 500;

                        break;
                    case "2":

                        posicion.Z -= 500;

                        break;
                }
            }

            // An optional third part moves Y by 2000 or 5000 up or down; unknown values leave Y as
            // it is.
            if (spliteado.Length == 3)
                switch (spliteado[2])
                {
                    case "UP":
                        posicion.Y += 2000;
                        break;
                    case "UP2":
                        posicion.Y += 5000;
                        break;
                    case "DOWN":
                        posicion.Y -= 2000;
                        break;
                    case "DOWN2":
                        posicion.Y -= 5000;
                        break;

                }
        }

        /// <summary>
        /// Builds the squadron from its XML element. marcadores resolves named appearance markers,
        /// and lifes gives the default life for each mesh name. Ships and their actions are read in
        /// document order, so the first accion listed is the first in the ship's list.
        /// </summary>
        public void loadXML(XmlElement nodo, Dictionary<String,int> marcadores,Dictionary<String,int> lifes)
        {            
            //Aparición Squadron
            // The "marker+offset" form counts from a named marker. Example: if marcadores["M"] is
            // 100, "M+20" gives 120. A plain number is parsed as is.
            String[] parts = nodo.GetAttribute("aparicion").Split('+');
            if (parts.Length > 1)
            {
                aparicion = marcadores[parts[0]] + int.Parse(parts[1]);
            }
            else
            {
                aparicion = int.Parse(nodo.GetAttribute("aparicion"));
            }
            this.getEscenarioPoint(ref posicion,nodo.GetAttribute("posicion_aparicion"));
            // direccional stays false unless the attribute is exactly yes.
            if (nodo.HasAttribute("direccional")) 
            {
                this.direccional = (nodo.GetAttribute("direccional") == "yes");
            }
                    

            // Formation spacing defaults to 300 units when the attribute is missing.
            float distancia_entre_naves = 300;
            if (nodo.HasAttribute("distancia_entre_naves"))
            {
                distancia_entre_naves = float.Parse(nodo.GetAttribute("distancia_entre_naves"), cGameParams.floatParser);
            }
            XmlNodeList escuadron = nodo.GetElementsByTagName("ship");

            cShipIsagoras ship;
            XmlElement shipXML;

            String[] rot_inicial_cache;
            String pos_escuadron;
            int num_acciones;
            XmlNodeList acciones;
            cShipIsagoras.cAccionSquadron[] acciones_xml;
            XmlNodeList elementos;
            


            //Leemos todas las naves de la escuadron para correctamente situarlas en sus posiciones.
            foreach (XmlElement se in escuadron)
            {
                shipXML = se;
                ship = new cShipIsagoras();
                // The maya attribute names the mesh in the manager's list; the same name keys the
                // default life and is passed to the weapon load.
                ship.maya = cGameParams.mManager.list_meshes[shipXML.GetAttribute("maya")];

                if (shipXML.HasAttribute("life"))
                {
                    ship.life = int.Parse(shipXML.GetAttribute("life"));
                }
                else
                {
                    // Without an explicit life attribute, the ship takes the default for its mesh
                    // name from lifes.
                    ship.life = lifes[shipXML.GetAttribute("maya")];
                }

                ship.diffuseColor = Vector3.One;
                ship.posicion = Vector3.Zero;   //para que no moleste
                // Every ship starts at the squadron's base position and is then moved to its
                // formation slot.
                ship.posicion.X = this.posicion.X;
                ship.posicion.Y = this.posicion.Y;
                ship.posicion.Z = this.posicion.Z;
                ship.rotacion = Vector3.Zero;

                if (shipXML.HasAttribute("rotacion_inicial"))
                {
                    rot_inicial_cache = shipXML.GetAttribute("rotacion_inicial").Split(' ');
                    // Angles come in degrees as three space-separated values and are stored in
                    // radians; M_rotacion is only built here when rotacion_inicial exists.
                    ship.rotacion.X = MathHelper.ToRadians(float.Parse(rot_inicial_cache[0], cGameParams.floatParser));
                    ship.rotacion.Y = MathHelper.ToRadians(float.Parse(rot_inicial_cache[1], cGameParams.floatParser));
                    ship.rotacion.Z = MathHelper.ToRadians(float.Parse(rot_inicial_cache[2], cGameParams.floatParser));
                    ship.M_rotacion = Matrix.CreateRotationZ(ship.rotacion.Z) * Matrix.CreateRotationY(ship.rotacion.Y) * Matrix.CreateRotationX(ship.rotacion.X);
                }

                pos_escuadron = shipXML.GetAttribute("posicion_escuadron");
                switch (pos_escuadron)
                {
                    case "I_C":
                        ship.posicion.X += distancia_entre_naves;
                        break;
                    case "D_C":
                        ship.posicion.X -= distancia_entre_naves;
                        break;
                    case "C_ARR":
                        ship.posicion.Z += distancia_entre_naves;
                        break;
                    case "C_AB":
                        ship.posicion.Z -= distancia_entre_naves;
                        break;
                    case "I_ARR":
                        ship.posicion.Z += distancia_entre_naves;
                        ship.posicion.X += distancia_entre_naves;
                        break;
                    case "I_AB":
                        ship.posicion.Z -= distancia_entre_naves;
                        ship.posicion.X += distancia_entre_naves;
                        break;
                    case "D_ARR":
                        ship.posicion.Z += distancia_entre_naves;
                        ship.posicion.X -= distancia_entre_naves;
                        break;
                    case "D_AB":
                        ship.posicion.Z -= distancia_entre_naves;
                        ship.posicion.X -= distancia_entre_naves;                        
                        break;
                }

                // big is set only when the attribute is present, and only yes makes it true.
                if (shipXML.HasAttribute("big"))
                {
                    ship.big = (shipXML.GetAttribute("big") == "yes");
                }             

                
                //***************** Leemos la acción ***********
                num_acciones = 0;
                acciones = shipXML.GetElementsByTagName("accion");
                // One entry per accion element found under the ship, filled in order.
                acciones_xml = new cShipIsagoras.cAccionSquadron[acciones.Count];

                foreach (XmlElement accion in acciones)            //Creamos todas las acciones
                {
                    acciones_xml[num_acciones].time = float.Parse(accion.GetAttribute("time"), cGameParams.floatParser);
                    
                    elementos = accion.GetElementsByTagName("movimientoCurve");
                    if (elementos.Count > 0)
                    {
                        acciones_xml[num_acciones].movimiento = new cMovimientoCurve();
                        acciones_xml[num_acciones].movimiento.loadXML((XmlElement)elementos[0]);
                    }

                    // Checked after movimientoCurve, so if both are present the directional
                    // movement replaces the curve.
                    elementos = accion.GetElementsByTagName("movimientoDireccional");
                    if (elementos.Count > 0)
                    {
                        acciones_xml[num_acciones].movimiento = new cMovimientoDireccional();
                        acciones_xml[num_acciones].movimiento.loadXML((XmlElement)elementos[0]);
                    }

                    elementos = accion.GetElementsByTagName("armamento");
                    if (elementos.Count > 0)
                    {
                        acciones_xml[num_acciones].armamento = new cArmamento();
                        acciones_xml[num_acciones].armamento.loadXML((XmlElement)elementos[0], shipXML.GetAttribute("maya"));
                    }



                    elementos = accion.GetElementsByTagName("transformacionVueltas");
                    if (elementos.Count > 0)
                    {
                        acciones_xml[num_acciones].transformacion = new Boss.cTransformacionVueltas();
                        acciones_xml[num_acciones].transformacion.loadXml((XmlElement)elementos[0]);
                    }

                    // Transformations are checked in the order Vueltas, Rotacion, Lineal, so a
                    // later kind present in the same action replaces an earlier one.
                    elementos = accion.GetElementsByTagName("transformacionRotacion");
                    if (elementos.Count > 0)
                    {
                        acciones_xml[num_acciones].transformacion = new Boss.cTransformacionRotacion();
                        acciones_xml[num_acciones].transformacion.loadXml((XmlElement)elementos[0]);
                    }

                    elementos = accion.GetElementsByTagName("transformacionLineal");
                    if (elementos.Count > 0)
                    {
                        acciones_xml[num_acciones].transformacion = new Boss.cTransformacionLineal();
                        acciones_xml[num_acciones].transformacion.loadXml((XmlElement)elementos[0]);
                    }

                    

                    num_acciones++;
                }
                // The finished array becomes the ship's action list, which update plays in
                // document order.
                ship.acciones = acciones_xml;
                ships.Add(ship);
            }                     
            
        }
    }
}
