// Stand-in for XNA 3.1: ContentManager. Loads plain placeholder files (see ContentReaders) and caches them by name.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException() { }
        public ContentLoadException(string message) : base(message) { }
        public ContentLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class ContentManager : IDisposable
    {
        readonly object sync = new object();
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");
            ServiceProvider = serviceProvider;
            RootDirectory = "";
        }

        public IServiceProvider ServiceProvider { get; private set; }
        public string RootDirectory { get; set; }

        // Safe to call from several threads: the game loads models on a worker thread.
        public virtual T Load<T>(string assetName)
        {
            if (string.IsNullOrEmpty(assetName))
                throw new ArgumentNullException("assetName");
            lock (sync)
            {
                object asset;
                if (!loaded.TryGetValue(assetName, out asset))
                {
                    string path = Path.Combine(RootDirectory ?? "", assetName.Replace('\\', '/'));
                    asset = ContentReaders.Read(typeof(T), path, assetName, GetDevice());
                    loaded[assetName] = asset;
                }
                if (!(asset is T))
                    throw new ContentLoadException("Error loading \"" + assetName + "\". File contains " + asset.GetType() +
                        " but trying to load as " + typeof(T) + ".");
                return (T)asset;
            }
        }

        public virtual void Unload()
        {
            lock (sync)
            {
                foreach (object asset in loaded.Values)
                    if (asset is IDisposable)
                        ((IDisposable)asset).Dispose();
                loaded.Clear();
            }
        }

        public void Dispose() { Unload(); }

        GraphicsDevice GetDevice()
        {
            IGraphicsDeviceService service = ServiceProvider.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
            return service == null ? null : service.GraphicsDevice;
        }
    }
}
