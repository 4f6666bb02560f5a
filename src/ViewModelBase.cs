/*
 * Base for bindable objects. SetProperty stores a new value and raises PropertyChanged with the
 * calling property's name, and does neither when the new value equals the stored one.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Windows.Foundation.Metadata;

namespace Ellaza.Framework.Common
{
    [DataContract]
    [WebHostHidden]
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        #region Methods

        protected void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Returns true only when the value was stored. Example: setting a Key of "A" to "A"
        /// compares equal, returns false and raises nothing.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName]string propertyName = null)
        {
            if (object.Equals(storage, value))
                return false;
            storage = value;
            this.OnPropertyChanged(propertyName);
            return true;
        }
        #endregion Methods
    }
}
