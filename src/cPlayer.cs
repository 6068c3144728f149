/*
 * Models one player's ship: its position and tilt, lives, continues, score, special-attack units
 * and weapon settings. load reads tuning values from an XML element and takes the mesh, entry
 * curve, invulnerability curve and engine-trail emitter from cGameParams, so it must run before
 * update or render. reset, reset_to_level and setPlayer restore state at the start of a match, a
 * level or a join. Each frame, update reads the gamepad in NORMAL or INVULNERABLE to move, fire
 * and trigger specials, then pushes the ship back from the scene margins and checks enemy and boss
 * hits; in APARECIENDO it follows the entry curve instead. meHanTocado spends lives, then
 * continues, and finally sets the player INACTIVO, saves the score and may end the match.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ProjectIsagoras.Source.Estados;
using System.Xml;
using ProjectIsagoras.Source.ParticleSystem;
using ProjectIsagoras.Source;


namespace ProjectIsagoras {
    /// <summary>
    /// One player's ship; meHanTocado reads the partner through cGameParams.player1 and
    /// cGameParams.player2 to share the fusion shot or end the match.
    /// </summary>
    class cPlayer {

        /// <summary>
        /// update changes X and Z from the sticks; in APARECIENDO the entry curve writes it through
        /// a ref argument.
        /// </summary>
        public Vector3 posicion;
        /// <summary>
        /// Off-screen spawn point set by reset_posicion; the ship also returns here after losing a
        /// continue or going inactive.
        /// </summary>
        public Vector3 posicion_origen;
        private Vector3 posicion_aparicion;
        public PlayerState player_state;
        public PlayerIndex player_index;
        public TipoControl tipo_control;
        public ColorDisparo color_disparo;
        private TexturaProyectil textura_proyectil;

        /// <summary>
        /// Lives left before a continue is spent; a hit with 0 lives left uses a continue instead.
        /// </summary>
        public int vidas;
        public int continues;
        private int puntos = 0; 
        /// <summary>
        /// Each KAME or BULLET activation subtracts one; reloaded from the difficulty table by
        /// reset and when a continue is used.
        /// </summary>
        public int UnidadesAtaquesEspeciales;

        public string name;
        /// <summary>
        /// Time accumulated while a fire input is held; a pair of shots leaves once it exceeds
        /// speed_between_fire, then it returns to 0. With speed_between_fire 0.2 and elapsed 0.016
        /// the first pair leaves on the 13th frame (0.208 &gt; 0.2). It is not cleared when fire is
        /// released.
        /// </summary>
        private float last_elapsed;
        private float speed_between_fire;
        private float speed_fire;

        /// <summary>
        /// Damage passed with every projectile; switched between fuerza_debil and fuerza_fuerte by
        /// the setDisparo methods.
        /// </summary>
        private int fuerza;
        private int fuerza_debil;
        private int fuerza_fuerte;
        /// <summary>
        /// Set in a frame when any horizontal stick input passes the dead zone and cleared at the
        /// end of update; while false, the tilt eases back toward zero.
        /// </summary>
        private bool giro;
        /// <summary>
        /// Two tilt angles in degrees: index 0 changes by twice the stick value and index 1 by the
        /// stick value. render converts both to radians and passes them in swapped order.
        /// </summary>
        private float[] rotacion_personaje;
        private float[] rotacion_render;
        /// <summary>
        /// Dead-zone threshold shared by both sticks and both triggers.
        /// </summary>
        private float sensibilidad_stick;
        /// <summary>
        /// Seconds of invulnerability, compared against currentTime.
        /// </summary>
        private float invulnerable_time;
        private float speed;

        private float currentTime;
        /// <summary>
        /// 1 or 2; selects spawn side, entry curve and weak-shot colour.
        /// </summary>
        private int num_player;
        /// <summary>
        /// Inner box; while the ship is fully inside it, the margin push-back is skipped.
        /// </summary>
        private BoundingBox caja_seguridad_escena;
        public cMesh mesh;
        /// <summary>
        /// Taken from the mesh in load; its center follows posicion and its radius sets the
        /// push-back distance and the engine-trail offset.
        /// </summary>
        private BoundingSphere sphere = new BoundingSphere();
        cParticleEmitter emisor_motor;
        cMovimientoCurve movimiento;
        /// <summary>
        /// Sampled at currentTime to set the red and green of colorDifuso during invulnerability.
        /// </summary>
        private Curve curva_invulnerabilidad;

        /// <summary>
        /// Tint passed to render_player; white (1,1,1) outside invulnerability.
        /// </summary>
        private Vector3 colorDifuso;



        /// <summary>
        /// Sets only defaults; the mesh, curves and emitter stay null until load runs. The ship
        /// starts in APARECIENDO with two-hand controls.
        /// </summary>
        public cPlayer(int num_player, PlayerIndex player_index) {

            posicion_origen = Vector3.Zero;
            posicion = Vector3.Zero;

            this.num_player = num_player;
            this.player_index = player_index;

            tipo_control = TipoControl.TWO_HANDS;
            player_state = PlayerState.APARECIENDO;

            // Spans ±800 on X and Z and ±500 on Y around the origin.
            caja_seguridad_escena = new BoundingBox();
            caja_seguridad_escena.Min = new Vector3(-800, -500, -800);
            caja_seguridad_escena.Max = new Vector3(800, 500, 800);


            colorDifuso = Vector3.One;
            rotacion_personaje = new float[2];
            rotacion_render = new float[2];




        }

        /// <summary>
        /// Int32.Parse and float.Parse throw when an attribute is missing or malformed, since
        /// GetAttribute returns an empty string for a missing attribute. Floats use
        /// cGameParams.floatParser as the format provider.
        /// </summary>
        public void load(XmlElement nodo) {

            this.fuerza_fuerte = Int32.Parse(nodo.GetAttribute("fuerza_fuerte"));
            this.fuerza_debil = Int32.Parse(nodo.GetAttribute("fuerza_debil"));
            // A freshly loaded player starts with the strong damage value.
            this.fuerza = this.fuerza_fuerte;

            this.speed_fire = float.Parse(nodo.GetAttribute("speed_fire"), cGameParams.floatParser);
            this.speed_between_fire = float.Parse(nodo.GetAttribute("speed_between_fire"), cGameParams.floatParser);

            this.sensibilidad_stick = float.Parse(nodo.GetAttribute("sensibilidad_stick"), cGameParams.floatParser);
            this.invulnerable_time = float.Parse(nodo.GetAttribute("invulnerable_time"), cGameParams.floatParser);
            this.speed = float.Parse(nodo.GetAttribute("speed"), cGameParams.floatParser);
            // The trail uses the estelaMotor configuration and its particle rate from the
            // attribute "paticulas_cola_seg"; update later sets its rate and position each frame.
            this.emisor_motor = new cParticleEmitter(cGameParams.particleManager.configuraciones.estelaMotor, float.Parse(nodo.GetAttribute("paticulas_cola_seg"), cGameParams.floatParser), Vector3.Zero);

            this.mesh = cGameParams.mManager.getMesh(nodo.GetAttribute("mesh"));



            // Player 1 gets one entry curve; any other number gets the second.
            if (num_player == 1) {
                movimiento = new cMovimientoCurve(cGameParams.curveManager.getShipMovementType("aparece_isagoras_01"));
            }
            else {
                movimiento = new cMovimientoCurve(cGameParams.curveManager.getShipMovementType("aparece_isagoras_02"));
            }

            // BoundingSphere is a struct, so moving Center in update changes only this copy.
            this.sphere = this.mesh.getSphere();

            // INICIALIZAR LA CURVA QUE SE USA PARA LA INVULNERABILIDAD!!!
            this.curva_invulnerabilidad = cGameParams.curveManager.getCurve(CurveType.INVULNERABILIDAD_ISAGORAS);




        }

        /// <summary>
        /// Player 1 spawns on the +X side and player 2 on -X, both high on Y (2000) and back on Z
        /// (-1200); posicion starts there so the entry curve begins off screen. Tilt is zeroed.
        /// </summary>
        public void reset_posicion() {
            if (num_player == 1) {
                this.posicion_aparicion.X = 850;
                this.posicion_origen.X = 3000;
            }
            else {
                this.posicion_aparicion.X = -850;
                this.posicion_origen.X = -3000;
            }
            this.posicion_aparicion.Y = 0;
            this.posicion_aparicion.Z = -400;
            this.posicion_origen.Y = 2000;
            this.posicion_origen.Z = -1200;


            this.posicion = this.posicion_origen;
            this.rotacion_personaje[0] = 0;
            this.rotacion_personaje[1] = 0;


        }

        /// <summary>
        /// Used between levels: lives, continues and score are kept, and an INACTIVO player stays
        /// inactive while the others re-enter.
        /// </summary>
        public void reset_to_level() {
            this.reset_posicion();

            if (this.player_state != PlayerState.INACTIVO) {
                this.player_state = PlayerState.APARECIENDO;
            }

            // Selects the fusion shot; vibration strength 0 turns both motors off.
            this.setDisparoFuerte(0f);
            last_elapsed = 0f;
            // The shared KAME state is cleared as well.
            cGameParams.kame.reset();
        }

        /// <summary>
        /// Starts a new match: score to 0, and lives, continues and special units taken from the
        /// difficulty table indexed by the current difficulty.
        /// </summary>
        public void reset() {
            this.reset_posicion();

            this.puntos = 0;
            this.fuerza = this.fuerza_fuerte;

            cDifficultData datos = cGameParams.difficultData.dif_datas[cGameParams.estado_partida.dificultad];

            this.vidas = datos.vidas;
            this.continues = datos.continues;
            this.UnidadesAtaquesEspeciales = datos.UnidadesAtaquesEspeciales;

            this.player_state = PlayerState.APARECIENDO;
            
            // Player 2 begins each match inactive until it joins.
            if(num_player == 2) this.player_state = PlayerState.INACTIVO;

            // The int 0 converts to float, so this calls the overload that also stops vibration.
            this.setDisparoFuerte(0);
            last_elapsed = 0;
        }

        public int Puntos {
            get { return this.puntos; }
        }

        /// <summary>
        /// NORMAL adds 1 and HARD adds 2; any other difficulty leaves the score unchanged.
        /// </summary>
        public void incrementar_puntos() {
            switch (cGameParams.estado_partida.dificultad) {
                case (DificultadType.NORMAL):
                    this.puntos += 1;
                    break;
                case (DificultadType.HARD):
                    this.puntos += 2;
                    break;
            }
        }

        /// <summary>
        /// The three listed states reset the tint to white; INVULNERABLE keeps the current
        /// colorDifuso.
        /// </summary>
        public void setPlayerState(PlayerState estado) {
            this.player_state = estado;

            switch (estado) {
                case PlayerState.NORMAL:
                    this.colorDifuso = Vector3.One;
                    break;
                case PlayerState.APARECIENDO:
                    this.colorDifuso = Vector3.One;
                    break;
                case PlayerState.INACTIVO:
                    this.colorDifuso = Vector3.One;
                    break;
            }
        }

        /// <summary>
        /// Runs once per frame with elapsed time in seconds. Input, collisions and invulnerability
        /// run only in NORMAL or INVULNERABLE, the entry curve only in APARECIENDO; the debug print
        /// and trail update at the end run in every state.
        /// </summary>
        public void update(float elapsed) {

            if ((player_state == PlayerState.NORMAL) || (player_state == PlayerState.INVULNERABLE)) {

                // Distance covered at full stick deflection this frame: speed 400 and elapsed
                // 0.016 give 6.4 units with axis 1.0.
                float var_speed = this.speed * elapsed;
                GamePadState gamepad1 = GamePad.GetState(this.player_index);
                // comprobar GAMEPAD DISCONECTED
                if (gamepad1.IsConnected == false && cGameParams.estado_partida.estado_actual != PlayState.GAMEPAD_DISCONNECTED) {
                    cGameParams.estado_partida.setEstado(PlayState.GAMEPAD_DISCONNECTED);
                }

                // Aqui manejo el cursor
                if (tipo_control == TipoControl.TWO_HANDS) {
                    // A positive stick X lowers posicion.X because the value is subtracted. The
                    // left stick wins over the right through else-if. Tilt grows only while index
                    // 0 is below 25, so at full deflection it stops after passing 25 (24 becomes
                    // 26).
                    if (gamepad1.ThumbSticks.Left.X > this.sensibilidad_stick) {
                        this.giro = true;
                        float axisX = gamepad1.ThumbSticks.Left.X;
                        // Actualizo la posicion del player
                        this.posicion.X -= var_speed * axisX;
                        // Rotacion
                        if (this.rotacion_personaje[0] < 25) {
                            this.rotacion_personaje[0] += 2 * axisX;
                            this.rotacion_personaje[1] += axisX;
                        }
                    }

                    else if (gamepad1.ThumbSticks.Right.X > this.sensibilidad_stick) {
                        this.giro = true;
                        float axisX = gamepad1.ThumbSticks.Right.X;
                        // Actualizo la posicion del player
                        this.posicion.X -= var_speed * axisX;
                        // Rotacion
                        if (this.rotacion_personaje[0] < 25) {
                            this.rotacion_personaje[0] += 2 * axisX;
                            this.rotacion_personaje[1] += axisX;
                        }
                    }

                    if (gamepad1.ThumbSticks.Left.X < -this.sensibilidad_stick) {
                        this.giro = true;
                        float axisX = gamepad1.ThumbSticks.Left.X;
                        // Actualizo la posicion del player
                        this.posicion.X -= var_speed * axisX;
                        // Rotacion
                        if (this.rotacion_personaje[0] > -25) {
                            this.rotacion_personaje[0] += 2 * axisX;
                            this.rotacion_personaje[1] += axisX;
                        }
                    }
                    else if (gamepad1.ThumbSticks.Right.X < -this.sensibilidad_stick) {
                        this.giro = true;
                        float axisX = gamepad1.ThumbSticks.Right.X;
                        // Actualizo la posicion del player
                        this.posicion.X -= var_speed * axisX;
                        // Rotacion
                        if (this.rotacion_personaje[0] > -25) {
                            this.rotacion_personaje[0] += 2 * axisX;
                            this.rotacion_personaje[1] += axisX;
                        }
                    }

                    // Stick up moves the ship forward along +Z.
                    if (gamepad1.ThumbSticks.Left.Y > this.sensibilidad_stick) {
                        this.posicion.Z += var_speed * gamepad1.ThumbSticks.Left.Y;
                    }
                    else if (gamepad1.ThumbSticks.Right.Y > this.sensibilidad_stick) {
                        this.posicion.Z += var_speed * gamepad1.ThumbSticks.Right.Y;
                    }

                    if (gamepad1.ThumbSticks.Left.Y < -this.sensibilidad_stick) {
                        this.posicion.Z += var_speed * gamepad1.ThumbSticks.Left.Y;
                    }
                    else if (gamepad1.ThumbSticks.Right.Y < -this.sensibilidad_stick) {
                        this.posicion.Z += var_speed * gamepad1.ThumbSticks.Right.Y;
                    }


                    // In two-hand mode fire comes from any face button, either trigger past the
                    // dead zone, or Space.
                    if (gamepad1.Buttons.A == ButtonState.Pressed || gamepad1.Buttons.B == ButtonState.Pressed || gamepad1.Buttons.X == ButtonState.Pressed || gamepad1.Buttons.Y == ButtonState.Pressed ||
                        gamepad1.Triggers.Right > this.sensibilidad_stick || gamepad1.Triggers.Left > this.sensibilidad_stick || Keyboard.GetState().IsKeyDown(Keys.Space)) {

                        last_elapsed += elapsed;

                        if (last_elapsed > this.speed_between_fire) {
                            last_elapsed = 0f;
                            // Two shots leave 25 units to each side on X and 100 ahead on Z,
                            // moving along +Z; the sound plays only when the first one is
                            // accepted, the second is added regardless.
                            if (cGameParams.disparos.addProyectilPlayer(posicion + new Vector3(-25, 0, 100), Vector3.UnitZ, textura_proyectil, color_disparo, this.speed_fire, this.fuerza, this.num_player)) {
                                cGameParams.Sounds.PlaySound("fire");
                            }

                            cGameParams.disparos.addProyectilPlayer(posicion + new Vector3(25, 0, 100), Vector3.UnitZ, textura_proyectil, color_disparo, this.speed_fire, this.fuerza, this.num_player);
                        }
                    }

                    // Specials need at least one unit and the NORMAL state. KAME is checked first;
                    // BULLET only when KAME was not pressed, so one check spends one unit.
                    if (this.UnidadesAtaquesEspeciales > 0 && cGameParams.estado_partida.estado_actual == PlayState.NORMAL) {
                        if (Keyboard.GetState().IsKeyDown(Keys.K) || gamepad1.Buttons.RightShoulder == ButtonState.Pressed) {
                            cGameParams.kame.activeKame(num_player, this.player_index);
                            cGameParams.estado_partida.setEstado(PlayState.KAME);
                            this.UnidadesAtaquesEspeciales -= 1;
                            // Becoming INVULNERABLE skips enemy and boss hits; the blink countdown
                            // starts once the match is back in NORMAL.
                            this.player_state = PlayerState.INVULNERABLE;

                        }

                        else if (Keyboard.GetState().IsKeyDown(Keys.B) || gamepad1.Buttons.LeftShoulder == ButtonState.Pressed) {
                            //activar el especial nivel BULLET
                            cGameParams.estado_partida.setEstado(PlayState.BULLET);
                            this.UnidadesAtaquesEspeciales -= 1;
                        }



                    }
                    // Start leaves the match for the menu.
                    if (gamepad1.Buttons.Start == ButtonState.Pressed) {
                        cGameParams.estado_juego.setEstado(GameState.MENU);
                    }

                }

                else if (tipo_control == TipoControl.ONE_HAND) {

                    if (gamepad1.ThumbSticks.Left.X > this.sensibilidad_stick) {
                        this.giro = true;
                        float axisX = gamepad1.ThumbSticks.Left.X;
                        // Actualizo la posicion del player
                        this.posicion.X -= var_speed * axisX;
                        // Rotacion
                        if (this.rotacion_personaje[0] < 25) {
                            this.rotacion_personaje[0] += 2 * axisX;
                            this.rotacion_personaje[1] += axisX;
                        }
                    }

                    else if (gamepad1.ThumbSticks.Right.X > this.sensibilidad_stick) {
                        this.giro = true;
                        float axisX = gamepad1.ThumbSticks.Right.X;
                        // Actualizo la posicion del player
                        this.posicion.X -= var_speed * axisX;
                        // Rotacion
                        if (this.rotacion_personaje[0] < 25) {
                            this.rotacion_personaje[0] += 2 * axisX;
                            this.rotacion_personaje[1] += axisX;
                        }
                    }

                    if (gamepad1.ThumbSticks.Left.X < -this.sensibilidad_stick) {
                        this.giro = true;
                        float axisX = gamepad1.ThumbSticks.Left.X;
                        // Actualizo la posicion del player
                        this.posicion.X -= var_speed * axisX;
                        // Rotacion
                        if (this.rotacion_personaje[0] > -25) {
                            this.rotacion_personaje[0] += 2 * axisX;
                            this.rotacion_personaje[1] += axisX;
                        }
                    }
                    else if (gamepad1.ThumbSticks.Right.X < -this.sensibilidad_stick) {
                        this.giro = true;
                        float axisX = gamepad1.ThumbSticks.Right.X;
                        // Actualizo la posicion del player
                        this.posicion.X -= var_speed * axisX;
                        // Rotacion
                        if (this.rotacion_personaje[0] > -25) {
                            this.rotacion_personaje[0] += 2 * axisX;
                            this.rotacion_personaje[1] += axisX;
                        }
                    }

                    if (gamepad1.ThumbSticks.Left.Y > this.sensibilidad_stick) {
                        this.posicion.Z += var_speed * gamepad1.ThumbSticks.Left.Y;
                    }
                    else if (gamepad1.ThumbSticks.Right.Y > this.sensibilidad_stick) {
                        this.posicion.Z += var_speed * gamepad1.ThumbSticks.Right.Y;
                    }

                    if (gamepad1.ThumbSticks.Left.Y < -this.sensibilidad_stick) {
                        this.posicion.Z += var_speed * gamepad1.ThumbSticks.Left.Y;
                    }
                    else if (gamepad1.ThumbSticks.Right.Y < -this.sensibilidad_stick) {
                        this.posicion.Z += var_speed * gamepad1.ThumbSticks.Right.Y;
                    }

                    if (gamepad1.Triggers.Right > this.sensibilidad_stick || gamepad1.Triggers.Left > this.sensibilidad_stick
                        || Keyboard.GetState().IsKeyDown(Keys.Space)) {

                        last_elapsed += elapsed;

                        if (last_elapsed > this.speed_between_fire) {
                            last_elapsed = 0f;
                            if (cGameParams.disparos.addProyectilPlayer(posicion + new Vector3(-25, 0, 100), Vector3.UnitZ, textura_proyectil, color_disparo, this.speed_fire, this.fuerza, this.num_player)) {
                                cGameParams.Sounds.PlaySound("fire");
                            }

                            cGameParams.disparos.addProyectilPlayer(posicion + new Vector3(25, 0, 100), Vector3.UnitZ, textura_proyectil, color_disparo, this.speed_fire, this.fuerza, this.num_player);
                        }
                    }

                    if (this.UnidadesAtaquesEspeciales > 0 && cGameParams.estado_partida.estado_actual == PlayState.NORMAL) {
                        // KAME here answers to K, any D-pad direction or any face button.
                        if (Keyboard.GetState().IsKeyDown(Keys.K) || gamepad1.DPad.Right == ButtonState.Pressed || gamepad1.DPad.Left == ButtonState.Pressed ||
                            gamepad1.DPad.Up == ButtonState.Pressed || gamepad1.DPad.Down == ButtonState.Pressed ||
                            gamepad1.Buttons.A == ButtonState.Pressed || gamepad1.Buttons.B == ButtonState.Pressed ||
                            gamepad1.Buttons.X == ButtonState.Pressed || gamepad1.Buttons.Y == ButtonState.Pressed) {
                            cGameParams.kame.activeKame(num_player, this.player_index);
                            cGameParams.estado_partida.setEstado(PlayState.KAME);
                            this.UnidadesAtaquesEspeciales -= 1;
                            this.player_state = PlayerState.INVULNERABLE;

                        }

                        // Either shoulder button or B starts BULLET.
                        if (Keyboard.GetState().IsKeyDown(Keys.B) || gamepad1.Buttons.LeftShoulder == ButtonState.Pressed || gamepad1.Buttons.RightShoulder == ButtonState.Pressed) {
                            //activar el especial nivel BULLET
                            cGameParams.estado_partida.setEstado(PlayState.BULLET);
                            this.UnidadesAtaquesEspeciales -= 1;
                        }

                    }
                    // Both Start and Back go to the menu in this mode.
                    if (gamepad1.Buttons.Start == ButtonState.Pressed || gamepad1.Buttons.Back == ButtonState.Pressed) {
                        cGameParams.estado_juego.setEstado(GameState.MENU);
                    }
                }

                // Without horizontal input, tilt eases back 2 (index 0) and 1 (index 1) per frame,
                // then snaps to zero once inside (-2, 2). Example: 10, 8, 6, 4, 2, then 2 is not
                // below 2 so it becomes 0. Values at ±30 or beyond are not eased.
                if (!giro) {
                    if (this.rotacion_personaje[0] < 2 && this.rotacion_personaje[0] > -2) {
                        this.rotacion_personaje[0] = 0;
                        this.rotacion_personaje[1] = 0;
                    }
                    else if (this.rotacion_personaje[0] < 30 && this.rotacion_personaje[0] > 0) {
                        this.rotacion_personaje[0] -= 2;
                        this.rotacion_personaje[1] -= 1;
                    }
                    else if (this.rotacion_personaje[0] > -30 && this.rotacion_personaje[0] < 0) {
                        this.rotacion_personaje[0] += 2;
                        this.rotacion_personaje[1] += 1;
                    }
                }

                // Cleared every frame, so easing resumes on the first frame without horizontal
                // input.
                this.giro = false;


                // AACTUALIZAR LA ESFERA
                this.sphere.Center = this.posicion;


                //Collision
                ContainmentType colision_caja_esc;
                // Sets colision_caja_esc to Contains, Intersects or Disjoint.
                this.caja_seguridad_escena.Contains(ref this.posicion, out colision_caja_esc);

                // Margin checks run only once the ship leaves the inner box.
                if (colision_caja_esc != ContainmentType.Contains) {

                    float distance;

                    // On contact with the left camera margin the ship is pushed in the XZ
                    // direction from the nearest plane point, with X forced non-positive and Z
                    // negated, by sphere.Radius minus the returned distance: radius 40 and
                    // distance 30 give a 10-unit push. Y is never changed.
                    if (this.mesh.EC.colision(ref this.posicion, ref cGameParams.camera.margenes_escena.LEFT)) {
                        Vector3 temp = ClosestPointOnPlane(ref cGameParams.camera.margenes_escena.LEFT, ref this.posicion, out distance);
                        Vector3 normal = Vector3.Zero;
                        normal.X = this.posicion.X - temp.X;
                        normal.Z = this.posicion.Z - temp.Z;

                        normal.Normalize();
                        if (normal.X > 0) {
                            normal.X = normal.X * -1;
                        }

                        normal.Z = normal.Z * -1;
                        distance = this.sphere.Radius - distance;
                        this.posicion.X += normal.X * distance;
                        this.posicion.Z += normal.Z * distance;



                    }
                    // Right margin: same push, with X forced non-negative.
                    if (this.mesh.EC.colision(ref this.posicion, ref cGameParams.camera.margenes_escena.RIGHT)) {
                        Vector3 temp = ClosestPointOnPlane(ref cGameParams.camera.margenes_escena.RIGHT, ref this.posicion, out distance);
                        Vector3 normal = Vector3.Zero;
                        normal.X = this.posicion.X - temp.X;
                        normal.Z = this.posicion.Z - temp.Z;

                        normal.Normalize();
                        if (normal.X < 0) {
                            normal.X = normal.X * -1;
                        }
                        normal.Z = normal.Z * -1;
                        distance = this.sphere.Radius - distance;
                        this.posicion.X += normal.X * distance;
                        this.posicion.Z += normal.Z * distance;

                    }
                    // Top margin: X is negated and Z forced non-positive.
                    if (this.mesh.EC.colision(ref this.posicion, ref cGameParams.camera.margenes_escena.TOP)) {
                        Vector3 temp = ClosestPointOnPlane(ref cGameParams.camera.margenes_escena.TOP, ref this.posicion, out distance);
                        Vector3 normal = Vector3.Zero;
                        normal.X = this.posicion.X - temp.X;
                        normal.Z = this.posicion.Z - temp.Z;

                        normal.Normalize();
                        normal.X = normal.X * -1;
                        if (normal.Z > 0) {
                            normal.Z = normal.Z * -1;
                        }

                        distance = this.sphere.Radius - distance;
                        this.posicion.X += normal.X * distance;
                        this.posicion.Z += normal.Z * distance;
                    }
                    // Bottom margin: X is negated and Z forced non-negative.
                    if (this.mesh.EC.colision(ref this.posicion, ref cGameParams.camera.margenes_escena.BOTTOM)) {
                        Vector3 temp = ClosestPointOnPlane(ref cGameParams.camera.margenes_escena.BOTTOM, ref this.posicion, out distance);
                        Vector3 normal = Vector3.Zero;
                        normal.X = this.posicion.X - temp.X;
                        normal.Z = this.posicion.Z - temp.Z;

                        normal.Normalize();
                        normal.X = normal.X * -1;
                        if (normal.Z < 0) {
                            normal.Z = normal.Z * -1;
                        }
                        distance = this.sphere.Radius - distance;
                        this.posicion.X += normal.X * distance;
                        this.posicion.Z += normal.Z * distance;
                    }

                }





                // Collision con el etnici
                if (this.player_state != PlayerState.INVULNERABLE) {

                    if (cGameParams.eniManager.collisionCheck(ref this.mesh.EC, ref this.posicion)) {
                        this.meHanTocado();
                    }

                    if (cGameParams.bossManager.collisionCheck(ref this.mesh.EC, ref this.posicion)) {
                        meHanTocado();
                    }
                }
                // The invulnerability timer only advances while the match is in NORMAL, so the
                // blink and its countdown pause during KAME, BULLET and other states.
                if (cGameParams.estado_partida.estado_actual == PlayState.NORMAL && this.player_state == PlayerState.INVULNERABLE) {
                    currentTime += elapsed;
                    // Red and green follow the curve while blue stays as it was.
                    float tempIntensity = this.curva_invulnerabilidad.Evaluate(currentTime);
                    colorDifuso.X = tempIntensity;
                    colorDifuso.Y = tempIntensity;

                    // After invulnerable_time the tint returns to white, the timer rewinds for the
                    // next time, and the player becomes NORMAL.
                    if (currentTime >= invulnerable_time) {
                        colorDifuso.X = 1;
                        colorDifuso.Y = 1;
                        colorDifuso.Z = 1;
                        currentTime = 0;
                        this.player_state = PlayerState.NORMAL;
                    }
                }
            }

            else if (player_state == PlayerState.APARECIENDO) {

                bool fin_movimiento;
                // The curve moves posicion and reports when it has reached its end.
                this.movimiento.update(ref this.posicion, elapsed, out fin_movimiento);


                if (fin_movimiento) {
                    // Arrival grants invulnerability, and the curve is rewound for the next entry.
                    this.player_state = PlayerState.INVULNERABLE;
                    this.movimiento.reset();
                }



            }
            cDebugForms.printMessage("POS: " + this.posicion);

            // The integer part of speed_scenario / 10000 sets the rate: 25000 gives 2 * 15 + 10 =
            // 40 particles per second, and anything below 10000 gives 10.
            this.emisor_motor.ParticlesPerSecond = ((int)(cGameParams.escenario.speed_scenario / 10000f)) * 15 + 10;
            // The trail sits one sphere radius behind the ship on Z.
            this.emisor_motor.update(elapsed, this.posicion + new Vector3(0, 0, -this.sphere.Radius));

        }

        /// <summary>
        /// Prepares a joining player: full reset, then continues from the argument minus one. The
        /// explicit APARECIENDO is needed because reset leaves player 2 INACTIVO. The weak shot is
        /// selected.
        /// </summary>
        public void setPlayer(int continues) {

            this.reset();
            this.continues = continues - 1; //actualizar por la cantidad de continues que le queden seguramente
            this.player_state = PlayerState.APARECIENDO;
            this.setDisparoDebil();

        }

        /// <summary>
        /// Weak shot with a per-player colour and texture, fuerza_debil damage, and vibration
        /// stopped.
        /// </summary>
        public void setDisparoDebil(int vibracion) {

            if (this.num_player == 1) {
                this.color_disparo = ColorDisparo.COLOR_1;
                this.textura_proyectil = TexturaProyectil.PLASMA_DEBIL_1;
            }
            else {
                this.color_disparo = ColorDisparo.COLOR_2;
                this.textura_proyectil = TexturaProyectil.PLASMA_DEBIL_2;
            }

            this.fuerza = this.fuerza_debil;
            GamePad.SetVibration(this.player_index, 0f, 0f);

        }

        /// <summary>
        /// Same weak-shot setup without touching vibration.
        /// </summary>
        public void setDisparoDebil() {

            if (this.num_player == 1) {
                this.color_disparo = ColorDisparo.COLOR_1;
                this.textura_proyectil = TexturaProyectil.PLASMA_DEBIL_1;
            }
            else {
                this.color_disparo = ColorDisparo.COLOR_2;
                this.textura_proyectil = TexturaProyectil.PLASMA_DEBIL_2;
            }

            this.fuerza = this.fuerza_debil;

        }

        /// <summary>
        /// Fusion shot, the same colour and texture for either player, with strong damage; both
        /// motors vibrate at the given strength.
        /// </summary>
        public void setDisparoFuerte(float vibracion) {

            this.color_disparo = ColorDisparo.COLOR_FUSION;
            this.textura_proyectil = TexturaProyectil.PLASMA_FUSION;
            this.fuerza = this.fuerza_fuerte;
            GamePad.SetVibration(this.player_index, vibracion, vibracion);

        }

        /// <summary>
        /// Fusion shot without changing vibration.
        /// </summary>
        public void setDisparoFuerte() {
            this.color_disparo = ColorDisparo.COLOR_FUSION;
            this.textura_proyectil = TexturaProyectil.PLASMA_FUSION;
            this.fuerza = this.fuerza_fuerte;

        }

        /// <summary>
        /// Splits this player's continues with a partner: this player keeps the lower half and the
        /// returned value is the rest. 4 keeps 2 and returns 2; 5 keeps 2 and returns 3; 0 returns
        /// 0. The weak shot is selected as well.
        /// </summary>
        public int youHaveCompany() {

            int continues = 0;
            this.setDisparoDebil();
            if (this.continues % 2 == 0) {
                continues = this.continues / 2;
                this.continues = this.continues / 2;
                return continues;
            }
            else {
                continues = (this.continues - 1) / 2;
                this.continues = continues;
                return continues + 1;
            }


        }

        /// <summary>
        /// distance is the dot product of the normalized, reversed plane normal with the point,
        /// minus D; the returned point is the input moved back along plane.Normal by that distance.
        /// </summary>
        public static Vector3 ClosestPointOnPlane(ref Plane plane, ref Vector3 point, out float distance) {
            distance = Vector3.Dot(Vector3.Normalize(-plane.Normal), point) - plane.D;
            return point - (plane.Normal * distance);
        }

        /// <summary>
        /// Picks a uniform angle in [0, 2π) and returns that point on a circle of the given radius
        /// in the XY plane, with Z at 0.
        /// </summary>
        private Vector3 RandomPointOnCircle(float radius) {
            double angle = cGameParams.random.NextDouble() * Math.PI * 2;
            float x = (float)(Math.Cos(angle));
            float y = (float)(Math.Sin(angle));

            return new Vector3(x * radius, y * radius, 0);
        }

        /// <summary>
        /// INACTIVO players are not drawn; the mesh position is set before each draw.
        /// </summary>
        public void render() {
            if (this.player_state != PlayerState.INACTIVO) {
                // Index 1 feeds render slot 0 and index 0 feeds slot 1, both converted from
                // degrees.
                this.rotacion_render[0] = MathHelper.ToRadians(this.rotacion_personaje[1]);
                this.rotacion_render[1] = MathHelper.ToRadians(this.rotacion_personaje[0]);
                this.mesh.pos = this.posicion;
                this.mesh.render_player(ref this.rotacion_render, ref this.colorDifuso);

            }
        }

        /// <summary>
        /// Only a NORMAL player can be hurt. A hit with lives left costs one life and grants
        /// invulnerability in place; with no lives it spends a continue, refills lives and specials
        /// and re-enters from the origin; with neither, the player goes INACTIVO.
        /// </summary>
        public void meHanTocado() {
            if (this.player_state == PlayerState.NORMAL) { // Solo puedo morir si esta en ese estado						 
                cGameParams.explosionManager.addExplosion(ref posicion);
                cGameParams.explosionManager.addExplosion(ref posicion);
                cGameParams.explosionManager.addExplosion(ref posicion);
                // Loses 5% of the score, truncated: 1234 loses 61 (61.7 cut down), leaving 1173.
                this.puntos -= (int)(this.puntos * (5f / 100f));

                if (this.vidas > 0) {
                    this.vidas--;
                    this.player_state = PlayerState.INVULNERABLE;
                }

                else if (this.continues > 0) {
                    this.continues--;
                    cDifficultData datos = cGameParams.difficultData.dif_datas[cGameParams.estado_partida.dificultad];
                    this.vidas = datos.vidas;
                    this.UnidadesAtaquesEspeciales = datos.UnidadesAtaquesEspeciales;
                    this.player_state = PlayerState.APARECIENDO;
                    this.posicion = this.posicion_origen;
                    this.rotacion_personaje[0] = 0;
                    this.rotacion_personaje[1] = 0;

                }

                else {
                    this.player_state = PlayerState.INACTIVO;
                    // The score is saved under name before it is cleared.
                    cGameParams.storage.save_score(this.name, this.puntos);
                    this.puntos = 0;
                    this.posicion = this.posicion_origen;
                    this.rotacion_personaje[0] = 0;
                    this.rotacion_personaje[1] = 0;
                    cGameParams.gui.setState(this.num_player, Source.Player.GUI_BOX_STATE.PRESS_START);
                    GamePad.SetVibration(player_index, 0f, 0f);

                    // A partner still playing receives the fusion shot.
                    if ((num_player == 1 && cGameParams.player2.player_state != PlayerState.INACTIVO)) {
                        cGameParams.player2.setDisparoFuerte();
                    }
                    else if (num_player == 2 && cGameParams.player1.player_state != PlayerState.INACTIVO) {
                        cGameParams.player1.setDisparoFuerte();
                    }

                    // When both players are INACTIVO, the match ends.
                    if (num_player == 1 && cGameParams.player2.player_state == PlayerState.INACTIVO) {
                        cGameParams.estado_partida.setEstado(PlayState.GAME_OVER);
                    }
                    else if (num_player == 2 && cGameParams.player1.player_state == PlayerState.INACTIVO) {
                        cGameParams.estado_partida.setEstado(PlayState.GAME_OVER);
                    }


                }
            }
        }
    }
}
