/*
 * Light parameters for a level: position, light and ambient colors, and two specular values. They
 * stay white at the origin until loadXML fills them from attributes of one XML element.
 */
using System;
using Microsoft.Xna.Framework;
using System.Xml;

namespace ProjectIsagoras
{
    class cLight
    {
        public Vector3 lightPosition;
        public Vector4 lightColor;
        public Vector4 ambientLightColor;
        public float shininess = 0.3f;
        public float specularPower = 4.0f;

        public cLight()
        {
            lightPosition = Vector3.Zero;
            lightColor = Vector4.One;
            ambientLightColor = Vector4.One;
        }

        public void loadXML(XmlElement nodo)
        {
            // Vectors are space-separated numbers parsed with cGameParams.floatParser: three for
            // the position and four for each color, in X Y Z W order. A missing or short attribute
            // throws, leaving the fields parsed before it already overwritten.
            string campo = nodo.GetAttribute("lightPosition");
            string[] array = campo.Split(' ');
            lightPosition.X = float.Parse(array[0], cGameParams.floatParser);
            lightPosition.Y = float.Parse(array[1], cGameParams.floatParser);
            lightPosition.Z = float.Parse(array[2], cGameParams.floatParser);

            campo = nodo.GetAttribute("lightColor");
            array = campo.Split(' ');
            lightColor.X = float.Parse(array[0], cGameParams.floatParser);
            lightColor.Y = float.Parse(array[1], cGameParams.floatParser);
            lightColor.Z = float.Parse(array[2], cGameParams.floatParser);
            lightColor.W = float.Parse(array[3], cGameParams.floatParser);

            campo = nodo.GetAttribute("ambientLightColor");
            array = campo.Split(' ');
            ambientLightColor.X = float.Parse(array[0], cGameParams.floatParser);
            ambientLightColor.Y = float.Parse(array[1], cGameParams.floatParser);
            ambientLightColor.Z = float.Parse(array[2], cGameParams.floatParser);
            ambientLightColor.W = float.Parse(array[3], cGameParams.floatParser);

            // Both attributes are required; their field defaults apply only when loadXML is never
            // called.
            shininess = float.Parse(nodo.GetAttribute("shininess"), cGameParams.floatParser);
            specularPower = float.Parse(nodo.GetAttribute("specularPower"), cGameParams.floatParser);
        }
    }
}
