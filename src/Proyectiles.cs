/*
 * Pools, moves, collides and draws every projectile in the game. Enemy shots live in a fixed
 * 5000-slot array whose first iLastEnemigos entries are live, while player shots move between a
 * list of live shots and a stack of recycled ones. Each frame, update advances player shots and
 * tests them against camera visibility, squadrons, the boss manager and collidable ENIs, then
 * advances enemy shots and tests them against visibility, both players and ENIs; a shot that
 * leaves view or hits something is removed. render draws enemy shots as point sprites and player
 * shots as textured quads, and initialize must run once before render.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using ProjectIsagoras.Source.ENI;
using ProjectIsagoras.Source.Mayas;
using ProjectIsagoras.Source.Escuadrones;

namespace ProjectIsagoras
{
    /// <summary>
    /// Both subclasses move only X and Z in update, so Y keeps whatever value was set when the shot
    /// was added.
    /// </summary>
    abstract class cProyectil
    {
        public Vector3 posicion;
        public Vector3 direccion;

        public abstract void update(float elapsed);
    }

    /// <summary>
    /// Enemy shot whose speed field holds a curve index, not a speed; its speed comes from
    /// evaluating that curve at the shot's age.
    /// </summary>
    class cProyectilEnemigo : cProyectil
    {
        public int speed = CurveType.SPEED_BOLA_DEFAULT;
        /// <summary>
        /// Age of the shot, reset to 0 when a pool slot is reused and copied along when slots are
        /// compacted.
        /// </summary>
        public float currentTime;

        public cProyectilEnemigo(Vector3 p_screen, Vector3 p_dir,int speed_fire)
        {
            posicion = p_screen;
            direccion = p_dir;
            speed = speed_fire;
        }
        public override void update(float elapsed)
        {
            currentTime += elapsed;

            // The curve value at the current age is scaled by elapsed; e.g. a curve value of 300
            // with elapsed 0.016 gives 4.8, multiplied by each component of direccion.
            float _speed = cGameParams.curveManager.update(speed, currentTime)*elapsed;
            posicion.X += direccion.X * _speed;
            posicion.Z += direccion.Z * _speed;
        }
    }

    /// <summary>
    /// Player shot with a constant speed; fuerza and num_player are passed to the squadron and boss
    /// hit tests, and texture selects one of the four loaded projectile textures.
    /// </summary>
    class cProyectilPlayer : cProyectil
    {
        public TexturaProyectil texture;
        public float speed;
        public int fuerza;
        public ColorDisparo colorDisparo;
        public int num_player;

        public cProyectilPlayer(ColorDisparo color,TexturaProyectil textura, Vector3 p_screen, Vector3 p_dir,float speed_fire,int fuerza)
        {
            colorDisparo = color;
            texture = textura;
            posicion = p_screen;
            direccion = p_dir;
            speed = speed_fire;
            this.fuerza = fuerza;
        }

        public override void update(float elapsed)
        {
            // With speed 1000 and elapsed 0.02 this gives 20, multiplied by each component of
            // direccion.
            float _speed = speed * elapsed;
            posicion.X += direccion.X * _speed;
            posicion.Z += direccion.Z * _speed;
        }
    }

    class cProyectiles
    {
        /// <summary>
        /// Fixed pool where only indices below iLastEnemigos are live; removal fills the gap with
        /// the last live slot, so live shots stay packed at the front.
        /// </summary>
        cProyectilEnemigo[] list_proyectiles_enemigos;
        /// <summary>
        /// Number of live enemy shots, which is also the next free slot and the number of point
        /// sprites drawn.
        /// </summary>
        int iLastEnemigos = 0;
        /// <summary>
        /// Point sprite vertices parallel to the enemy pool: vertex i draws the shot in slot i, so
        /// both arrays must be changed together.
        /// </summary>
        VertexPositionColor[] _vertices_;
        const float proyectil_scale_enemigo=20;
        const float proyectil_scale_player = 200;
        Effect pointSpriteEffect;
        /// <summary>
        /// Total elapsed time, passed to the point sprite shader as its time parameter.
        /// </summary>
        float currentTime=0;

        VertexDeclaration quad_vertex_decl;
        VertexDeclaration point_vertex_decl;
        BasicEffect quad_effect;

        /// <summary>
        /// Unit quad shared by every player shot, scaled and translated per shot at draw time.
        /// </summary>
        VertexPositionTexture[] vertices = new VertexPositionTexture[4];
        int[] indices = new int[6];   
        List<cProyectilPlayer> list_proyectiles_player;
        /// <summary>
        /// Recycled player shots, reused by addProyectilPlayer before any new one is allocated.
        /// </summary>
        Stack<cProyectilPlayer> free_proyectiles_player;

        /// <summary>
        /// One shared sphere reused for every visibility and collision test, so its Center must be
        /// set before each test.
        /// </summary>
        BoundingSphere sphereAuxiliar;

        Matrix scaleMatrixEnemigo;
        Matrix scaleMatrixPlayer;
        Texture2D[]   texturas_proyectil;

        public cProyectiles()
        {
            list_proyectiles_enemigos = new cProyectilEnemigo[5000];
            for (int i = 0; i < list_proyectiles_enemigos.Length; i++)
            {
                list_proyectiles_enemigos[i] = new cProyectilEnemigo(Vector3.Zero,Vector3.Zero,CurveType.SPEED_BOLA_DEFAULT);
            }
            list_proyectiles_player = new List<cProyectilPlayer>();
            free_proyectiles_player = new Stack<cProyectilPlayer>();
            sphereAuxiliar = new BoundingSphere();
            // Both shot kinds are tested with this radius of 20, even though player quads are
            // drawn at scale 200.
            sphereAuxiliar.Radius = proyectil_scale_enemigo;

            scaleMatrixEnemigo = Matrix.CreateScale(proyectil_scale_enemigo);
            scaleMatrixPlayer = Matrix.CreateScale(proyectil_scale_player);
            
            // Four slots indexed by casting TexturaProyectil, so each value used must be 0 to 3.
            texturas_proyectil = new Texture2D[4];
        }

        /// <summary>
        /// Needs cGameParams.graphics and cGameParams.content to be ready.
        /// </summary>
        public void initialize()
        {
            GraphicsDevice device = cGameParams.graphics.GraphicsDevice;

            quad_effect = new BasicEffect(device, null);
            quad_effect.TextureEnabled = true;

            

            texturas_proyectil[(int)TexturaProyectil.PLASMA_FUSION] = cGameParams.content.Load<Texture2D>("Content/textures/plasma_fusion");            
            texturas_proyectil[(int)TexturaProyectil.PLASMA_DEBIL_1] = cGameParams.content.Load<Texture2D>("Content/textures/plasma_debil_1");
            texturas_proyectil[(int)TexturaProyectil.PLASMA_DEBIL_2] = cGameParams.content.Load<Texture2D>("Content/textures/plasma_debil_2");           
            texturas_proyectil[(int)TexturaProyectil.PLASMA_ROJO] = cGameParams.content.Load<Texture2D>("Content/textures/PlasmaRed");

            quad_vertex_decl = new VertexDeclaration(device, VertexPositionTexture.VertexElements);
            point_vertex_decl = new VertexDeclaration(device, VertexPositionColor.VertexElements);

            // Corners lie at ±1 in X and Z with Y = 0, so the quad lies flat in the X-Z plane, the
            // same plane the shots move in.
            vertices[0].Position = new Vector3( -1f,0, -1f);
            vertices[0].TextureCoordinate = new Vector2(1, 1);
            vertices[1].Position = new Vector3(-1f, 0, 1f);
            vertices[1].TextureCoordinate = new Vector2(1, 0);
            vertices[2].TextureCoordinate = new Vector2(0, 1);
            vertices[2].Position = new Vector3(1f, 0, -1f);
            vertices[3].Position = new Vector3(1f, 0, 1f);
            vertices[3].TextureCoordinate = new Vector2(0, 0);

            // Two triangles, 1-0-2 and 2-3-1, cover the quad.
            indices[0] = 1; indices[1] = 0; indices[2] = 2; indices[3] = 2; indices[4] = 3; indices[5] = 1;

            // Filled with random positions in 0..999 and red; addProyectilEnemigo overwrites a
            // slot's position and color before it can be drawn, because only the first
            // iLastEnemigos vertices are drawn.
            _vertices_ = new VertexPositionColor[list_proyectiles_enemigos.Length];
            for (int i = 0; i < _vertices_.Length; i++)
            {
                VertexPositionColor v=new VertexPositionColor();
                v.Color = new Color(1f, 0f,0f);
                v.Position=new Vector3(cGameParams.random.Next(1000), 0,cGameParams.random.Next(1000));
                _vertices_[i] =v;
            }

            pointSpriteEffect = cGameParams.content.Load<Effect>("Content/Shaders/PointSpriteRotation");
        
            // The sprite texture is bound once here, so every enemy shot uses the red plasma
            // texture, tinted by its vertex color.
            pointSpriteEffect.Parameters["SpriteTexture"].SetValue(texturas_proyectil[(int)TexturaProyectil.PLASMA_ROJO]);
        }


        public void render()
        {
            cDebugForms.printMessage_3("currentTime: " + currentTime + " Proy_T:" + (iLastEnemigos + list_proyectiles_player.Count) + " Proy_player:" + list_proyectiles_player.Count + " Proy_enemies:" + iLastEnemigos);
            GraphicsDevice device = cGameParams.graphics.GraphicsDevice;

            // The enemy pass runs only when at least one enemy shot is live.
            if (iLastEnemigos > 0)
            {
                device.RenderState.PointSpriteEnable = true;
                device.RenderState.PointSize = 18;
                // Additive blending (source alpha, one) with depth writes off, so overlapping
                // glowing shots brighten each other instead of hiding each other.
                device.RenderState.AlphaBlendEnable = true;
                device.RenderState.SourceBlend = Blend.SourceAlpha; ;
                device.RenderState.DestinationBlend = Blend.One;
                device.RenderState.DepthBufferWriteEnable = false;


                // Vertex positions are already in world space, so only view times projection is
                // passed.
                pointSpriteEffect.Parameters["WVPMatrix"].SetValue(cGameParams.view * cGameParams.projection);
                pointSpriteEffect.Parameters["time"].SetValue(currentTime);


                device.VertexDeclaration = point_vertex_decl;

                pointSpriteEffect.Begin();
                pointSpriteEffect.CurrentTechnique.Passes[0].Begin();

                // Draws iLastEnemigos points starting at vertex 0, which is why live shots must
                // stay packed at the front of both arrays.
                device.DrawUserPrimitives(PrimitiveType.PointList, _vertices_, 0, iLastEnemigos);


                pointSpriteEffect.CurrentTechnique.Passes[0].End();
                pointSpriteEffect.End();

                // Only point sprites and depth writes are restored here; the blend state is set
                // again for the player pass.
                device.RenderState.PointSpriteEnable = false;
                device.RenderState.DepthBufferWriteEnable = true;
           }
           /*** player shots */
            quad_effect.View = cGameParams.view;
            quad_effect.Projection = cGameParams.projection;

            device.RenderState.AlphaBlendEnable = true;
            device.RenderState.SourceBlend = Blend.SourceAlpha;
            device.RenderState.DestinationBlend = Blend.One;
            // An alpha test against reference 0 drops fully transparent texels.
            device.RenderState.AlphaTestEnable = true;
            device.RenderState.AlphaFunction = CompareFunction.Greater;
            device.RenderState.ReferenceAlpha = 0x00;
            device.RenderState.DepthBufferWriteEnable = false;

            device.VertexDeclaration = quad_vertex_decl;                        

            Matrix mat;
            foreach (cProyectilPlayer proyectil in list_proyectiles_player)
            {
                // World is scale(200) followed by translation to the shot, so the quad spans 400
                // units centred on posicion; e.g. a shot at (10,0,30) covers X -190..210 and Z
                // -170..230.
                Matrix.CreateTranslation(ref proyectil.posicion, out mat);
                Matrix.Multiply(ref scaleMatrixPlayer, ref mat, out mat);
                quad_effect.World = mat;
                quad_effect.Texture = texturas_proyectil[(int)proyectil.texture];
                // Begin and End wrap each shot because World and Texture change from one shot to
                // the next.
                quad_effect.Begin();
                quad_effect.CurrentTechnique.Passes[0].Begin();
                device.DrawUserIndexedPrimitives<VertexPositionTexture>(PrimitiveType.TriangleList, vertices, 0, 4,indices, 0, 2);
                quad_effect.CurrentTechnique.Passes[0].End();
                quad_effect.End();
            }
            // Resets to the usual alpha blend settings with depth writes on, so later drawing
            // starts from that state.
            device.RenderState.AlphaBlendEnable = false;
            device.RenderState.AlphaTestEnable = false;
            device.RenderState.DepthBufferWriteEnable = true;
            device.RenderState.SourceBlend = Blend.SourceAlpha;
            device.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
        }

        /// <summary>
        /// Removes shots while iterating by index; after RemoveAt the index steps back so the shot
        /// that slid into position i is still processed.
        /// </summary>
        public void update_player_disapros(float elapsed)
        {
            cCamera camera = cGameParams.camera;
            cEstructuraColision player1_estructura = cGameParams.player1.mesh.EC;
            Vector3 player1_pos = cGameParams.player1.posicion;

            List<cENI> enis = cGameParams.eniManager.current_enis_Colisionables;
            List<cSquadronIsagoras> squadrons = cGameParams.squadrons.squadrons_activos;
        
                        
            bool pasar;
            cProyectilPlayer curr_proj;

            for (int i = 0; i < list_proyectiles_player.Count; i++)
            {
                pasar = false;
                curr_proj = list_proyectiles_player[i];
                // The sphere is placed at the position from before this frame's move, shifted 50
                // along Z, and every test below uses that point rather than the updated posicion.
                sphereAuxiliar.Center = curr_proj.posicion;
                sphereAuxiliar.Center.Z += 50;
                list_proyectiles_player[i].update(elapsed);

                // Tests run in order and stop at the first hit: off screen, squadrons, boss, then
                // ENIs. A hit adds a spark, but leaving the screen does not.
                if (!camera.isVisible(ref sphereAuxiliar))
                {                                      
                    pasar = true;   
                }
                else if (cGameParams.squadrons.collisionDisparo(curr_proj.fuerza,curr_proj.num_player,ref sphereAuxiliar))
                {
                    pasar = true;
                    cGameParams.chispasImpactoManager.addChispaImpacto(curr_proj.posicion, curr_proj.direccion);
                }
                else if (cGameParams.bossManager.collisionDisparo(curr_proj.fuerza, curr_proj.num_player, ref sphereAuxiliar))
                {
                    pasar = true;
                    cGameParams.chispasImpactoManager.addChispaImpacto(curr_proj.posicion, curr_proj.direccion);
                }
                else if (enis.Count > 0)
                {
                    // Only the first ENI hit counts; break skips the rest.
                    foreach (cENI eni in enis)
                    {
                        if (eni.mesh.EC.colision(ref eni.posicion, ref sphereAuxiliar, ref eni.M_rotacion))
                        {
                            pasar = true;
                            cGameParams.chispasImpactoManager.addChispaImpacto(curr_proj.posicion, curr_proj.direccion);
                            break;
                        }
                    }

                }
                if (pasar)
                {
                    // Removed shots go back to the free stack for reuse.
                    free_proyectiles_player.Push(list_proyectiles_player[i]);
                    list_proyectiles_player.RemoveAt(i);
                    i--;
                }
            }
        }

        public void update_enemies_disparos(float elapsed)
        {
            cProyectilEnemigo curr_proj;
            cCamera camera = cGameParams.camera;
            cEstructuraColision player1_estructura = cGameParams.player1.mesh.EC;
            cEstructuraColision player2_estructura = cGameParams.player2.mesh.EC;

            Vector3 player1_pos = cGameParams.player1.posicion;
            Vector3 player2_pos = cGameParams.player2.posicion;

            List<cENI> enis = cGameParams.eniManager.current_enis_Colisionables;
            List<cSquadronIsagoras> squadrons = cGameParams.squadrons.squadrons_activos;

            bool pasar;

            for (int i = 0; i < iLastEnemigos; i++)
            {                
                pasar = false;
                curr_proj = list_proyectiles_enemigos[i];
                curr_proj.update(elapsed);

                // Keeps the vertex in step with the moved shot so render draws it at its new
                // position.
                _vertices_[i].Position = curr_proj.posicion;
                sphereAuxiliar.Center = curr_proj.posicion;
                // Unlike player shots, the sphere is centred on the updated position with no
                // offset.
                if (!camera.isVisible(ref sphereAuxiliar))
                {
                    pasar = true;
                }
                else
                {
                    // Player 1 is always tested; player 2 is tested only if player 1 was not hit
                    // and player 2 is not INACTIVO.
                    if (player1_estructura.colision(ref player1_pos, ref sphereAuxiliar))
                    {                        
                        cGameParams.player1.meHanTocado();
                        pasar = true;
                        cGameParams.chispasImpactoManager.addChispaImpacto(curr_proj.posicion, curr_proj.direccion);
                    }
                    else if (cGameParams.player2.player_state != PlayerState.INACTIVO)
                    {
                        if (player2_estructura.colision(ref player2_pos, ref sphereAuxiliar))
                        {
                            cGameParams.player2.meHanTocado();
                            pasar = true;
                            cGameParams.chispasImpactoManager.addChispaImpacto(curr_proj.posicion, curr_proj.direccion);
                        }
                    }
                    // ENIs are tested even after a player hit, so one shot can add two sparks in
                    // the same frame.
                    if (enis.Count > 0)
                        foreach (cENI eni in enis)
                        {
                            if (eni.mesh.EC.colision(ref eni.posicion, ref sphereAuxiliar,ref eni.M_rotacion))
                            {
                                cGameParams.chispasImpactoManager.addChispaImpacto(curr_proj.posicion, curr_proj.direccion);                                
                                pasar = true;
                                break;
                            }
                        }
                }
                // Compaction moves the last live shot into slot i and returns i-1, so the loop's
                // i++ revisits slot i and processes the moved shot, which had not been updated yet
                // this frame.
                if (pasar)
                    i=quitar_disparo_enemigo(i);
            }
        }

        /// <summary>
        /// Player shots are handled before enemy shots; currentTime feeds the point sprite shader.
        /// </summary>
        public void update(float elapsed)
        {
            currentTime += elapsed;
            update_player_disapros(elapsed);
            update_enemies_disparos(elapsed);
        }

        /// <summary>
        /// Drops every enemy shot by zeroing the count and returns all live player shots to the
        /// free stack.
        /// </summary>
        public void reset()
        {
            iLastEnemigos = 0;
            // The increment clause steps x down and back up, so x stays 0 and each pass moves the
            // front shot until the list is empty.
            for (int x = 0; x < list_proyectiles_player.Count; x--, x++)
            {
                free_proyectiles_player.Push(list_proyectiles_player[x]);
                list_proyectiles_player.RemoveAt(x);
            }
        }

        /// <summary>
        /// Reuses a pooled shot when one is free and otherwise allocates one; on reuse every field
        /// is overwritten, so nothing carries over from the earlier shot. Always returns true.
        /// </summary>
        public bool addProyectilPlayer(Vector3 pos, Vector3 dir, TexturaProyectil texture, ColorDisparo color,float speed,int fuerza,int num_player)
        {
            cProyectilPlayer proyectil;
            if (free_proyectiles_player.Count > 0)
            {
                proyectil = free_proyectiles_player.Pop();                
                proyectil.posicion = pos;
                proyectil.direccion = dir;
                proyectil.speed = speed;
                proyectil.texture = texture;
                proyectil.fuerza = fuerza;
                proyectil.colorDisparo = color;
                proyectil.num_player = num_player;
            }
            else
            {
                proyectil = new cProyectilPlayer(color,texture,pos, dir, speed,fuerza);
                proyectil.num_player = num_player;
            }
            list_proyectiles_player.Add(proyectil);
            return true;
        }

        /// <summary>
        /// Writes into slot iLastEnemigos and its vertex, resetting the age to 0 so the speed curve
        /// starts from its beginning. When all 5000 slots are live, the shot is not added but true
        /// is still returned.
        /// </summary>
        public bool addProyectilEnemigo(Vector3 pos, Vector3 dir, TexturaProyectil texture,int speed,Color c)
        {
            if (iLastEnemigos < list_proyectiles_enemigos.Length)
            {
                list_proyectiles_enemigos[iLastEnemigos].posicion=pos;
                list_proyectiles_enemigos[iLastEnemigos].direccion=dir;
                list_proyectiles_enemigos[iLastEnemigos].speed = speed;
                list_proyectiles_enemigos[iLastEnemigos].currentTime = 0;
                _vertices_[iLastEnemigos].Position = pos;
                _vertices_[iLastEnemigos].Color = c;
                iLastEnemigos++;
            }
            return true;
        }

        /// <summary>
        /// Removes every enemy shot whose radius-20 sphere is inside or touching box, using the
        /// same compaction and index step-back as update.
        /// </summary>
        public void collisionCheckEnemies(ref BoundingBox box)
        {
            for (int i = 0; i < iLastEnemigos; i++)
            {
                sphereAuxiliar.Center = list_proyectiles_enemigos[i].posicion;
                ContainmentType contained = box.Contains(sphereAuxiliar);
                if (contained == ContainmentType.Contains || contained == ContainmentType.Intersects)
                {
                    i = quitar_disparo_enemigo(i);
                }
            }
        }

        /// <summary>
        /// Swap-remove: copies age, direction, position, speed and vertex color from the last live
        /// slot into target, then shrinks the count. E.g. with 5 live shots and target 2, slot 4 is
        /// copied into slot 2, the count becomes 4 and 1 is returned, so the caller's i++ lands on
        /// 2 again. The vertex position is not copied; update_enemies_disparos rewrites it when it
        /// processes the slot.
        /// </summary>
        private int quitar_disparo_enemigo(int target)
        {
            list_proyectiles_enemigos[target].currentTime = list_proyectiles_enemigos[iLastEnemigos - 1].currentTime;
            list_proyectiles_enemigos[target].direccion = list_proyectiles_enemigos[iLastEnemigos - 1].direccion;
            list_proyectiles_enemigos[target].posicion = list_proyectiles_enemigos[iLastEnemigos - 1].posicion;
            list_proyectiles_enemigos[target].speed = list_proyectiles_enemigos[iLastEnemigos - 1].speed;
            _vertices_[target].Color = _vertices_[iLastEnemigos - 1].Color;

            iLastEnemigos--;
            return target-1;
        }
    }
}
