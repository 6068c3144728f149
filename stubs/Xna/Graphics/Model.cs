// Stand-in for XNA 3.1: Model, its bones and meshes (built by the ContentManager from .obj placeholders).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Holds a model's bones and meshes and composes absolute bone transforms from them. Its meshes
    /// draw nothing, and each has exactly one effect.
    /// </summary>
    public sealed class Model
    {
        internal Model(List<ModelBone> bones, List<ModelMesh> meshes, object tag)
        {
            Bones = new ModelBoneCollection(bones);
            Meshes = new ModelMeshCollection(meshes);
            Tag = tag;
        }

        public ModelBoneCollection Bones { get; private set; }
        public ModelMeshCollection Meshes { get; private set; }
        public object Tag { get; set; }

        // Bones come parent first, so each absolute transform is the bone's transform times its parent's absolute one.
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            if (destinationBoneTransforms == null)
                throw new ArgumentNullException("destinationBoneTransforms");
            if (destinationBoneTransforms.Length < Bones.Count)
                throw new ArgumentOutOfRangeException("destinationBoneTransforms");
            for (int i = 0; i < Bones.Count; i++)
            {
                ModelBone bone = Bones[i];
                destinationBoneTransforms[i] = bone.Parent == null
                    ? bone.Transform
                    : bone.Transform * destinationBoneTransforms[bone.Parent.Index];
            }
        }
    }

    public sealed class ModelBone
    {
        internal ModelBone(string name, int index, ModelBone parent, Matrix transform)
        {
            Name = name;
            Index = index;
            Parent = parent;
            Transform = transform;
        }

        public string Name { get; private set; }
        public int Index { get; private set; }
        public ModelBone Parent { get; private set; }
        public Matrix Transform { get; set; }
    }

    public sealed class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> list) : base(list) { }

        // Throws KeyNotFoundException for a name no bone has, as in XNA.
        public ModelBone this[string boneName]
        {
            get { return this.FirstOrDefault(b => b.Name == boneName) ?? throw new KeyNotFoundException("No bone named " + boneName + "."); }
        }
    }

    public sealed class ModelMesh
    {
        internal ModelMesh(ModelBone parentBone, BoundingSphere boundingSphere, Effect effect)
        {
            ParentBone = parentBone;
            BoundingSphere = boundingSphere;
            // Each mesh gets a single effect, where an XNA mesh has one per mesh part.
            Effects = new ModelEffectCollection(new[] { effect });
        }

        public ModelBone ParentBone { get; private set; }
        public BoundingSphere BoundingSphere { get; private set; }
        public ModelEffectCollection Effects { get; private set; }

        /// <summary>
        /// Draws nothing, unlike XNA, which draws each mesh part with its effect.
        /// </summary>
        public void Draw() { }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> list) : base(list) { }
    }

    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> list) : base(list) { }
    }
}
