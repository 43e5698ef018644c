/*
 * Bindable record of project header fields: five strings that start empty, plus two design values,
 * a float hole depth and an int hole diameter. Every setter raises PropertyChanged with the
 * property's name only when the new value differs. A binding that writes back an unchanged value
 * therefore causes no notification.
 */
using System.ComponentModel;

namespace DRANEVIO
{
    public class ProjectBarNode : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty string rather than null, so reading any text property before it is
        /// set returns an empty string.
        /// </summary>
        private string _strProjectName = "";  
        public string ProjectName
        {
            get { return _strProjectName; }
            set { if (_strProjectName != value) { _strProjectName = value; OnPropertyChanged("ProjectName"); } }
        }

        private string _strConstructUnit = "";
        public string ConstructUnit
        {
            get { return _strConstructUnit; }
            set { if (_strConstructUnit != value) { _strConstructUnit = value; OnPropertyChanged("ConstructUnit"); } }
        }

        private string _strDetectUnit = "";
        public string DetectUnit
        {
            get { return _strDetectUnit; }
            set { if (_strDetectUnit != value) { _strDetectUnit = value; OnPropertyChanged("DetectUnit"); } }
        }

        private string _strTestBoltNo = "";
        public string TestBoltNo
        {
            get { return _strTestBoltNo; }
            set { if (_strTestBoltNo != value) { _strTestBoltNo = value; OnPropertyChanged("TestBoltNo"); } }
        }

        private string _strTester = "";
        public string Tester
        {
            get { return _strTester; }
            set { if (_strTester != value) { _strTester = value; OnPropertyChanged("Tester"); } }
        }

        private float _fDesHoleDepth;
        /// <summary>
        /// Like the diameter below, this defaults to 0 until set, with no separate "not entered"
        /// state.
        /// </summary>
        public float DesHoleDepth
        {
            get { return _fDesHoleDepth; }
            set { if (_fDesHoleDepth != value) { _fDesHoleDepth = value; OnPropertyChanged("DesHoleDepth"); } }
        }
        private int _nDesHoleDiameter;
        public int DesHoleDiameter
        {
            get { return _nDesHoleDiameter; }
            set { if (_nDesHoleDiameter != value) { _nDesHoleDiameter = value; OnPropertyChanged("DesHoleDiameter"); } }
        }

        public ProjectBarNode()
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
