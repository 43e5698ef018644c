/*
 * One measurement point packed as a 12-byte record: depth as an Int32 at offset 0, resistivity as
 * a float at 4 and azimuth as a float at 8. Initialized reads that layout from a buffer and marks
 * the point valid, and GetBytes writes it back at a chosen offset. setDefault zeroes every field
 * and clears the valid flag. CalucatePosition turns depth into a step count from a starting depth.
 * Equality, == and CompareTo go by depth alone, so a list sorts shallow to deep and points at the
 * same depth compare equal.
 */
using System;

namespace DRANEVIO
{
    /// <summary>
    /// 采样数据类
    /// </summary>
    public class SampleData : IComparable<SampleData>
    {
        /// <summary>
        /// 静态数据：单片数据的长度(12字节)
        /// </summary>
        public const int Sementlength = 12;

        #region 私有变量

        private Int32 _nDepth;          // 检测深度
        private float _fResistivity;    // 电阻率数值
        private float _fAzimuth;        // 方位角度数值
        private bool _bIsValid;         // 数据有效性标记
        private int _nPosition;         // 纵坐标上的位置

        #endregion

        #region 构造函数
        public SampleData()
        {
            setDefault();
        }
        public SampleData(byte[] bytes)
        {
            setDefault();
            Initialized(bytes);
        }
        ~SampleData()
        {

        }
        #endregion

        #region 初始化、获取字节函数
        /// <summary>
        /// 根据字节初始化汇总类
        /// </summary>
        public bool Initialized(byte[] bytes)
        {
            // A buffer shorter than 12 bytes is rejected, and the defaults set by the constructor
            // stay, with IsValid false; a null buffer makes Buffer.ByteLength throw. BitConverter
            // reads in the machine's byte order and ignores any bytes past 12.
            if (Buffer.ByteLength(bytes) < Sementlength) { return false; }
            _nDepth = BitConverter.ToInt32(bytes, 0);
            _fResistivity = BitConverter.ToSingle(bytes, 4);
            _fAzimuth = BitConverter.ToSingle(bytes, 8);
            _bIsValid = true;
           
            return true;
        }
        /// <summary>
        /// 将数据片插入传入的字节数组中
        /// </summary>
        public int GetBytes(ref byte[] bytes, int startIndex = 0)
        {
            // Needs 12 bytes from startIndex onward; otherwise nothing is written and 0 is
            // returned. The slot is cleared before the three fields are written.
            if (Buffer.ByteLength(bytes) < Sementlength + startIndex) { return 0; }
            Array.Clear(bytes, startIndex, Sementlength);

            MyBitConvert.Int32InBytes(_nDepth, bytes, startIndex);
            MyBitConvert.SingleInBytes(_fResistivity, bytes, startIndex + 4);
            MyBitConvert.SingleInBytes(_fAzimuth, bytes, startIndex + 8);

            // Returns the number of bytes written, which a caller can add to startIndex to reach
            // the next record slot.
            return Sementlength;
        }

        public void setDefault()
        {
            _nDepth = 0;
            _fResistivity = 0.0f;
            _fAzimuth = 0.0f;
            _bIsValid = false; 
        }
        #endregion

        #region 其他函数
        /// <summary>
        /// 根据传入的initDepth 和间距大小stepDepth计算单片数据点的Position
        /// </summary>
        public void CalucatePosition(int initDepth, int stepDepth)
        {
            // A zero step would divide by zero, so the position is set to 0.
            if (stepDepth == 0) { _nPosition = 0; return; }
            // For a positive step the sign cancels the sign of the difference, giving the number
            // of whole steps between the depths, never negative. With initDepth 1000 and step 50,
            // depth 900 gives 100/50 = 2, depth 1100 gives -(-100/50) = 2, and depth 930 gives 1
            // because the division truncates.
            int nSign = _nDepth <= initDepth ? 1 : -1;
            _nPosition = nSign * ((initDepth - _nDepth) / stepDepth);
        }

        #endregion

        #region 公有属性接口
        /// <summary>
        /// 检测深度
        /// </summary>
        public int Depth
        {
            get { return _nDepth; }
            // The setters store values without notification; changing Depth after CalucatePosition
            // leaves Position unchanged until it is called again.
            set { if (_nDepth != value) { _nDepth = value; } }
        }
        /// <summary>
        /// 电阻率数值
        /// </summary>
        public float Resistivity
        {
            get { return _fResistivity; }
            set { if (_fResistivity != value) { _fResistivity = value; } }
        }
        /// <summary>
        /// 方位角度数值
        /// </summary>
        public float Azimuth
        {
            get { return _fAzimuth; }
            set { if (_fAzimuth != value) { _fAzimuth = value; } }
        }
        /// <summary>
        /// 数据有效性标记
        /// </summary>
        public bool IsValid
        {
            get { return _bIsValid; }
            set { if (_bIsValid != value) { _bIsValid = value; } }
        }
        /// <summary>
        /// 纵坐标上的位置
        /// </summary>
        public int Position
        {
            get { return _nPosition; }
            set { if (_nPosition != value) { _nPosition = value; } }
        }
        #endregion

        #region 比较器ICompare<T>接口的CompareTo函数

        /// <summary>
        /// 比较器ICompare<T>接口的CompareTo函数
        /// 用于比较list列表的排序。从小到大
        /// </summary>
        int IComparable<SampleData>.CompareTo(SampleData other)
        {
            // Equal depths give 0, and a null other also gives 0 through the final return.
            // Otherwise the deeper point sorts later, so List.Sort orders by ascending depth.
            if (Equals(other)) { return 0; }
            if (this != null && other != null)
            {
                if (other.Depth > Depth) { return -1; }
                else { return 1; }
            }
            return 0;
        }

        #endregion


        /// <summary>
        /// Same ordering as the explicit interface implementation, callable directly on a
        /// SampleData.
        /// </summary>
        public int CompareTo(SampleData other)
        {
            if (Equals(other)) { return 0; }
            if (this != null && other != null)
            {
                if (other.Depth > Depth) { return -1; }
                else { return 1; }
            }
            return 0;
        }
        #region  重载equal和==比较nDepth
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            SampleData dataEle = obj as SampleData;
            if ((Object)dataEle == null)
            {
                return false;
            }

            return Equals(dataEle);
        }
        public bool Equals(SampleData DataEle)
        {
            if ((Object)DataEle == null)
            {
                return false;
            }

            // Only depth is compared; resistivity, azimuth, validity and position are ignored.
            return Depth == DataEle.Depth;
        }

        public static bool operator >(SampleData _ele1, SampleData _ele2)
        {
            // A null left side is never greater, and a non-null left side is greater than null.
            if (_ele1 == null)
            {
                return false;
            }
            if (_ele2 == null)
            {
                return true;
            }
            // Equal depths fall back to Position, so > can be true between two points that ==
            // reports as equal.
            return (_ele1.Depth > _ele2.Depth) || (_ele1.Depth == _ele2.Depth && _ele1.Position > _ele2.Position);
        }
        public static bool operator <(SampleData _ele1, SampleData _ele2)
        {

            return !(_ele1 > _ele2);
        }

        public static bool operator ==(SampleData _ele1, SampleData _ele2)
        {
            if ((object)_ele1 == null && (object)_ele2 == null)
            {
                return true;
            }
            if ((object)_ele1 == null || (object)_ele2 == null)
            {
                return false;
            }
            return _ele1.Depth == _ele2.Depth;
        }

        public static bool operator !=(SampleData _ele1, SampleData _ele2)
        {
            return !(_ele1 == _ele2);
        }
        #endregion
    }
}
