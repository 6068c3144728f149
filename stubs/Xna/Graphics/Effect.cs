// Stand-in for XNA 3.1: Effect, its parameters, techniques and passes, and BasicEffect. Values are kept; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    public class Effect : GraphicsResource
    {
        internal Effect(GraphicsDevice graphicsDevice, IEnumerable<EffectParameter> parameters, IEnumerable<EffectTechnique> techniques)
            : base(graphicsDevice)
        {
            Parameters = new EffectParameterCollection(new List<EffectParameter>(parameters));
            Techniques = new EffectTechniqueCollection(new List<EffectTechnique>(techniques));
            CurrentTechnique = Techniques[0];
        }

        protected Effect(GraphicsDevice graphicsDevice, Effect cloneSource)
            : this(graphicsDevice, cloneSource.Parameters.Select(p => p.Clone()), cloneSource.Techniques.Select(t => t.Clone()))
        {
            CurrentTechnique = Techniques[cloneSource.CurrentTechnique.Name] ?? Techniques[0];
        }

        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechniqueCollection Techniques { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }

        /// <summary>
        /// Begin, End and CommitChanges do nothing in this stub; in XNA they apply the technique
        /// and push changed parameters to the device.
        /// </summary>
        public void Begin() { }
        public void End() { }
        public void CommitChanges() { }

        public virtual Effect Clone(GraphicsDevice device) { return new Effect(device, this); }
    }

    public sealed class EffectPool { }

    public sealed class EffectParameter
    {
        internal EffectParameter(string name, int elementCount)
        {
            Name = name;
            List<EffectParameter> elements = new List<EffectParameter>();
            for (int i = 0; i < elementCount; i++)
                elements.Add(new EffectParameter(null, 0));
            Elements = new EffectParameterCollection(elements);
        }

        public string Name { get; private set; }
        public EffectParameterCollection Elements { get; private set; }

        // The last value set (boxed, arrays copied).
        internal object Value { get; set; }

        /// <summary>
        /// Any overload is accepted for any parameter here and just replaces Value, whereas XNA
        /// checks the parameter's declared type and throws on a mismatch.
        /// </summary>
        public void SetValue(float value) { Value = value; }
        public void SetValue(float[] value) { Value = value.Clone(); }
        public void SetValue(Matrix value) { Value = value; }
        public void SetValue(Texture value) { Value = value; }
        public void SetValue(Vector2 value) { Value = value; }
        public void SetValue(Vector2[] value) { Value = value.Clone(); }
        public void SetValue(Vector3 value) { Value = value; }
        public void SetValue(Vector4 value) { Value = value; }

        internal EffectParameter Clone()
        {
            EffectParameter p = new EffectParameter(Name, Elements.Count);
            p.Value = Value is Array ? ((Array)Value).Clone() : Value;
            return p;
        }
    }

    public sealed class EffectParameterCollection : ReadOnlyCollection<EffectParameter>
    {
        internal EffectParameterCollection(IList<EffectParameter> list) : base(list) { }

        // Null for a name the effect does not declare, as in XNA.
        public EffectParameter this[string name] { get { return this.FirstOrDefault(p => p.Name == name); } }
    }

    public sealed class EffectTechnique
    {
        internal EffectTechnique(string name, IEnumerable<string> passNames)
        {
            Name = name;
            List<EffectPass> passes = new List<EffectPass>();
            foreach (string p in passNames)
                passes.Add(new EffectPass(p));
            Passes = new EffectPassCollection(passes);
        }

        public string Name { get; private set; }
        public EffectPassCollection Passes { get; private set; }

        internal EffectTechnique Clone()
        {
            List<string> names = new List<string>();
            foreach (EffectPass p in Passes)
                names.Add(p.Name);
            return new EffectTechnique(Name, names);
        }
    }

    public sealed class EffectTechniqueCollection : ReadOnlyCollection<EffectTechnique>
    {
        internal EffectTechniqueCollection(IList<EffectTechnique> list) : base(list) { }

        public EffectTechnique this[string name] { get { return this.FirstOrDefault(t => t.Name == name); } }
    }

    public sealed class EffectPass
    {
        internal EffectPass(string name) { Name = name; }
        public string Name { get; private set; }
        /// <summary>
        /// Empty in this stub, whereas in XNA Begin applies the pass's shaders and render states.
        /// </summary>
        public void Begin() { }
        public void End() { }
    }

    public sealed class EffectPassCollection : ReadOnlyCollection<EffectPass>
    {
        internal EffectPassCollection(IList<EffectPass> list) : base(list) { }
    }

    public class BasicEffect : Effect
    {
        static readonly string[] parameterNames = { "World", "View", "Projection", "DiffuseColor", "EmissiveColor", "BasicTexture" };

        /// <summary>
        /// effectPool is ignored, so no parameters are ever shared between effects as an XNA pool
        /// allows.
        /// </summary>
        public BasicEffect(GraphicsDevice device, EffectPool effectPool)
            : base(device, Array.ConvertAll(parameterNames, n => new EffectParameter(n, 0)), new[] { new EffectTechnique("BasicEffect", new[] { "P0" }) })
        {
            World = View = Projection = Matrix.Identity;
            DiffuseColor = Vector3.One;
            EmissiveColor = Vector3.Zero;
        }

        public Matrix World { get { return (Matrix)Parameters["World"].Value; } set { Parameters["World"].SetValue(value); } }
        public Matrix View { get { return (Matrix)Parameters["View"].Value; } set { Parameters["View"].SetValue(value); } }
        public Matrix Projection { get { return (Matrix)Parameters["Projection"].Value; } set { Parameters["Projection"].SetValue(value); } }
        public Vector3 DiffuseColor { get { return (Vector3)Parameters["DiffuseColor"].Value; } set { Parameters["DiffuseColor"].SetValue(value); } }
        public Vector3 EmissiveColor { get { return (Vector3)Parameters["EmissiveColor"].Value; } set { Parameters["EmissiveColor"].SetValue(value); } }
        public Texture2D Texture { get { return Parameters["BasicTexture"].Value as Texture2D; } set { Parameters["BasicTexture"].SetValue(value); } }
        public bool LightingEnabled { get; set; }
        public bool TextureEnabled { get; set; }
        public bool VertexColorEnabled { get; set; }

        // XNA also sets up a three-light rig; the stand-in only keeps that lighting is on.
        public void EnableDefaultLighting() { LightingEnabled = true; }
    }
}
