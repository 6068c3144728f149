// Stand-in for XNA 3.1: Model, its bones and meshes (built by the ContentManager from .obj placeholders).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class Model
    {
        internal Model(List<ModelBone> bones, List<ModelMesh> meshes, object tag)
        {
            Bones = new ModelBoneCollection(bones);
            Meshes = new ModelMeshCollection(meshes);
            Root = bones.Count > 0 ? bones[0] : null;
            Tag = tag;
        }

        public ModelBoneCollection Bones { get; private set; }
        public ModelMeshCollection Meshes { get; private set; }
        public ModelBone Root { get; private set; }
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
            get
            {
                foreach (ModelBone b in this)
                    if (b.Name == boneName)
                        return b;
                throw new KeyNotFoundException("No bone named " + boneName + ".");
            }
        }
    }

    public sealed class ModelMesh
    {
        internal ModelMesh(string name, ModelBone parentBone, BoundingSphere boundingSphere, List<ModelMeshPart> parts)
        {
            Name = name;
            ParentBone = parentBone;
            BoundingSphere = boundingSphere;
            MeshParts = new ModelMeshPartCollection(parts);
            List<Effect> effects = new List<Effect>();
            foreach (ModelMeshPart part in parts)
                if (!effects.Contains(part.Effect))
                    effects.Add(part.Effect);
            Effects = new ModelEffectCollection(effects);
        }

        public string Name { get; private set; }
        public ModelBone ParentBone { get; private set; }
        public BoundingSphere BoundingSphere { get; private set; }
        public ModelMeshPartCollection MeshParts { get; private set; }
        public ModelEffectCollection Effects { get; private set; }
        public object Tag { get; set; }

        public void Draw() { }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> list) : base(list) { }
    }

    public sealed class ModelMeshPart
    {
        internal ModelMeshPart(Effect effect, int numVertices, int primitiveCount)
        {
            Effect = effect;
            NumVertices = numVertices;
            PrimitiveCount = primitiveCount;
        }

        public Effect Effect { get; private set; }
        public int NumVertices { get; private set; }
        public int PrimitiveCount { get; private set; }
    }

    public sealed class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection(IList<ModelMeshPart> list) : base(list) { }
    }

    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> list) : base(list) { }
    }
}
