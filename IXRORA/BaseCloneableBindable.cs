using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace IXRORA
{
    [Serializable]
    public class BaseCloneableBindable : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// property changed events for views viewmodels
        /// is not seriazable since is has to do with the gui. so that it is null when loaded
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _PropertyChanged = null;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = _PropertyChanged;
                PropertyChangedEventHandler handler2;

                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._PropertyChanged, handler3, handler2);
                } while (handler != handler2);
            }
            remove
            {
                PropertyChangedEventHandler handler = _PropertyChanged;
                PropertyChangedEventHandler handler2;

                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._PropertyChanged, handler3, handler2);
                } while (handler != handler2);
            }
        }
        /// <summary>
        /// to be called to rise the event from the inherith class
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged(string propertyName)
        {
            if (_PropertyChanged != null)
            {
                _PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public object Clone()
        {
            BinaryFormatter binFormatter = new BinaryFormatter();
            using (MemoryStream mStream = new MemoryStream())
            {
                binFormatter.Serialize(mStream, this);
                mStream.Position = 0; // don't forget to reset stream to allow read it from beggining
                return binFormatter.Deserialize(mStream);
            }
        }
    }
}
