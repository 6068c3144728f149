using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ProjectIsagoras.Source.Efectos.Blur;
using ProjectIsagoras.Source.Estados;
using ProjectIsagoras.Source.ParticleSystem.Gestores;
using System.Xml;



namespace ProjectIsagoras.Source.Terreno
{
    //Clase encargada de gestionar el scrolling del terreno
    class cScrolling
    {
        //los numeros 50 sera el numero de terrenos, delante y detras del scrolling, por defecto van a estar visibles
        private const int NTerrainsDelante = 50;
        private const int NTerrainsDetras = 50;

        /// <summary>
        /// scroll_pos grows at this fixed rate, not with the scenery speed, so sequence start
        /// points are reached at the same times whatever the speed.
        /// </summary>
        float speed_objects_appearences = 25f;
        float scroll_pos;

        //velocidad del movimiento del scrolling
        Curve speedCurve;
        float currentSpeed;
        
        //altura del movimiento del scrolling
        Curve alturaCurve;
        float currentAltura;

        //escenarios
        private cNube nube;
        private cFondo fondo ;
        private cFondo[] fondos;
        private cTerrain[] terrains;
        private List<cTerrainSeq> terrain_sequences;
        private cTerrainSeq currentTerrainSeq;
        private int currentSequence;
        private List<cTerrain> current_terrains;
        private cWater water;
        private float time;
        private cSpeedBlur blur;

        //velocidad del escenario, para pasar a los otros objetos
        public float speed_scenario;


        public cScrolling()
        {
            // The water has to be created here because configScene and updateScroll use it for
            // every sequence.
            water = new cWater(50, new Vector3(0.0f), 500.0f);
            water.Initialize(cGameParams.graphics.GraphicsDevice, cGameParams.content);
            current_terrains = new List<cTerrain>();
            terrain_sequences = new List<cTerrainSeq>();

            speedCurve = new Curve();
            alturaCurve = new Curve();

            time = 0.0f;

            blur = new cSpeedBlur();
            nube = new cNube();
        }

        public void initialize(string name, String[] sky)
        {
        }

        //reset a la secuancia para la escena de cinematic
        public void setCinematicSequence(cTerrainSeq seq)
        {
            currentTerrainSeq = seq;
            current_terrains.Clear();
            configScene(seq, 0.0f, 0.0f);
        }

        public void resetPlayingScene()
        {
            currentTerrainSeq = terrain_sequences[currentSequence];
            current_terrains.Clear();
            // Starts from the speed and height last reached rather than the level defaults.
            configScene(currentTerrainSeq, currentSpeed, currentAltura);
        }

        private void configScene(cTerrainSeq seq, float speedEscenario, float alturaEscenario)
        {
            // iFondo must be a valid index into fondos loaded by loadXML.
            fondo = fondos[seq.iFondo];

            //preparar curva de velocidad
            speedCurve.Keys.Clear();
            if (seq.speedChange)
            {
                // Two keys interpolate from the current value to the target over speedTime
                // seconds; after the last key the curve holds the target.
                speedCurve.Keys.Add(new CurveKey(time, speedEscenario)); //velocidad anterior
                speedCurve.Keys.Add(new CurveKey(time + seq.speedTime, seq.speed));
            }
            else
                speedCurve.Keys.Add(new CurveKey(time, speedEscenario));

            //preparar curva de altura
            alturaCurve.Keys.Clear();
            if (seq.alturaChange)
            {
                alturaCurve.Keys.Add(new CurveKey(time, alturaEscenario));
                alturaCurve.Keys.Add(new CurveKey(time + seq.alturaTime, seq.altura));
            }
            else
                alturaCurve.Keys.Add(new CurveKey(time, alturaEscenario));

            //configurar agua
            if (seq.water)
            {
                water.Scale = seq.waterScale;
                water.TextureStrech = seq.textureStretch;
                water.WaterColor = seq.color;
                water.WaveElevacion = seq.waveElevacion;
                water.WaveHeight = seq.waveHeight;
                water.WaterSunLightStrength = seq.sunStrength;
                water.WindStrength = seq.windStrength;
                // Water sits below the scene, so a higher altura moves it further down.
                water.position.Y = -alturaEscenario;
            }

            //configurar nube
            if (seq.nubes)
            {
                nube.alturaReferencia = seq.nubeAlturaReferencia + alturaEscenario;
                nube.Densidad = seq.nubeDensidad;
            }
        }

        //actualizar el scroll y los terrenos
        public void updateScroll(float elapsed)
        {
            //calcular la velocidad segun el tiempo
            time += elapsed;
            speed_scenario = speedCurve.Evaluate(time);

            //calcular la altura segun el tiempo
            float altura = alturaCurve.Evaluate(time);

            // Distance moved this frame, e.g. speed 50 over 0.02 s moves the terrain 1 unit.
            float movement = (speed_scenario * elapsed);

            //modificar datos del scrolling segun el estado del juego
            if (cGameParams.estado_partida.estado_actual != PlayState.CINEMATIC)
            {
                //actualizar la posicion y la velocidad del agua
                water.WaterDisplacementSpeed = speed_scenario;

                // During cinematics scroll_pos stays still, so no new sequence starts.
                scroll_pos += speed_objects_appearences * elapsed;
            }
            else
            {
                //actualizar la posicion y la velocidad del agua
                water.WaterDisplacementSpeed = speed_scenario;
            }
            water.position.Y = -altura;


            //actualizar las particulas de la niebla de la base
            if (currentTerrainSeq.nubes)
            {
                nube.update(elapsed, speed_scenario, -altura);
            }

            //Construir la nueva secuencia
            if(currentSequence < terrain_sequences.Count - 1)
            {
                cTerrainSeq seq = terrain_sequences[currentSequence + 1];
                if (scroll_pos >= seq.pos)
                {
                    currentSequence += 1;
                    currentTerrainSeq = seq;
                    // Uses the speed and height reached this frame so the change continues
                    // smoothly.
                    configScene(seq, speed_scenario, altura);
                    if(seq.speedChange)
                        currentSpeed = seq.speed;
                    if(seq.alturaChange)
                        currentAltura = seq.altura;
                }
            }


            //eliminar el primer terreno si deja de ser visible
            bool visible = false;
            // Tiles are removed from the back and front until a visible one is found; each removal
            // moves the sequence pointer so it stays in step with the list.
            while(!visible && current_terrains.Count > 0)
            {
                cTerrain first = current_terrains.First();
                visible = first.isVisible();

                if (!visible)
                {
                    current_terrains.RemoveAt(0);
                    currentTerrainSeq.avanzaInicio();
                }
            }

            //eliminar el ultimo terreno si deja de ser visible
            visible = false;
            while (!visible && current_terrains.Count > 0)
            {
                cTerrain Last = current_terrains.Last();
                visible = Last.isVisible();

                if (!visible)
                {
                    current_terrains.RemoveAt(current_terrains.Count - 1);
                    currentTerrainSeq.retrocede();
                }
            }

            //metodo para añadir el siguiente punto de la secuancia delante
            visible = true;
            // Adds tiles ahead while the last tile's upper edge is visible, up to 50.
            while (visible && current_terrains.Count < NTerrainsDelante)
            {
                if (current_terrains.Count > 0)
                {
                    cTerrain last = current_terrains.Last();
                    visible = last.isUpVisible();

                    if (visible)
                    {
                        //crear nuevo terreno en la posicion de la esquina up de last, con una direccion de avance
                        cTerrain new_last = new cTerrain();
                        //clonar terreno para no estar viendo varios punteros al mismo terreno
                        cTerrain clone_new_last = terrains[currentTerrainSeq.IndexTerrain];
                        new_last.Box = new BoundingBox(clone_new_last.Box.Min, clone_new_last.Box.Max);
                        new_last.meshName = clone_new_last.meshName;
                        // The new tile is centred half its length past the previous tile's upper
                        // point so the two meet edge to edge.
                        new_last.Posicion = last.getRefUpPoint() + new Vector3(0.0f, 0.0f, new_last.alto/2.0f);
                        new_last.vacio = clone_new_last.vacio;
                        new_last.rotado = clone_new_last.rotado;
                        current_terrains.Add(new_last);

                        currentTerrainSeq.avanza();
                    }
                }
                else { //no hay terrenos, añadir el primero
                    // With no tiles the first one keeps its default position.
                    cTerrain new_last = new cTerrain();
                    cTerrain clone_new_last = terrains[currentTerrainSeq.IndexTerrain];
                    new_last.Box = new BoundingBox(clone_new_last.Box.Min, clone_new_last.Box.Max);

                    new_last.meshName = clone_new_last.meshName;
                    new_last.vacio = clone_new_last.vacio;
                    new_last.rotado = clone_new_last.rotado;
                    current_terrains.Add(new_last);

                    visible = new_last.isUpVisible();

                    currentTerrainSeq.avanza();
                }
            }

            //metodo para añadir el siguiente punto de la secuancia detras
            visible = true;
            // The limit uses NTerrainsDelante for both directions, so tiles added in front and
            // behind share 50 in total.
            while (visible && current_terrains.Count < NTerrainsDelante)
            {
                cTerrain first = current_terrains.First();
                visible = first.isDownVisible();

                if (visible)
                {
                    //crear nuevo terreno en la posicion de la esquina down de first, con una direccion de retroceso
                    cTerrain new_first = new cTerrain();
                    // Tiles added behind come from the start pointer of the sequence, not the
                    // forward one.
                    cTerrain clone_new_first = terrains[currentTerrainSeq.IndexTerrainInicio];
                    new_first.Box = new BoundingBox(clone_new_first.Box.Min, clone_new_first.Box.Max);
                    new_first.meshName = clone_new_first.meshName;
                    new_first.Posicion = first.getRefDownPoint() - new Vector3(0.0f, 0.0f, new_first.alto/2.0f);
                    new_first.vacio = clone_new_first.vacio;
                    new_first.rotado = clone_new_first.rotado;
                    current_terrains.Insert(0, new_first);

                    currentTerrainSeq.retrocedeInicio();
                }
            }

            //actualizar y dar la altura a los terrenos
            foreach (cTerrain terrain in current_terrains)
            {
                // The height is set before moving so each tile moves at the current height.
                terrain.Altura = altura;
                terrain.updateScroll(movement);
            }

            cDebugForms.printMessage_2("SCROLL_POS: " + getScrollPos());
        }

        public void render(float elapsed)
        {
            //renderizar los terrenos
            foreach (cTerrain terrain in current_terrains)
            {
                terrain.render();
            }

            fondo.render();

            if (currentTerrainSeq.water)
            {
                water.render(elapsed, fondo.Texture);
            }

            //si la velocidad es elevada rear un motion blur
            float speed = speedCurve.Evaluate(time) / 10000  * 0.3f; //regla de 3 para adaptar la velocidad
            if (speed > 0.2f)
            {
                speed -= 0.1f;
                // Must come after all other scene drawing because it resolves the back buffer.
                blur.render(Vector3.UnitZ, speed);
            }
        }

        public float getScrollPos()
        {
            return scroll_pos;
        }


        public void reset()
        {
            scroll_pos = 0;
            current_terrains.Clear();
        }

        //cargar los datos del terreno y los fondos
        public void loadXML(int numLevel)
        {
            blur.loadContent();

            scroll_pos = 0;
            currentSequence = 0;
            time = 0.0f;

            current_terrains.Clear();
            terrain_sequences.Clear();

            speedCurve.Keys.Clear();
            // Default starting speed before any sequence changes it.
            speedCurve.Keys.Add(new CurveKey(0.0f, 50.0f));
            currentSpeed = 50.0f;

            alturaCurve.Keys.Clear();
            alturaCurve.Keys.Add(new CurveKey(0.0f, 0.0f));
            // The height curve starts at 0 while currentAltura is 250, so the first configScene
            // starts the height change from 250.
            currentAltura = 250.0f;


            Stream stream = System.IO.File.OpenRead("Content/Level"+numLevel+"/escenario.xml");
            XmlDocument document = new XmlDocument();
            document.Load(stream);

            XmlNodeList terrains_seq = document.GetElementsByTagName("escenario");
            XmlNodeList terrenos = ((XmlElement)(terrains_seq[0])).GetElementsByTagName("terreno");
            XmlNodeList vacios = ((XmlElement)(terrains_seq[0])).GetElementsByTagName("vacio");
            // Solid and empty tiles share one array indexed by id, so ids must be unique and run
            // from 0 to the total minus one.
            terrains = new cTerrain[terrenos.Count + vacios.Count];
            string mesh;
            int id;
            foreach (XmlElement terreno in terrenos)
            {
                //Leer atributos de terrenos
                mesh = terreno.GetAttribute("mesh_name");
                id = int.Parse(terreno.GetAttribute("id"));
                terrains[id] = new cTerrain(mesh);
                //rotado:yes|no
                if (terreno.HasAttribute("rotado"))
                {
                    terrains[id].rotado = terreno.GetAttribute("rotado") == "yes";
                }
            }

            float dimension;
            int idVacio;
            foreach (XmlElement terreno in vacios)
            {
                //Leer atributos de terrenos vacios
                dimension = float.Parse(terreno.GetAttribute("dimension"), cGameParams.floatParser);
                idVacio = int.Parse(terreno.GetAttribute("id"));
                terrains[idVacio] = new cTerrain(dimension);
            }


            //Leer los fondos como texturas
            string texture;
            int id_textura;
            XmlNodeList fondos_xml = ((XmlElement)(terrains_seq[0])).GetElementsByTagName("fondo");
            fondos = new cFondo[fondos_xml.Count];
            foreach (XmlElement fondo in fondos_xml)
            {
                texture = fondo.GetAttribute("texture");
                id_textura = int.Parse(fondo.GetAttribute("id"));
                fondos[id_textura] = new cFondo(texture);
                //inicializar fondo
                fondos[id_textura].Initialize(cGameParams.graphics.GraphicsDevice);
            }

            // The first background is used until a sequence chooses another.
            this.fondo = fondos[0];

            XmlNodeList secuencias = ((XmlElement)(terrains_seq[0])).GetElementsByTagName("secuencia");
            cTerrainSeq sequence;
            foreach (XmlElement seq in secuencias)
            {
                sequence = new cTerrainSeq();
                sequence.loadXML(seq);
                terrain_sequences.Add(sequence);
            }

            // The file needs at least one secuencia; otherwise First throws.
            currentTerrainSeq = terrain_sequences.First();
            configScene(currentTerrainSeq, currentSpeed, currentAltura);


            stream.Close();
            stream.Dispose();
        }
    }
}
