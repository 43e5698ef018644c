/*
 * Models one row of a depth table: a number, a depth, a resistivity value and a flag that says
 * whether resistivity is read-only. Each setter stores the value and raises PropertyChanged only
 * when it differs from the stored one, so bound controls refresh only on a real change.
 */
using System.ComponentModel;

namespace DRANEVIO
{
    public class GridStaffNode : INotifyPropertyChanged
    {
        // 定义 Num 属性，仅在值不同时才通知 UI 更新
        private int _nNum;
        public int Num
        {
            get => _nNum;
            set
            {
                // Equality here is exact, so for the float properties any difference, however
                // small, counts as a change.
                if (_nNum != value)
                {
                    _nNum = value;
                    OnPropertyChanged(nameof(Num));
                }
            }
        }

        // 定义 Depth 属性，仅在值不同时才通知 UI 更新
        private float _fDepth;
        public float Depth
        {
            get => _fDepth;
            set
            {
                if (_fDepth != value)
                {
                    _fDepth = value;
                    OnPropertyChanged(nameof(Depth));
                }
            }
        }

        // 定义 Resistivity 属性，仅在值不同时才通知 UI 更新
        private float _fResistivity;
        public float Resistivity
        {
            get => _fResistivity;
            set
            {
                if (_fResistivity != value)
                {
                    _fResistivity = value;
                    OnPropertyChanged(nameof(Resistivity));
                }
            }
        }

        /// <summary>
        /// Resistivity starts out read-only until something sets this flag to false.
        /// </summary>
        private bool _bIsResistivityReadOnly = true;
        public bool IsResistivityReadOnly
        {
            get => _bIsResistivityReadOnly;
            set
            {
                if (_bIsResistivityReadOnly != value)
                {
                    _bIsResistivityReadOnly = value;
                    // The name is passed as a literal, so it must be kept identical to the
                    // property name or bindings to it will not update.
                    OnPropertyChanged("IsResistivityReadOnly");
                }
            }
        }

        // 实现 PropertyChanged 事件
        public event PropertyChangedEventHandler PropertyChanged;

        // 实现触发通知的机制
        private void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call lets a node raise changes safely before any binding has
            // subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
