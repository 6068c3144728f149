/*
 * Holds the level and camera-change data types and the game camera. The camera sits at target +
 * direction × distance, looking at target. activate writes the view matrix into cGameParams.view
 * and rebuilds the frustum and six scene planes used by the isVisible tests. changeSweetDir starts
 * a sweep that moves direction and distance along four curves over a given time, and update
 * applies it through setTarget. loadXml queues per-level changes, each started when the scenario's
 * scroll position reaches its pos, one at a time between sweeps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using System.IO;
using System.Xml;

namespace ProjectIsagoras
{
    class cLevel
    {
        public string loading_title;
        public string loding_text;
        public int num;
        public cMusicLevel musicLevel;
        public cLight light;


    }

    /// <summary>
    /// One queued camera change read by loadXml: original means return to the default view;
    /// otherwise dir, speed (the sweep duration) and distance apply.
    /// </summary>
    class cSweetCam
    {
        public bool original;
        public Vector3 dir;
        public float distance;
        public float speed;
        public float pos;
    }

    public class cCamera
    {
        const float sweetSpeed = 1;
        /// <summary>
        /// Default sweep duration and distance used by resetSweet and resetCamera.
        /// </summary>
        const float sweetDistance = 3500;
        
        //Placement
        public Vector3 posicion;
        public Vector3 target = new Vector3(0, 0, 0);//(0,0,0)

        //Direction info
        public Vector3 direction = new Vector3(0.0f, 1.0f, -0.1f);
        private float distance = 3500.0f;

        /// <summary>
        /// Target direction of the last sweep; resetCamera returns to it, so it is the start
        /// direction only until a sweep is made.
        /// </summary>
        private Vector3 sweetDir = new Vector3(0.0f, 1.0f, -0.1f);
        private float sweetSpeedAct = sweetSpeed;

        //frustrum
        private BoundingFrustum frustrum;

        //Velocity Camara
        public Vector3 velocity = new Vector3();

        //Movimiento SweetPoint Camara info
        private Curve dX = new Curve();
        private Curve dY = new Curve();
        private Curve dZ = new Curve();
        private Curve dDist = new Curve();
        private float currentTime = 0;
        private List<cSweetCam> cams = new List<cSweetCam>();
        private bool sweetMode;

        public struct MargenesEscena
        {
            public Plane UP;
            public Plane DOWN;
            public Plane TOP;
            public Plane BOTTOM;
            public Plane RIGHT;
            public Plane LEFT;
        }
        /// <summary>
        /// Six planes through the frustum corners, rebuilt on every activate.
        /// </summary>
        public MargenesEscena margenes_escena = new MargenesEscena();

        public cCamera()
        {
            direction.Normalize();
            posicion = target + direction * distance;
            dX = new Curve();
            dY = new Curve();
            dZ = new Curve();
            dDist = new Curve();
            currentTime = 0;
            margenes_escena = new MargenesEscena();
        }

        public Vector3 getPosition()
        {
            return posicion;
        }

        public Vector3 getTarget()
        {
            return target;
        }

        public Vector3 getDirection()
        {
            return direction;
        }

        public float getDistance()
        {
            return distance;
        }

        public void setDirection(Vector3 d)
        {
            direction = d;
        }

        public void setTarget(Vector3 t)
        {
            // Keeps direction and distance and moves the camera so it looks at t; direction is
            // normalized here, so a non-unit value from setDirection or a sweep is corrected
            // before use.
            target = t;
            direction.Normalize();
            posicion = target + direction * distance;
            this.activate();
        }

        public void setPos(Vector3 posicion, Vector3 target)
        {
            // velocity is the displacement since the previous placement.
            velocity = posicion - this.posicion;
            this.posicion = posicion;
            this.target = target;
            // distance is left as it was, so a later setTarget places the camera at the old
            // distance.
            direction = posicion - target;
            direction.Normalize();
            this.activate();
        }

        public void resetCamera()
        {
            direction = sweetDir;
            distance = sweetDistance;
            target.X = 0;
            target.Y = 0;
            target.Z = 0;
            direction.Normalize();
            posicion = target + direction * distance;
            this.activate();
        }

        public void activate()
        {
            cGameParams.view = Matrix.CreateLookAt(posicion, target, Vector3.Up);
            frustrum = new BoundingFrustum(cGameParams.view * cGameParams.projection);

			//camara de perspectiva
            Vector3[] coord = cGameParams.camera.getCorners();
            margenes_escena.TOP = new Plane(coord[0], coord[1], coord[4]);
            margenes_escena.RIGHT = new Plane(coord[1], coord[2], coord[5]);
            margenes_escena.BOTTOM = new Plane(coord[2], coord[3], coord[6]);
            margenes_escena.LEFT = new Plane(coord[3], coord[0], coord[7]);
            margenes_escena.UP = new Plane(coord[0], coord[1], coord[2]);
            margenes_escena.DOWN = new Plane(coord[4], coord[5], coord[6]);
        }

        public void activateMenuMode()
        {
            // Fixed view 350 units out on -Z looking at the origin; posicion, target and the scene
            // planes are left unchanged.
            Vector3 dir = new Vector3(0.0f, 0, -0.5f);
            dir.Normalize();
            dir *= 350;
            cGameParams.view = Matrix.CreateLookAt(dir, Vector3.Zero, Vector3.Up);
            frustrum = new BoundingFrustum(cGameParams.view * cGameParams.projection);
        }

        public Vector3[] getCorners()
        {
            return frustrum.GetCorners();
        }

        public bool isVisible(ref BoundingBox box)
        {
            bool retorno = false;
            // Boxes that are only partly inside the frustum count as visible.
            retorno = ((frustrum.Contains(box) == ContainmentType.Contains) ||
                    (frustrum.Contains(box) == ContainmentType.Intersects));
            return retorno;
        }

        public bool isVisible(ref BoundingSphere sphere)
        {
            bool retorno = false;
            retorno = ((frustrum.Contains(sphere) == ContainmentType.Contains) ||
                     (frustrum.Contains(sphere) == ContainmentType.Intersects));
            return retorno;
        }

        public bool isVisible(ref Vector3 position)
        {
            bool retorno = false;
            retorno = (frustrum.Contains(position) == ContainmentType.Contains) ||
                     (frustrum.Contains(position) == ContainmentType.Intersects);
            return retorno;
        }

        public void changeSweetDir(Vector3 d)
        {
            // The overloads default to a duration of sweetSpeed and to the current distance.
            this.changeSweetDir(d, sweetSpeed, distance);
        }

        public void changeSweetDir(Vector3 d, float speed)
        {
            this.changeSweetDir(d, speed, distance);
        }

        public void changeSweetDir(Vector3 d, float speed, float dist)
        {
            // Each curve runs from the current value at time 0 to the target at time speed, so
            // speed is a duration: with speed 2, the camera reaches d after two units of elapsed
            // time.
            d.Normalize();
            sweetDir = d;
            sweetSpeedAct = speed;
            sweetMode = true;
            dX.Keys.Clear();
            dX.Keys.Add(new CurveKey(0, direction.X));
            dX.Keys.Add(new CurveKey(speed, d.X));
            dY.Keys.Clear();
            dY.Keys.Add(new CurveKey(0, direction.Y));
            dY.Keys.Add(new CurveKey(speed, d.Y));
            dZ.Keys.Clear();
            dZ.Keys.Add(new CurveKey(0, direction.Z));
            dZ.Keys.Add(new CurveKey(speed, d.Z));
            dDist.Keys.Clear();
            dDist.Keys.Add(new CurveKey(0, distance));
            dDist.Keys.Add(new CurveKey(speed, dist));
            currentTime = 0;
        }

        //Se pasa a la situacion original
        public void resetSweet()
        {
            this.changeSweetDir(new Vector3(0.0f, 1.0f, -0.1f), sweetSpeed, sweetDistance);
        }

        //actualiza la camara
        public void update(float elapsed)
        {           
            // While a sweep runs, queued changes wait; once it ends, the next one can start.
            if (sweetMode)
            {               
                currentTime += elapsed;
                if (currentTime < sweetSpeedAct)
                {
                    // The interpolated direction may not be unit length; setTarget normalizes it
                    // and rebuilds the view.
                    direction.X = dX.Evaluate(currentTime);
                    direction.Y = dY.Evaluate(currentTime);
                    direction.Z = dZ.Evaluate(currentTime);
                    distance = dDist.Evaluate(currentTime);
                    this.setTarget(target);
                }
                else
                {
                    sweetMode = false;
                }
            }
            else
            {
                if (cams.Count > 0)
                {
                    // Only the head of the list is checked, so entries must come in increasing pos
                    // order. An entry that is due starts a sweep and is removed, and the next
                    // waits for that sweep to end.
                    if (cams[0].pos <= cGameParams.escenario.getScrollPos())
                    {
                        if (cams[0].original)
                        {
                            resetSweet();
                        }
                        else
                        {
                            changeSweetDir(cams[0].dir, cams[0].speed, cams[0].distance);
                        }
                        cams.Remove(cams[0]);
                    }
                }
            }

            cDebugForms.printMessage("CAMERA: dir" + direction + " distance" + distance);
        }

        /// <summary>
        /// Reads Content/Level&lt;num&gt;/camera.xml; the cam elements under the first camera
        /// element replace the queue. With original="yes", the other attributes are ignored.
        /// Otherwise speed, dirX, dirY and dirZ are required, or float.Parse throws, and distance
        /// defaults to 3500.
        /// </summary>
        public void loadXml(int num)
        {
            cams.Clear();
            Stream fXml = File.OpenRead("Content/Level" + num + "/camera.xml");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(fXml);

            XmlNodeList camera = xmlDoc.GetElementsByTagName("camera");
            XmlNodeList xmllista = ((XmlElement)camera[0]).GetElementsByTagName("cam");
            foreach (XmlElement node in xmllista)
            {
                cSweetCam cam = new cSweetCam();
                cam.pos = float.Parse(node.GetAttribute("pos"), cGameParams.floatParser);
                if (node.GetAttribute("original").Equals("yes"))
                {
                    cam.original = true;
                }
                else
                {
                    cam.original = false;
                    cam.speed = float.Parse(node.GetAttribute("speed"), cGameParams.floatParser);
                    float dirX = float.Parse(node.GetAttribute("dirX"), cGameParams.floatParser);
                    float dirY = float.Parse(node.GetAttribute("dirY"), cGameParams.floatParser);
                    float dirZ = float.Parse(node.GetAttribute("dirZ"), cGameParams.floatParser);
                    cam.dir = new Vector3(dirX, dirY, dirZ);
                    if (node.GetAttribute("distance") != "")
                    {
                        cam.distance = float.Parse(node.GetAttribute("distance"), cGameParams.floatParser);
                    }
                    else
                    {
                        cam.distance = sweetDistance;
                    }
                }
                cams.Add(cam);
            }
            fXml.Close();
            fXml.Dispose();
        }
    }
}
