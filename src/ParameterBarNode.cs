/*
 * Bindable holder for a readout of current depth and resistivity plus the CZResult and CZPly
 * values. Each setter raises PropertyChanged with the property's name only when the value actually
 * changes.
 */
using System.ComponentModel;

namespace DRANEVIO
{
    public class ParameterBarNode : INotifyPropertyChanged
    {
        private float _fCurrentDepth;
        public float CurrentDepth
        {
            get { return _fCurrentDepth; }
            // Floats compare exactly, so any change, however small, raises a notification; NaN
            // never equals itself and notifies on every set.
            set { if (_fCurrentDepth != value) { _fCurrentDepth = value; OnPropertyChanged("CurrentDepth"); } }
        }

        private float _fCurrentResistivity;
        public float CurrentResistivity
        {
            get { return _fCurrentResistivity; }
            set { if (_fCurrentResistivity != value) { _fCurrentResistivity = value; OnPropertyChanged("CurrentResistivity"); } }
        }

        private int _nczResult;
        public int CZResult
        {
            get { return _nczResult; }
            set { if (_nczResult != value) { _nczResult = value; OnPropertyChanged("CZResult"); } }
        }

        private int _nczPly;
        public int CZPly
        {
            get { return _nczPly; }
            set { if (_nczPly != value) { _nczPly = value; OnPropertyChanged("CZPly"); } }
        }
        public ParameterBarNode()
        {


        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
