/*
 * Keeps one ToolsFileModelWrapper per ModelIdentifier. Each wrapper is built from the injected
 * model factory the first time its identifier is asked for, and the same instance is returned
 * after that. Every dictionary lookup, add and clear runs under _syncRoot. ReInit frees all cached
 * wrappers and starts again with an empty dictionary. Dispose frees them once and leaves the
 * dictionary null.
 */
using System;
using System.Collections.Generic;
using Valvobex.Cronos.Fundamentals;
using Valvobex.Cronos.Model;

namespace Valvobex.Model.Entities
{
    /// <summary>
    /// Hands out one wrapper per model identifier. Access is serialized by locking a private
    /// lock object.
    /// </summary>
    public class FileModelCache : IDisposable
    {
        #region Private Variables
        /// <summary>
        /// Handed to every new wrapper and used for nothing else here.
        /// </summary>
        private readonly IModelFactory _modelFactory;
        /// <summary>
        /// Not readonly because ReInit replaces it and disposal sets it to null.
        /// </summary>
        private IDictionary<ModelIdentifier, IToolsFileModel> _fileModelCache;
        private readonly object _syncRoot = new object();
        private bool _isDisposed;
        #endregion
        #region
        public FileModelCache(IModelFactory modelFactory)
        {
            _modelFactory = modelFactory;
            _fileModelCache = new Dictionary<ModelIdentifier, IToolsFileModel>(); 
        }
        ~FileModelCache()
        {
            try
            {
                // With disposing false, no wrapper is freed. Exceptions are swallowed so nothing
                // escapes the finalizer.
                Dispose(false);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        public IFileModel GetFileModel(ModelIdentifier modelIdentifier)
        {
            // A null identifier returns null and caches nothing, so a null key never reaches the
            // dictionary.
            if(modelIdentifier == null)
            {
                return null;
            }

            lock (_syncRoot)
            {
                // The check and the add share one lock, so two threads asking for the same new
                // identifier get the same wrapper.
                if (!_fileModelCache.ContainsKey(modelIdentifier))
                {
                    var item = new ToolsFileModelWrapper(_modelFactory, modelIdentifier);
                    _fileModelCache.Add(modelIdentifier, item);
                }
                return _fileModelCache[modelIdentifier];
            }
        }

        public void ReInit()
        {
            lock (_syncRoot)
            {
                // free each cached item
                foreach (var item in _fileModelCache.Values)
                {
                    // Callers that still hold a wrapper from GetFileModel keep this freed
                    // instance.
                    item.Free();
                }
                // clear the cache
                _fileModelCache.Clear();
                _fileModelCache = null;
                // The new dictionary replaces the old one under the same lock.
                _fileModelCache = new Dictionary<ModelIdentifier, IToolsFileModel>();
            }

        }
        #region IDispose Implementation

        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    //free managed resources here
                    DisposeFileModelCache();
                }
                // Set even when disposing is false, so any later Dispose call does nothing.
                _isDisposed = true;
            }
        }
        #endregion

        /// <summary>
        /// Frees and clears the Tools File Model Cache.
        /// </summary>
        private void DisposeFileModelCache()
        {
            // Returns at once when the dictionary was already released.
            if(_fileModelCache == null)
            {
                return;
            }
            lock (_syncRoot)
            {
                // free each cached item
                foreach (var item in _fileModelCache.Values)
                {
                    item.Free();
                }
                // clear the cache
                _fileModelCache.Clear();
                _fileModelCache = null;
            }
        }
    }
}
