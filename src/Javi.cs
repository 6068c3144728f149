/*
 * Loads and draws 3D models. cMesh wraps an XNA Model with a position, a scale, rotations and a
 * lighting flag. Its render overloads build a world matrix and push it, with the global view,
 * projection and light from cGameParams, into the first effect of each mesh: either a BasicEffect
 * or a custom shader with named parameters. It also gives world-space bounding boxes taken from
 * the model's Tag and a merged bounding sphere. cMeshManager reads a level's meshes.xml, loads
 * each model, fills in its settings and collision structures in a fixed order, and keeps the
 * meshes by name.
 */
#region Using Statements
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace ProjectIsagoras
{

    public class cMesh
    {
        /// <summary>
        /// getBoundingBox needs the model's Tag to be an object array, with a name-to-BoundingBox
        /// dictionary at index 0 and a whole-model BoundingBox at index 2.
        /// </summary>
        public Model modelo;
        /// <summary>
        /// Uniform scale used by the overloads that take no scale, by both bounding boxes and by
        /// the radius from getSphere. loadMeshes sets it to 1 when the XML gives none, but a cMesh
        /// made with the constructor starts at 0.
        /// </summary>
        public float scale;
        /// <summary>
        /// loadMeshes stores rot_x and rot_z in radians, converted from degrees in the XML.
        /// </summary>
        public float rot_x;
        public float rot_z;
        /// <summary>
        /// When true, the BasicEffect paths call EnableDefaultLighting. False turns nothing off,
        /// and the shader path ignores it.
        /// </summary>
        public bool light;
        /// <summary>
        /// Translation added last to every world matrix and to the bounding boxes.
        /// </summary>
        public Vector3 pos;


        /// <summary>
        /// Working value reused by getSphere, where a radius of 0 means nothing has been merged
        /// yet.
        /// </summary>
        private BoundingSphere sphere = new BoundingSphere();

        /// <summary>
        /// Estructura de colisión en modo caja aproximada a la mesh;
        /// </summary>
        public Source.Mayas.cEstructuraColision EC;

        /// <summary>
        /// Keyed by the bone index of the mesh part. It stays null unless the XML has ECS_MESH_PART
        /// elements.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, Source.Mayas.cEstructuraColision> ECs_mesh_parts;

        /// <summary>
        /// Only the position is given a value here, so scale must be set before any overload that
        /// relies on the field.
        /// </summary>
        public cMesh()
        {
            pos = new Vector3(0, 20, 0);
        }

        public void render()
        {
            render(0, 0, 0, scale);
        }

        public void render(float rotZ)
        {
            render(0, 0, rotZ, scale);
        }
        public void render(float rotX, float rotY, float rotZ)
        {
            render(rotX, rotY, rotZ, scale);
        }

        /// <summary>
        /// The named box is scaled and then offset by pos, with no rotation. Example: Min
        /// (-1,0,-1), scale 2, pos (0,20,0) gives (-2,20,-2). An unknown name makes the dictionary
        /// lookup throw.
        /// </summary>
        public BoundingBox getBoundingBox(string mesh_part_name)
        {
            Dictionary<String, BoundingBox> dictionary_boundings = ((Dictionary<String, BoundingBox>)(((object[])modelo.Tag)[0]));
            BoundingBox b = new BoundingBox(dictionary_boundings[mesh_part_name].Min * scale + pos, dictionary_boundings[mesh_part_name].Max * scale + pos);
            return b;
        }

        public BoundingBox getBoundingBox()
        {
            // Same scale-then-offset mapping as above, applied to the whole-model box.
            BoundingBox boundingMesh = (BoundingBox)(((object[])modelo.Tag)[2]);
            BoundingBox b = new BoundingBox(boundingMesh.Min * scale + pos, boundingMesh.Max * scale + pos);
            return b;
        }
        /// <summary>
        /// Each mesh's full world matrix comes from the caller's dictionary, keyed by its parent
        /// bone index, so pos, scale and the bone transforms copied below are not applied. Every
        /// mesh's bone index must be a key. Depth testing and depth writes are switched on first.
        /// </summary>
        public void render(ref Dictionary<int, Matrix> transformaciones)
        {
            Matrix[] transforms = new Matrix[modelo.Bones.Count];
            modelo.CopyAbsoluteBoneTransformsTo(transforms);
            GraphicsDevice device = cGameParams.graphics.GraphicsDevice;
            device.RenderState.DepthBufferEnable = true;
            device.RenderState.DepthBufferWriteEnable = true;

            foreach (ModelMesh mesh in modelo.Meshes)
            {
                // Only the first effect of each mesh is set up. Other effects on the same mesh
                // keep whatever values they last had.
                Effect effect = mesh.Effects[0];
                Int32 mesh_index = mesh.ParentBone.Index;
                if (effect is BasicEffect)
                {
                    if (light)
                    {
                        ((BasicEffect)effect).EnableDefaultLighting();
                    }
                    ((BasicEffect)effect).View = cGameParams.view;
                    ((BasicEffect)effect).Projection = cGameParams.projection;
                    ((BasicEffect)effect).World = transformaciones[mesh_index];
                }
                else    // it must be an EnvironmentalMapping/RimLighting shader
                {
                    // Shader path: each named parameter must exist in the effect.
                    effect.Parameters["World"].SetValue(transformaciones[mesh_index]);
                    effect.Parameters["View"].SetValue(cGameParams.view);
                    effect.Parameters["Projection"].SetValue(cGameParams.projection);
                    effect.Parameters["LightPosition"].SetValue(cGameParams.light.lightPosition);
                    effect.Parameters["LightColor"].SetValue(cGameParams.light.lightColor);
                    effect.Parameters["AmbientLightColor"].SetValue(cGameParams.light.ambientLightColor);
                    effect.Parameters["Shininess"].SetValue(cGameParams.light.shininess);
                    effect.Parameters["SpecularPower"].SetValue(cGameParams.light.specularPower);
                    effect.Parameters["DiffuseColor"].SetValue(Vector3.One);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Builds scale × rotX × rotY × rotZ × translation, leaving out factors that would be
        /// identity. Under XNA's row-vector convention this scales first and translates last.
        /// Example: scale 1, rotY 0.5 and the rest 0 gives RotationY(0.5) × Translation(pos). Each
        /// branch equals the full product.
        /// </summary>
        Matrix getTransform(float rotX, float rotY, float rotZ, float scale)
        {

            Matrix transform;
            //primero la escala
            //despues la rotacion
            //tercero la traslacion
            if (scale != 1)
            {
                transform = Matrix.CreateScale(scale);
                if (rotX != 0) { transform = transform * Matrix.CreateRotationX(rotX); }
                if (rotY != 0) { transform = transform * Matrix.CreateRotationY(rotY); }
                if (rotZ != 0) { transform = transform * Matrix.CreateRotationZ(rotZ); }
                transform = transform * Matrix.CreateTranslation(pos);
            }
            else
            {
                if (rotX != 0)
                {
                    transform = Matrix.CreateRotationX(rotX);
                    if (rotY != 0) { transform = transform * Matrix.CreateRotationY(rotY); }
                    if (rotZ != 0) { transform = transform * Matrix.CreateRotationZ(rotZ); }
                    transform = transform * Matrix.CreateTranslation(pos);
                }
                else if (rotY != 0)
                {
                    transform = Matrix.CreateRotationY(rotY);
                    if (rotZ != 0) { transform = transform * Matrix.CreateRotationZ(rotZ); }
                    transform = transform * Matrix.CreateTranslation(pos);
                }
                else if (rotZ != 0)
                {
                    transform = Matrix.CreateRotationZ(rotZ);
                    transform = transform * Matrix.CreateTranslation(pos);
                }
                else
                {
                    // No scale and no rotation: only the translation remains.
                    transform = Matrix.CreateTranslation(pos);
                }
            }
            return transform;
        }

        /// <summary>
        /// Draws at the given scale with no rotation, and the given color replaces the material
        /// color. BasicEffect.DiffuseColor keeps that value after the call. Depth state is left as
        /// it is.
        /// </summary>
        public void render_weakness(ref Vector3 diffuseColor, float scale)
        {
            // World is the bone's absolute transform, then scale, then translation.
            Matrix transform = Matrix.CreateScale(scale) * Matrix.CreateTranslation(pos);

            Matrix[] transforms = new Matrix[modelo.Bones.Count];
            modelo.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in modelo.Meshes)
            {
                Effect effect = mesh.Effects[0];

                if (effect is BasicEffect)
                {
                    if (light)
                    {
                        ((BasicEffect)effect).EnableDefaultLighting();
                    }
                    ((BasicEffect)effect).View = cGameParams.view;
                    ((BasicEffect)effect).Projection = cGameParams.projection;
                    ((BasicEffect)effect).World = transforms[mesh.ParentBone.Index] * transform;
                    ((BasicEffect)effect).DiffuseColor = diffuseColor;

                }
                else    // it must be an EnvironmentalMapping/RimLighting shader
                {
                    effect.Parameters["World"].SetValue(transforms[mesh.ParentBone.Index] * transform);
                    effect.Parameters["View"].SetValue(cGameParams.view);
                    effect.Parameters["Projection"].SetValue(cGameParams.projection);
                    effect.Parameters["LightPosition"].SetValue(cGameParams.light.lightPosition);
                    effect.Parameters["LightColor"].SetValue(cGameParams.light.lightColor);
                    effect.Parameters["AmbientLightColor"].SetValue(cGameParams.light.ambientLightColor);
                    effect.Parameters["Shininess"].SetValue(cGameParams.light.shininess);
                    effect.Parameters["SpecularPower"].SetValue(cGameParams.light.specularPower);
                    effect.Parameters["DiffuseColor"].SetValue(diffuseColor);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// The caller's rotation matrix is followed by the translation, and the scale field is
        /// ignored.
        /// </summary>
        public void render(ref Matrix rotacion, ref Vector3 diffuseColor)
        {
            // Any scale the caller wants must already be inside rotacion.
            Matrix transform = rotacion * Matrix.CreateTranslation(pos);

            Matrix[] transforms = new Matrix[modelo.Bones.Count];
            modelo.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in modelo.Meshes)
            {
                Effect effect = mesh.Effects[0];

                if (effect is BasicEffect)
                {
                    if (light)
                    {
                        ((BasicEffect)effect).EnableDefaultLighting();
                    }
                    ((BasicEffect)effect).View = cGameParams.view;
                    ((BasicEffect)effect).Projection = cGameParams.projection;
                    ((BasicEffect)effect).World = transforms[mesh.ParentBone.Index] * transform;
                    ((BasicEffect)effect).DiffuseColor = diffuseColor;
                }
                else    // it must be an EnvironmentalMapping/RimLighting shader
                {
                    effect.Parameters["World"].SetValue(transforms[mesh.ParentBone.Index] * transform);
                    effect.Parameters["View"].SetValue(cGameParams.view);
                    effect.Parameters["Projection"].SetValue(cGameParams.projection);
                    effect.Parameters["LightPosition"].SetValue(cGameParams.light.lightPosition);
                    effect.Parameters["LightColor"].SetValue(cGameParams.light.lightColor);
                    effect.Parameters["AmbientLightColor"].SetValue(cGameParams.light.ambientLightColor);
                    effect.Parameters["Shininess"].SetValue(cGameParams.light.shininess);
                    effect.Parameters["SpecularPower"].SetValue(cGameParams.light.specularPower);
                    effect.Parameters["DiffuseColor"].SetValue(diffuseColor);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Each mesh turns about Z by rotZ[bone index - 1], between its bone transform and the
        /// translation, with no scale. Example: a mesh on bone 3 uses rotZ[2], so rotZ needs an
        /// entry for every mesh bone from index 1 upward.
        /// </summary>
        public void render_player(ref float[] rotZ, ref Vector3 diffuseColor)
        {

            Matrix transform = Matrix.CreateTranslation(pos);

            Matrix[] transforms = new Matrix[modelo.Bones.Count];
            modelo.CopyAbsoluteBoneTransformsTo(transforms);

            cGameParams.graphics.GraphicsDevice.RenderState.DepthBufferEnable = true;

            foreach (ModelMesh mesh in modelo.Meshes)
            {
                Effect effect = mesh.Effects[0];

                if (effect is BasicEffect)
                {
                    if (light)
                    {
                        ((BasicEffect)effect).EnableDefaultLighting();
                    }
                    ((BasicEffect)effect).View = cGameParams.view;
                    ((BasicEffect)effect).Projection = cGameParams.projection;
                    ((BasicEffect)effect).World = transforms[mesh.ParentBone.Index] * Matrix.CreateRotationZ(rotZ[mesh.ParentBone.Index - 1]) * transform;
                    ((BasicEffect)effect).EmissiveColor = diffuseColor;
                }
                else    // it must be an EnvironmentalMapping/RimLighting shader
                {
                    effect.Parameters["World"].SetValue(transforms[mesh.ParentBone.Index] * Matrix.CreateRotationZ(rotZ[mesh.ParentBone.Index - 1]) * transform);
                    effect.Parameters["View"].SetValue(cGameParams.view);
                    effect.Parameters["Projection"].SetValue(cGameParams.projection);
                    effect.Parameters["LightPosition"].SetValue(cGameParams.light.lightPosition);
                    effect.Parameters["LightColor"].SetValue(cGameParams.light.lightColor);
                    effect.Parameters["AmbientLightColor"].SetValue(cGameParams.light.ambientLightColor);
                    effect.Parameters["Shininess"].SetValue(cGameParams.light.shininess);
                    effect.Parameters["SpecularPower"].SetValue(cGameParams.light.specularPower);
                    effect.Parameters["DiffuseColor"].SetValue(diffuseColor);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Main draw: the bone transform followed by the matrix from getTransform. The other
        /// overloads without a matrix funnel into this one.
        /// </summary>
        public void render(float rotX, float rotY, float rotZ, float scale)
        {
            Matrix transform = getTransform(rotX, rotY, rotZ, scale);

            Matrix[] transforms = new Matrix[modelo.Bones.Count];
            modelo.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in modelo.Meshes)
            {
                Effect effect = mesh.Effects[0];
                // Depth testing is turned on through each effect's device before every mesh is
                // drawn.
                effect.GraphicsDevice.RenderState.DepthBufferEnable = true;
                if (effect is BasicEffect)
                {
                    if (light)
                    {
                        ((BasicEffect)effect).EnableDefaultLighting();
                    }
                    ((BasicEffect)effect).View = cGameParams.view;
                    ((BasicEffect)effect).Projection = cGameParams.projection;
                    ((BasicEffect)effect).World = transforms[mesh.ParentBone.Index] * transform;
                }
                else    // it must be an EnvironmentalMapping/RimLighting shader
                {
                    effect.Parameters["World"].SetValue(transforms[mesh.ParentBone.Index] * transform);
                    effect.Parameters["View"].SetValue(cGameParams.view);
                    effect.Parameters["Projection"].SetValue(cGameParams.projection);
                    effect.Parameters["LightPosition"].SetValue(cGameParams.light.lightPosition);
                    effect.Parameters["LightColor"].SetValue(cGameParams.light.lightColor);
                    effect.Parameters["AmbientLightColor"].SetValue(cGameParams.light.ambientLightColor);
                    effect.Parameters["Shininess"].SetValue(cGameParams.light.shininess);
                    effect.Parameters["SpecularPower"].SetValue(cGameParams.light.specularPower);
                    // The shader gets white as its diffuse color, so the texture or lighting
                    // colors come through unchanged.
                    effect.Parameters["DiffuseColor"].SetValue(Vector3.One);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Draws at scl for this call only, without changing the scale field.
        /// </summary>
        public void renderScaled(Single scl)
        {
            render(0, 0, 0, scl);
        }

        /// <summary>
        /// Merges every mesh's bounding sphere, moved by its absolute bone transform, then
        /// multiplies the radius by scale. The center is neither scaled nor offset by pos. Example:
        /// a single mesh sphere of radius 3 with scale 2 gives radius 6 and an unchanged center.
        /// </summary>
        public BoundingSphere getSphere()
        {
            // Reset so the first mesh below replaces the sphere instead of merging with the
            // previous call's result.
            sphere.Radius = 0;



            Matrix[] transforms = new Matrix[modelo.Bones.Count];
            modelo.CopyAbsoluteBoneTransformsTo(transforms);
            foreach (ModelMesh mesh in modelo.Meshes)
            {
                BoundingSphere sphereMesh = mesh.BoundingSphere;
                sphereMesh.Transform(ref transforms[mesh.ParentBone.Index], out sphereMesh);
                // A transformed sphere of radius 0 would leave this marker in place, so the next
                // mesh replaces it.
                if (sphere.Radius == 0)
                {
                    sphere = sphereMesh;
                }
                else
                {
                    sphere = BoundingSphere.CreateMerged(sphere, sphereMesh);
                }
            }
            sphere.Radius *= scale;
            return sphere;
        }
    }

    /// <summary>
    /// Keeps the meshes of the current level by the name given in meshes.xml.
    /// </summary>
    public class cMeshManager
    {
        public Dictionary<String, cMesh> list_meshes = new Dictionary<string, cMesh>();

        /// <summary>
        /// Replaces all meshes with those of level num. For example, num 2 reads
        /// Content/Level2/meshes.xml. Within each mesh, the model and scale are set before the
        /// collision structures are built, because those are sized from getSphere.
        /// </summary>
        public void loadMeshes(Int32 num)
        {
            list_meshes.Clear();
            System.IO.Stream stream = System.IO.File.OpenRead(@"Content/Level" + num + "/meshes.xml");
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while the file loads.
            doc.XmlResolver = null;
            doc.Load(stream);

            System.Xml.XmlNodeList nodo = doc.GetElementsByTagName("meshes");
            // Only the first meshes element is read.
            System.Xml.XmlNodeList meshes = ((System.Xml.XmlElement)nodo[0]).GetElementsByTagName("mesh");

            foreach (System.Xml.XmlElement mesh in meshes)
            {
                // The name is both the model asset name and the dictionary key, so a repeated name
                // makes Add throw.
                String name = mesh.GetAttribute("name").ToString();
                cMesh cMesh = new cMesh();
                cMesh.modelo = LoadMesh(name);
                if (mesh.HasAttribute("scale"))
                {
                    // Parsed with cGameParams.floatParser as the format provider.
                    cMesh.scale = Single.Parse(mesh.GetAttribute("scale"), cGameParams.floatParser);
                }
                else
                {
                    cMesh.scale = 1;
                }

                if (mesh.HasAttribute("rotation_x"))
                {
                    // The XML gives degrees. For example, 90 becomes about 1.5708 radians.
                    cMesh.rot_x = MathHelper.ToRadians(Single.Parse(mesh.GetAttribute("rotation_x"), cGameParams.floatParser));
                }
                else
                {
                    cMesh.rot_x = 0;
                }

                if (mesh.HasAttribute("rotation_z"))
                {
                    cMesh.rot_z = MathHelper.ToRadians(Single.Parse(mesh.GetAttribute("rotation_z"), cGameParams.floatParser));
                }
                else
                {
                    cMesh.rot_z = 0;
                }

                if (mesh.HasAttribute("lighting"))
                {
                    // Boolean.Parse accepts true or false in any letter case and throws on any
                    // other text.
                    cMesh.light = Boolean.Parse(mesh.GetAttribute("lighting"));
                }
                else
                {
                    cMesh.light = false;
                }

                //para set las Estructuras de colision
                System.Xml.XmlNodeList _ecs = mesh.GetElementsByTagName("ECS");
                // Uses a complex structure from the first ECS child if there is one, and a simple
                // one otherwise. Both start from the bounding sphere.
                if (_ecs.Count > 0)
                {
                    Source.Mayas.cEstructuraColisionCompleja ec = new Source.Mayas.cEstructuraColisionCompleja(cMesh.getSphere());
                    System.Xml.XmlElement s = (System.Xml.XmlElement)_ecs[0];
                    ec.loadXML(s);
                    cMesh.EC = ec;
                }
                else
                {
                    Source.Mayas.cEstructuraColisionSimple ec = new Source.Mayas.cEstructuraColisionSimple(cMesh.getSphere());
                    cMesh.EC = ec;
                }

                //la carrega de les Estructures de Colisio de les mesh_parts
                System.Xml.XmlNodeList ec_s = mesh.GetElementsByTagName("ECS_MESH_PART");
                if (ec_s.Count > 0)
                {
                    cMesh.ECs_mesh_parts = new System.Collections.Generic.Dictionary<int, Source.Mayas.cEstructuraColision>();

                    foreach (System.Xml.XmlElement e in ec_s)
                    {
                        Source.Mayas.cEstructuraColisionCompleja ec = new Source.Mayas.cEstructuraColisionCompleja(cMesh.getSphere());
                        ec.loadXML(e);
                        //obtinc el index del mesh_part corresponent a aquesta estructura de colisio
                        String mesh_part_name = e.GetAttribute("mesh_part_name");
                        // The part is found by bone name, and the lookup throws if no bone has
                        // that name. Two entries for the same part leave the last one.
                        Int32 mesh_index = cMesh.modelo.Bones[mesh_part_name].Index;

                        cMesh.ECs_mesh_parts[mesh_index] = ec;

                    }
                }




                list_meshes.Add(name, cMesh);
            }
            stream.Close();
            stream.Dispose();

        }

        public cMesh getMesh(String name)
        {
            // An unknown name throws KeyNotFoundException.
            return list_meshes[name];
        }


        public Model LoadMesh(String name)
        {
            // ContentManager caches by asset name, so entries naming the same model share one
            // Model and its effects.
            return cGameParams.content.Load<Model>(
          "Content/Models/" + name);
        }
    }
}
