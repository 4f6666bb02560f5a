using Ellaza.Framework.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ellaza.Framework.Common
{
    /// <summary>
    /// This class allows to store and restore data from the isolated storage
    /// </summary>
    public class PersistedDataManager
    {
        /// <summary>
        /// Keys and values saved to and restored from one fixed file in local storage.
        /// </summary>
        private Dictionary<string, object> m_Data = new Dictionary<string, object>();

        private const string FILE_NAME = @"Ellaza.Framework.Common.PersistedDataManager.PersistedData.xml";

        public Dictionary<string, object> Data { get { return m_Data; } }

        private readonly List<Type> m_KnownTypes = new List<Type>();
        /// <summary>
        /// Types stored as values must be added here before Save or Restore so the data contract
        /// serializer can handle them.
        /// </summary>
        public List<Type> KnownTypes { get { return m_KnownTypes; } }

        public PersistedDataManager()
        {
            m_Data = new Dictionary<string, object>();
        }

        protected virtual void OnDataInitialized()
        {
        }

        /// <summary>
        /// Synchronously restore the data from the isolated storage
        /// </summary>
        public void Restore()
        {
            // Blocks the caller until the load finishes.
            AsyncHelper.RunSync(() => RestoreAsync());
        }

        /// <summary>
        /// Asynchronously restore the data from the isolated storage
        /// </summary>
        public async Task RestoreAsync()
        {
            // This replaces the dictionary, so references taken from Data before the restore no
            // longer see stored values.
            m_Data = await StorageDataContractHelper.LoadObjectAsync<Dictionary<string, object>>(FILE_NAME, m_KnownTypes.ToArray(), false);

            // A null result is replaced with an empty dictionary, so Data is never null after a
            // restore.
            if (Data == null)
            {
                m_Data = new Dictionary<string, object>();
            }

            OnDataInitialized();
        }

        /// <summary>
        /// Synchronously save the data to the isolated storage
        /// </summary>
        public void Save()
        {
            AsyncHelper.RunSync(() => SaveAsync());
        }

        /// <summary>
        /// Asynchronously save the data to the isolated storage
        /// </summary>
        public async Task SaveAsync()
        {
            await StorageDataContractHelper.SaveObjectAsync(m_Data, FILE_NAME, m_KnownTypes.ToArray(), false);
        }
    }
}
