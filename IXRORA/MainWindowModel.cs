/*
 * Serializable, bindable model for the main window that holds one plain flag defaulting to true
 * and passes a logging switch through to Wrapper.
 */
namespace IXRORA
{
    [System.Serializable]
    public class MainWindowModel : BaseCloneableBindable
    {
        private bool _useDefaultSettings = true;


        public bool UseDefaultSettings
        {
            get
            {
                return _useDefaultSettings;
            }
            set
            {
                _useDefaultSettings = value;
            }
        }

        /// <summary>
        /// The property has no backing field: it reads and writes Wrapper.IsLoggingAPICalls, and
        /// the setter then raises a change notification under this name.
        /// </summary>
        public bool IsLoggingAPICalls
        {
            get
            {
                return Wrapper.IsLoggingAPICalls;
            }
            set
            {
                Wrapper.IsLoggingAPICalls = value;
                OnPropertyChanged("IsLoggingAPICalls");
            }
        }


        public MainWindowModel()
        {

        }


    }

}
