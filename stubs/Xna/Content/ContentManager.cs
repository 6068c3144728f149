// Stand-in for XNA 3.1: ContentManager. Loads plain placeholder files (see ContentReaders) and caches them by name.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
        public ContentLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class ContentManager
    {
        readonly object sync = new object();
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();
        readonly IServiceProvider serviceProvider;

        public ContentManager(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");
            this.serviceProvider = serviceProvider;
        }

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
                    asset = ContentReaders.Read(typeof(T), assetName.Replace('\\', '/'), assetName, GetDevice());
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
                loaded.Clear();
        }

        GraphicsDevice GetDevice()
        {
            IGraphicsDeviceService service = serviceProvider.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
            return service == null ? null : service.GraphicsDevice;
        }
    }
}
