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
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// to be called to rise the event from the inherith class
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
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
