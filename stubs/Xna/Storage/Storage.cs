// Stand-in for XNA 3.1 storage: containers are folders under $XNA_SAVE_ROOT, else ~/SavedGames.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        internal StorageDevice() { }
        /// <summary>
        /// Always true in this stub, unlike XNA, where it reports whether the device is still
        /// connected.
        /// </summary>
        public bool IsConnected { get { return true; } }
        public StorageContainer OpenContainer(string titleName) { return new StorageContainer(titleName); }
    }

    public sealed class StorageContainer : IDisposable
    {
        internal StorageContainer(string titleName)
        {
            string root = Environment.GetEnvironmentVariable("XNA_SAVE_ROOT");
            if (string.IsNullOrEmpty(root))
                root = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "SavedGames");
            Path = System.IO.Path.Combine(root, titleName);
            Directory.CreateDirectory(Path);
        }

        public string Path { get; private set; }
        public void Dispose() { }
    }
}
