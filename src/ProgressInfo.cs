/*
 * Tracks completion of a set of named steps and keeps an optional data object for each. Each key
 * maps to an in-progress flag, and the whole object counts as completed when no flag is true.
 * Every change goes through SetProgress, which raises Comleted and then a property change for
 * IsInProgress only when the overall state flips. Reset puts every step back in progress and
 * clears the stored data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellaza.Framework.Common
{
    public class ProgressInfo : ViewModelBase
    {
        private const string IS_IN_PROGRESS_NAME = "IsInProgress";

        #region Fields

        private readonly Dictionary<string, object> m_Data;

        private readonly Dictionary<string, bool> m_IsInProgress;

        #endregion


        /// <summary>
        /// FirstOrDefault returns the default pair (null key, false) only when no entry is still in
        /// progress, since a true entry always has a non-null key; so an empty tracker counts as
        /// completed.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                return 
                    (new KeyValuePair<string, bool>()).Equals( m_IsInProgress.FirstOrDefault( kvp => kvp.Value ) );
            }
        }

        public bool IsInProgress
        {
            get
            {
                return !IsCompleted;
            }
        }

        public event EventHandler Comleted;


        /// <summary>
        /// Duplicate keys collapse into one entry; with no keys the tracker starts out completed.
        /// </summary>
        public ProgressInfo( params string[] keys )
        {
            m_IsInProgress = new Dictionary<string, bool>();
            m_Data = new Dictionary<string, object>();

            if( keys != null )
            {
                foreach( var key in keys )
                {
                    m_IsInProgress[key] = true;
                }
            }
        }


        protected virtual void OnCompleted( EventArgs e )
        {
            if( Comleted != null )
            {
                Comleted( this, e );
            }
        }


        public object GetProgressDataItem( string key )
        {
            if( m_Data.ContainsKey( key ) )
            {
                return m_Data[key];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Deferred iteration over the live dictionary, so changing data while a caller is
        /// enumerating makes the enumerator throw.
        /// </summary>
        public IEnumerable<KeyValuePair<string, object>> GetProgressItems()
        {
            foreach( var item in m_Data )
            {
                yield return item;
            }
        }

        /// <summary>
        /// Both loops iterate over copies because assigning into a dictionary while enumerating it
        /// throws; data keys stay, so GetProgressItems still yields them with null values.
        /// </summary>
        public void Reset()
        {
            foreach( KeyValuePair<string, bool> it in new List<KeyValuePair<string, bool>>( m_IsInProgress ) )
            {
                m_IsInProgress[it.Key] = true;
            }

            foreach( KeyValuePair<string, object> it in new List<KeyValuePair<string, object>>( m_Data ) )
            {
                m_Data[it.Key] = null;
            }

            OnPropertyChanged( IS_IN_PROGRESS_NAME );
        }

        public void SetCompleted( string key, object data = null )
        {
            // Null data leaves any previously stored value in place.
            if( data != null )
            {
                m_Data[key] = data;
            }

            SetProgress( key, false );
        }

        public void SetInProgress( string key )
        {
            SetProgress( key, true );
        }

        /// <summary>
        /// An unknown key is simply added. For example, with keys a and b, completing a gives no
        /// events; completing b flips IsCompleted and raises Comleted, then IsInProgress;
        /// SetInProgress(a) afterwards raises only the property change.
        /// </summary>
        public void SetProgress( string key, bool isInProgress )
        {
            bool previousValue = IsCompleted;
            m_IsInProgress[key] = isInProgress;

            if( previousValue != IsCompleted )
            {
                if( IsCompleted )
                {
                    OnCompleted( EventArgs.Empty );
                }
                     
                OnPropertyChanged( IS_IN_PROGRESS_NAME );
            }
        }
    }
}
