/*
 * Holds an experiment's borehole and instrument settings and converts them to and from a fixed
 * 58-byte segment. Initialized reads fields at fixed offsets with BitConverter. GetBytes zeroes
 * the segment and writes the same offsets back with MyBitConvert, so the two must keep one layout:
 * 32-bit values at 0 to 20, 25, 29, 42 and 46, single bytes at 24 and 33, and floats at 34 and 38.
 * Only InitDepth and Distance raise PropertyChanged, whether set through their properties directly
 * or from Initialized.
 */
using System;
using System.ComponentModel;

namespace DRANEVIO
{
    public class ExperimentBaseParameter:INotifyPropertyChanged
    {
        /// <summary>
        /// The fields end at offset 50, so bytes 50 to 57 are written as zero and ignored on
        /// reading.
        /// </summary>
        public const int Segmentlength = 58;        //段长度

        /// <summary>
        /// These initial values apply only to a new object. setDefault puts different values in
        /// place.
        /// </summary>
        int _holedeep = 30;   //孔深
        int _holediameter = 1300;//钻孔口径
        int _nInitDepth = 40;     //原点深度
        int _elevation = 40;      //仪器高度
        int _distance = 24;		//极距
        int _deviateangle;      //偏离角度
        int _collectmode;       //定位方式
        int _pulleyDiameter;    //轎轮 半径
        int _cableDiameter;     //钢缆直径
        int _winchSpeed;        //绞车速度
        float _longitude = 113.53f;          //经度
        float _latitude = 29.58f;           //纬度
        int _czResult;
        int _czPly;

        public ExperimentBaseParameter()
        {

        }

        public Boolean Initialized(byte[] bytes)
        {
            // A shorter buffer is refused before any field changes.
            if (Buffer.ByteLength(bytes) < Segmentlength)
            {
                return false;
            }

            // BitConverter reads in the machine's byte order, which has to match how MyBitConvert
            // writes for a round trip to hold.
            _holedeep = BitConverter.ToInt32(bytes, 0);	  //孔深
            _holediameter = BitConverter.ToInt32(bytes, 4); //钻孔口径
            // InitDepth and Distance go through their setters, so listeners hear of changes during
            // loading. The other fields are set directly.
            InitDepth = BitConverter.ToInt32(bytes, 8);	   //原点深度
            _elevation = BitConverter.ToInt32(bytes, 12);	  //仪器高度
            Distance = BitConverter.ToInt32(bytes, 16);		//极距
            _deviateangle = BitConverter.ToInt32(bytes, 20);	 //偏离角度

            // Collection mode and winch speed are stored as single bytes. GetBytes keeps only
            // their low eight bits, so values above 255 do not survive a round trip.
            _collectmode = bytes[24];	//定位方式

            _pulleyDiameter = BitConverter.ToInt32(bytes, 25);		//轎轮 半径
            _cableDiameter = BitConverter.ToInt32(bytes, 29);	 //钢缆直径
            _winchSpeed = bytes[33];	//绞车速度

            _longitude = BitConverter.ToSingle(bytes, 34);			 //经度
            _latitude = BitConverter.ToSingle(bytes, 38);				 //纬度

            _czResult = BitConverter.ToInt32(bytes, 42);
            _czPly = BitConverter.ToInt32(bytes, 46);

            return true;
        }

        public int GetBytes(ref byte[] bytes)
        {
            // Returns 0 without writing when the buffer is short, and 58 after a full write.
            if (Buffer.ByteLength(bytes) < Segmentlength)
            {
                return 0;
            }

            Array.Clear(bytes, 0, Segmentlength);
            MyBitConvert.Int32InBytes(_holedeep, bytes, 0);			//孔深
            MyBitConvert.Int32InBytes(_holediameter, bytes, 4);		//钻孔口径
            MyBitConvert.Int32InBytes(_nInitDepth, bytes, 8);		//原点深度
            MyBitConvert.Int32InBytes(_elevation, bytes, 12);		//仪器高度
            MyBitConvert.Int32InBytes(_distance, bytes, 16);			//极距
            MyBitConvert.Int32InBytes(_deviateangle, bytes, 20);		//偏离角度
            bytes[24] = (byte)_collectmode;	//定位方式

            MyBitConvert.Int32InBytes(_pulleyDiameter, bytes, 25);	    //轎轮 半径
            MyBitConvert.Int32InBytes(_cableDiameter, bytes, 29);		    //钢缆直径
            bytes[33] = (byte)_winchSpeed;				//绞车速度

            MyBitConvert.SingleInBytes(_longitude, bytes, 34);			    //经度
            MyBitConvert.SingleInBytes(_latitude, bytes, 38);			    //纬度

            MyBitConvert.Int32InBytes(_czResult, bytes, 42);
            MyBitConvert.Int32InBytes(_czPly, bytes, 46);

            return Segmentlength;
        }

        // 验证参数的有效性
        public bool CheckParaVaild()
        {
            // Only Distance is checked: it must lie between 0 and Holedeep inclusive. For example,
            // Distance 24 with Holedeep 30 passes.
            if (Distance < 0 || Distance > Holedeep)
            {
                return false;
            }

            return true;
        }

        public void setDefault()
        {
            // Writes the fields directly, so no PropertyChanged is raised even though InitDepth
            // and Distance change.
            _holedeep = 0;		//孔深
            _holediameter = 0;		//钻孔口径
            _nInitDepth = 0;		//原点深度
            _elevation = 0;			//仪器高度
            _distance = 100;		//极距
            _deviateangle = 0;	//偏离角度

            _collectmode = 0;	//定位方式

            _pulleyDiameter = 0;		//轎轮 半径
            _cableDiameter = 0;	    //钢缆直径
            _winchSpeed = 0;

            _longitude = 114.495544f;			    //经度
            _latitude = 30.739035f;			    //纬度
            _czResult = 0;
            _czPly = 0;
        }

        public int Holedeep
        {
            get { return _holedeep; }
            set 
            {
                // Unlike InitDepth and Distance, a change here raises no notification.
                if (_holedeep != value)
                {
                    _holedeep = value;
                    
                }
                
            }
            
        }

        public int HoleDiameter 
        {
            get { return _holediameter; }
            set { _holediameter = value; }
        }

        public int InitDepth 
        {
            get { return _nInitDepth; }
            set 
            {
                if (_nInitDepth != value)
                {
                    _nInitDepth = value;
                    OnPropertyChanged("InitDepth");
                    
                }
                
            }
        }

        public int Elevation 
        {
            get { return _elevation; }
            set 
            {
                _elevation  = value; 
            }
        }

        public int Distance
        {
            get { return _distance; }
            set 
            {
                if (_distance != value)
                {
                    _distance = value;
                    OnPropertyChanged("Distance");
                }
                
            }
        }

        public int DeviateAngle
        {
            get { return _deviateangle; }
            set { _deviateangle = value; }
        }

        public int CollectMode 
        {
            get { return _collectmode; }
            set { _collectmode = value; }
        }

        public int PulleyDiameter 
        {
            get { return _pulleyDiameter; }
            set { _pulleyDiameter = value; }
        }

        public int CableDiameter
        {
            get { return _cableDiameter; }
            set { _cableDiameter = value; }
        }

        public int WinchSpeed 
        {
            get { return _winchSpeed; }
            set { _winchSpeed = value; }
        }

        public float Longitude 
        {
            get { return _longitude; }
            set { _longitude = value; }
        }
        public float Latitude 
        {
            get { return _latitude; }
            set { _latitude = value; }
        }

        public int CZResult 
        {
            get { return _czResult; }
            set { _czResult = value; }
        }

        public int CZPly 
        {
            get { return _czPly; }
            set { _czPly = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
