using System;
using System.Xml;
using Microsoft.Xna.Framework;

namespace ProjectIsagoras.Source.Cinematicas
{
    /// <summary>
    /// One camera shot of a real-time cutscene: the game camera stays at posicion looking at
    /// target for time seconds.
    /// </summary>
    class cCinematicCamera
    {
        /// <summary>
        /// Duration of the shot in seconds.
        /// </summary>
        float time;
        Vector3 posicion;
        Vector3 target;

        float currentTime;

        /// <summary>
        /// Places the camera and returns true once the shot's time has run out.
        /// </summary>
        public bool update(float elapsed)
        {
            currentTime += elapsed;
            // Set on every frame, so the shot holds even if something else moved the camera.
            cGameParams.camera.setPos(posicion, target);
            return currentTime >= time;
        }

        /// <summary>
        /// Reads a camera element: time (seconds), posicion and target ("x y z"). All three are
        /// required.
        /// </summary>
        public void loadXML(XmlElement nodo)
        {
            currentTime = 0;
            time = float.Parse(nodo.GetAttribute("time"), cGameParams.floatParser);
            posicion = leerVector(nodo.GetAttribute("posicion"));
            target = leerVector(nodo.GetAttribute("target"));
        }

        /// <summary>
        /// "x y z" with single spaces between the numbers.
        /// </summary>
        private Vector3 leerVector(String valor)
        {
            String[] xyz = valor.Split(' ');
            return new Vector3(float.Parse(xyz[0], cGameParams.floatParser),
                               float.Parse(xyz[1], cGameParams.floatParser),
                               float.Parse(xyz[2], cGameParams.floatParser));
        }
    }
}
