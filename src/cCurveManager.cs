/*
 * Loads named XNA curves and ship movement definitions from XML and evaluates them by integer
 * index. load reads curves.xml first, giving each curve an index in document order and publishing
 * a few indices to CurveType. It then reads shipMovements.xml, whose entries refer to curves by
 * name, so curves must be loaded first. Both update overloads index straight into the loaded
 * arrays, so load must run before either is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;


namespace ProjectIsagoras
{
    class cCurveManager
    {
        Curve[] curves;
        Dictionary<string, int> filenameToCurvetype;

        cShipMovement[] shipMovements;
        Dictionary<string, int> filenameToShipmovementtype;

        /// <summary>
        /// A single status instance is reused by every movement update call.
        /// </summary>
        cShipMovementStatus status = new cShipMovementStatus();

        public cCurveManager()
        {
            filenameToCurvetype = new Dictionary<string, int>();
            filenameToShipmovementtype = new Dictionary<string, int>();
        }

        /// <summary>
        /// Offsets initial_position by each axis curve evaluated at currentTime, and axes without a
        /// curve keep the initial value; e.g. initial (100,0,50) with only curveX giving 30 returns
        /// (130,0,50). end becomes true once currentTime exceeds the movement's time. The same
        /// status object is returned on every call, so callers must copy it before calling again.
        /// </summary>
        public cShipMovementStatus update(int ship_movement, ref Vector3 initial_position, float currentTime)
        {
            status.pos.X = initial_position.X;
            status.pos.Y = initial_position.Y;
            status.pos.Z = initial_position.Z;

            cShipMovement currMovs = shipMovements[ship_movement];

            if (currMovs.curveX != null)
            {
                status.pos.X = initial_position.X + currMovs.curveX.Evaluate(currentTime);
            }
            if (currMovs.curveY != null)
            {
                status.pos.Y = initial_position.Y + currMovs.curveY.Evaluate(currentTime);
            }
            if (currMovs.curveZ != null)
            {
                status.pos.Z = initial_position.Z + currMovs.curveZ.Evaluate(currentTime);
            }
            status.end = currentTime > currMovs.time;
            return status;
        }


        /// <summary>
        /// currentTime is the curve's time position, not a frame delta.
        /// </summary>
        public float update(int curve_type, float currentTime)
        {
            // An index outside the loaded curves throws IndexOutOfRangeException.
            return curves[curve_type].Evaluate(currentTime);
        }

        public void load()
        {
            string path = "Content/curves.xml";
            Stream sr = File.OpenRead(path);
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the XML are not fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(sr);
            XmlNodeList bloqueCurves = xmlDoc.GetElementsByTagName("curve");
            // Sized to the number of curve elements; loadCurve fills it in order.
            curves = new Curve[bloqueCurves.Count];
            for (int i = 0; i < bloqueCurves.Count; i++)
            {
                loadCurve((XmlElement)bloqueCurves[i]);
            }

            sr.Close();
            sr = File.OpenRead("Content/GameElements/shipMovements.xml");
            xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(sr);
            XmlNodeList bloqueShipMovements = xmlDoc.GetElementsByTagName("shipmovs");
            // Only shipmov elements inside the first shipmovs element are read.
            XmlNodeList shipMovs = ((XmlElement)bloqueShipMovements[0]).GetElementsByTagName("shipmov");
            shipMovements = new cShipMovement[shipMovs.Count];
            int u = 0;
            foreach (XmlElement shipMov in shipMovs)
            {
                new cSweetCam();
                cShipMovement shipMovement = new cShipMovement();
                if (shipMov.HasAttribute("curveX"))
                {
                    // Curve names resolve through getCurveType, so an unknown name throws
                    // KeyNotFoundException.
                    shipMovement.curveX = curves[getCurveType(shipMov.GetAttribute("curveX"))];
                }
                if (shipMov.HasAttribute("curveY"))
                {
                    shipMovement.curveY = curves[getCurveType(shipMov.GetAttribute("curveY"))];
                }
                if (shipMov.HasAttribute("curveZ"))
                {
                    shipMovement.curveZ = curves[getCurveType(shipMov.GetAttribute("curveZ"))];
                }
                // The movement's duration, after which update reports end.
                shipMovement.time = float.Parse(shipMov.GetAttribute("time"),cGameParams.floatParser);
                   
            

                // A duplicate movement name makes Add throw ArgumentException.
                filenameToShipmovementtype.Add(shipMov.GetAttribute("name"), u);
                shipMovements[u] = shipMovement;
                u++;
            }
            sr.Close();
            sr.Dispose();
        }

        /// <summary>
        /// The Keys text is split on single spaces into groups of five tokens: position, value,
        /// tangent in, tangent out and continuity. E.g. "0 0 0 0 Smooth 1 5 0 0 Smooth" gives two
        /// keys. A token count that is not a multiple of five, or a doubled space, makes parsing
        /// throw.
        /// </summary>
        private void loadCurve(XmlElement element)
        {
            Curve curve = new Curve();


            XmlElement preLoop = (XmlElement)element.GetElementsByTagName("PreLoop")[0];
            XmlElement postLoop = (XmlElement)element.GetElementsByTagName("PostLoop")[0];
            XmlElement keys = (XmlElement)element.GetElementsByTagName("Keys")[0];

            // Loop types and continuity values are matched case-insensitively.
            curve.PreLoop = (CurveLoopType)Enum.Parse(typeof(CurveLoopType), preLoop.InnerText, true);
            curve.PostLoop = (CurveLoopType)Enum.Parse(typeof(CurveLoopType), postLoop.InnerText, true);
            string[] keyss = keys.InnerText.ToString().Split(new char[]
		{
			' '
		});

            for (int i = 0; i < keyss.Length; i += 5)
            {
                // The en-US culture makes '.' the decimal separator whatever the system locale.
                float position = float.Parse(keyss[i],NumberStyles.Float,new CultureInfo("en-US"));
                float value = float.Parse(keyss[i + 1],NumberStyles.Float,new CultureInfo("en-US"));
                float tangentIn = float.Parse(keyss[i + 2],NumberStyles.Float,new CultureInfo("en-US"));
                float tangentOut = float.Parse(keyss[i + 3],NumberStyles.Float,new CultureInfo("en-US"));
                CurveContinuity continuity = (CurveContinuity)Enum.Parse(typeof(CurveContinuity), keyss[i + 4], true);
                curve.Keys.Add(new CurveKey(position, value, tangentIn, tangentOut, continuity));
            }

            // The index equals the number of curves already named, which matches the array order
            // because each call adds exactly one curve.
            int currentType = filenameToCurvetype.Count;
            string name = element.GetAttribute("name");
            filenameToCurvetype.Add(name, currentType);
            curves[currentType] = curve;
            // The names listed here publish their index to CurveType statics, such as the default
            // enemy shot speed.
            switch (name)
            {               
                case "zero":
                    CurveType.ZERO = currentType;
                    break;
                case "invulnerabilidad_isagoras":
                    CurveType.INVULNERABILIDAD_ISAGORAS = currentType;
                    break;
                case "impacto_enemigo":
                    CurveType.IMPACTO_ENEMIGO = currentType;
                    break;
                case "speed_bola_1":
                    CurveType.SPEED_BOLA_DEFAULT = currentType;
                    break;
                
            }
        }

        /// <summary>
        /// An unknown name throws KeyNotFoundException.
        /// </summary>
        public int getCurveType(string name)
        {
            int type;
            type = filenameToCurvetype[name];
            return type;
        }

        public int getShipMovementType(string name)
        {
            int type;
            type = filenameToShipmovementtype[name];
            return type;
        }

        public Curve getCurve(int tipo)
        {
            return curves[tipo];
        }
    }
}
