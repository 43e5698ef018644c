/*
 * Holds depth-ordered resistivity samples in a growable array that implements IList<SampleData>,
 * plus head and tail markers used by the depth methods. Add and Insert grow the array through
 * GetNewArray, Clear and RemoveRange only lower the count, and ReSetSize reallocates to an exact
 * capacity. The depth methods MaxDepth, MinDetph, IndexOf by depth, GetMaxResistivity and
 * InsertEmptyNode first need IsValid: a non-empty collection with two distinct in-range markers.
 * ResetRangeIndex sets the markers from the Position of the first and last samples, and
 * AdjustHoleDeep and InsertEmptyNode call it after they shift depths. DataEnumerator walks indexes
 * 0 to Count-1 through the indexer.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DRANEVIO
{
    public class DataCollection : IList<SampleData>
    {
        /// <summary>
        /// Starts with one slot. Slots at or past count can still hold old samples after Clear or
        /// RemoveRange, because neither one nulls them.
        /// </summary>
        private SampleData[] array = new SampleData[1];
        private int count;
        /// <summary>
        /// Array indexes of the two end samples, with -1 meaning unset. InsertEmptyNode reads which
        /// marker is smaller to tell whether depths rise or fall along the array.
        /// </summary>
        private int _nHeadIndex = -1;   //数据头节点
        private int _nTailIndex = -1;    //数据尾节点

        public int Capacity
        {
            get { return array.Length; }
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return null; }
        }

        // 头索引
        public int HeadIndex
        {
            get { return _nHeadIndex; }
            set { _nHeadIndex = value; }
        }

        //尾索引
        public int TailIndex
        {
            get { return _nTailIndex; }
            set { _nTailIndex = value; }
        }

        //获取数据结尾最大深度
        public Int32 MaxDepth
        {
            get
            {
                // Uses only the two end samples, so this is the true maximum only while depths run
                // in one direction between them. MinDetph works the same way.
                if (IsValid)
                {
                    return Math.Max(array[_nHeadIndex].Depth, array[_nTailIndex].Depth);
                }
                else
                {
                    return 0;
                }
            }
        }

        public Int32 MinDetph
        {
            get
            {
                if (IsValid)
                {
                    return Math.Min(array[_nHeadIndex].Depth, array[_nTailIndex].Depth);
                }
                else
                {
                    return 0;
                }
            }
        }

        //有效性判断
        public Boolean IsValid
        {
            get
            {
                // The markers must differ, so a single sample, or two markers on the same slot,
                // never counts as valid.
                return count > 0 && IsValidIndex(_nHeadIndex) && IsValidIndex(_nTailIndex) && _nHeadIndex != _nTailIndex;
            }
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public DataCollection()
        {

        }

        /// <summary>
        /// 构造函数重载可指定Collection容量
        /// </summary>
        /// <param name="capacity"></param>
        public DataCollection(int capacity)
        {
            // A negative capacity throws, and zero becomes one so the array always has at least
            // one slot.
            if (capacity < 0)
            {
                throw new Exception();
            }
            if (capacity == 0)
            {
                capacity = 1;
            }

            array = null;
            array = new SampleData[capacity];
            count = 0;

        }

        public int IndexOf(SampleData item)
        {
            // Searches only the first count slots. It uses the item's Equals, or looks for a null
            // slot when item is null.
            int index = 0;
            if (item == null)
            {
                for (; index < count; index++)
                {
                    if (array[index] == null)
                    {
                        return index;
                    }

                }
            }
            else
            {
                for (; index < count; index++)
                {
                    if (item.Equals(array[index]))
                    {
                        return index;
                    }

                }
            }
            return -1;
        }

        public void Insert(int index, SampleData item)
        {
            // index == count appends. A negative index reaches Array.Copy, which throws.
            if (index > count)
            {
                throw new Exception();
            }
            int newCount = count + 1;
            // Example of growth through GetNewArray: capacity 1 becomes 4, then 10, then 22.
            if (array.Length < newCount)
            {
                SampleData[] newArray = GetNewArray();
                Array.Copy(array, newArray, count);
                array = newArray;
            }
            // Shifts count - index elements one slot right, and nothing moves when index == count.
            // The head and tail markers are not updated here.
            Array.Copy(array, index, array, index + 1, count - index);
            array[index] = item;
            count = newCount;
        }

        public void RemoveAt(int index)
        {
            RemoveRange(index, 1);
        }

        public SampleData this[int index]
        {
            get
            {
                // Bounds are checked against count, not capacity, so spare slots cannot be reached
                // this way.
                if (index < 0 || index >= count)
                {
                    throw new Exception();
                }
                return array[index];
            }
            set
            {
                if (index < 0 || index >= count)
                {
                    throw new Exception();
                }
                array[index] = value;
            }
        }

        /// <summary>
        /// 向尾部添加新的Item
        /// </summary>
        /// <param name="item"></param>
        public void Add(SampleData item)
        {
            int newCount = count + 1;
            if (array.Length < newCount)
            {
                SampleData[] newArray = GetNewArray();
                Array.Copy(array, newArray, count);
                array = null;
                array = newArray;
            }
            array[count] = item;
            count = newCount;
        }

        /// <summary>
        /// 清理数据，将count赋值为0，但capacity的值不变
        /// </summary>
        public void Clear()
        {
            // The markers go back to -1, so IsValid stays false until ResetRangeIndex runs. The
            // array and its old references are kept.
            _nHeadIndex = -1;
            _nTailIndex = -1;
            count = 0;
        }

        public bool Contains(SampleData item)
        {
            return IndexOf(item) >= 0;
        }

        public void CopyTo(SampleData[] targetArray, int arrayIndex)
        {
            // Bad arguments return without throwing. The copy is cut to the room left in the
            // target: 5 samples copied into a 4-slot array at index 1 give only 3.
            if (targetArray == null || arrayIndex < 0 || arrayIndex >= targetArray.Length)
            {
                return;
            }

            if (array == null || count <= 0)
            {
                return;
            }

            int nLen = Math.Min(count, targetArray.Length - arrayIndex);
            Array.Copy(array, 0, targetArray, arrayIndex, nLen);
        }

        public int Count
        {
            get { return count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// 移除Collection中指定的Item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Remove(SampleData item)
        {
            int nIndex = IndexOf(item);
            if (nIndex >= 0)
            {
                RemoveRange(nIndex, 1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 移除指定范围的Item
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        public void RemoveRange(int index, int count)
        {
            // The parameter count shadows the field, which is why the field is written as
            // this.count. The markers are left as they were. Example: with count 5, RemoveRange(1,
            // 2) moves slots 3..4 to 1..2 and leaves count 3.
            if (index < 0)
            {
                throw new Exception();
            }

            int endIndex = index + count;
            if (count < 0 || endIndex > this.count)
            {
                throw new Exception();
            }
            Array.Copy(array, endIndex, array, index, this.count - endIndex);
            this.count -= count;
        }

        public IEnumerator<SampleData> GetEnumerator()
        {
            return new DataEnumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new DataEnumerator(this);
        }

        /// <summary>
        /// 内存操作：扩大集合容量（每次扩增一倍）
        /// </summary>
        /// <returns></returns>
        private SampleData[] GetNewArray()
        {
            // Example: length 4 gives (4+1)*2 = 10 slots.
            return new SampleData[(array.Length + 1) * 2];
        }

        /// <summary>
        /// 默认对Datacollection按照Position排序
        /// </summary>
        public void Sort()
        {
            if (count <= 0 || array == null)
            {
                return;
            }

            // Sorts only the first count slots, using SampleData's own comparison, so SampleData
            // must be comparable for this call to work.
            Array.Sort(array, 0, count);

        }

        /// <summary>
        /// 重置元素总容量 
        /// </summary>
        /// <param name="capacity"></param>
        public void ReSetSize(int capacity)
        {
            if (capacity < 0)
            {
                throw new Exception();
            }
            if (capacity == 0)
            {
                capacity = 1;
            }

            // A smaller capacity drops the samples past it and lowers count to match. The markers
            // are not updated.
            if (capacity != Capacity)
            {
                SampleData[] newArray = new SampleData[capacity];
                if (count > 0)
                {
                    int len = Math.Min(capacity, count);
                    Array.Copy(array, 0, newArray, 0, len);
                }

                array = null;
                array = newArray;

                count = Math.Min(count, capacity);

            }

        }

        /// <summary>
        /// 重设游程头尾索引
        /// </summary>
        public void ResetRangeIndex()
        {
            if (count <= 0)
            {
                return;
            }
            // The markers take the Position of the first and last samples, so they match array
            // slots only while each sample's Position equals its index.
            _nTailIndex = count - 1;
            _nTailIndex = array[_nTailIndex].Position;
            _nHeadIndex = array[0].Position;
        }

        /// <summary>
        /// 缓冲区内节点索引是否合法
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public Boolean IsValidIndex(int nIndex)
        {
            if (nIndex < 0 || nIndex >= count || array == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取最大电阻率
        /// </summary>
        /// <returns></returns>
        public float GetMaxResistivity()
        {
            // Scans every slot between the markers in either order. An invalid collection returns
            // the fixed value 48, not a computed one.
            if (IsValid)
            {
                float fMax = -999999;
                int nStart = Math.Min(_nHeadIndex, _nTailIndex);
                int nEnd = Math.Max(_nHeadIndex, _nTailIndex);

                for (int i = nStart; i <= nEnd && i < count; i++)
                {
                    if (array[i].Resistivity > fMax)
                    {
                        fMax = array[i].Resistivity;
                    }
                }
                return fMax;
            }
            return 48;
        }

        /// <summary>
        /// 根据深度获取索引
        /// </summary>
        /// <param name="nDepth"></param>
        /// <returns></returns>
        public int IndexOf(int nDepth)
        {
            // Depths outside the range given by the two end samples are rejected before the scan.
            // The first sample with exactly that depth wins.
            if (!IsValid)
            {
                return -1;
            }

            if (nDepth < MinDetph || nDepth > MaxDepth)
            {
                return -1;
            }

            for (int i = 0; i < count; i++)
            {
                if (array[i] != null)
                {
                    if (array[i].Depth == nDepth)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        public int ToValidDepth(int initDepth, int stepDepth, int depth, bool bIsUp = true)
        {
            // Snaps depth onto the grid initDepth - k*stepDepth, rounding k up. bIsUp false flips
            // the sign of depth before and after. Example: initDepth 40, stepDepth 10, depth 25
            // gives nTimes 15/10 = 1; 10 < 15 raises it to 2, and the result is 20. A depth of 55
            // gives nTimes -1 and comes back unchanged. Step 0 returns 0.
            if (stepDepth == 0)
            {
                return 0;
            }
            int nOtherDir = bIsUp ? 0x01 : -1;
            int nTimes = (initDepth - depth * nOtherDir) / stepDepth;
            if (nTimes < 0)
            {
                return depth;
            }
            if (nTimes * stepDepth < initDepth - depth * nOtherDir)
            {
                nTimes++;
            }
            depth = (initDepth - nTimes * stepDepth) * nOtherDir;
            return depth;

        }
        /// <summary>
        /// 调整孔深度
        /// </summary>
        /// <param name="oldHoleDepth"></param>
        /// <param name="newHoleDepth"></param>
        /// <param name="initDepth"></param>
        /// <param name="stepDepth"></param>
        public void AdjustHoleDeep(int oldHoleDepth, int newHoleDepth, int initDepth, int stepDepth)
        {
            // Shifts every depth by newHoleDepth - oldHoleDepth, walking from the last sample down
            // and recomputing Position with CalucatePosition. The walk stops at the first shifted
            // depth below zero, and that sample plus all before it are removed. Example: depths
            // 10, 20, 30 shifted by -15 give 15 and 5; 10 would become -5, so slot 0 is removed,
            // leaving 5 and 15.
            if (count == 0 || array == null)
            {
                return;
            }

            int adjust = newHoleDepth - oldHoleDepth;
            int nDeleteToIndex = -1;
            int nDepth = 0;

            for (int i = count - 1; i >= 0; i--)
            {
                nDepth = array[i].Depth + adjust;
                if (nDepth < 0)//因为下标问题
                {
                    nDeleteToIndex = i;
                    break;
                }

                array[i].Depth = nDepth;
                array[i].CalucatePosition(initDepth, stepDepth);

            }

            if (nDeleteToIndex != -1)
            {
                RemoveRange(0, nDeleteToIndex + 1);
            }

            ResetRangeIndex();

        }

        /// <summary>
        /// 临滴电测跳点插值后需调整电阻率值
        /// </summary>
        /// <param name="nDepth"></param>
        /// <param name="fResistivity"></param>
        /// <returns></returns>
        public bool AdjustResistivityByDepth(int nDepth, float fResistivity)
        {
            int nIndex = IndexOf(nDepth);
            if (!IsValidIndex(nIndex))
            {
                return false;
            }
            this.array[nIndex].Resistivity = fResistivity;
            return true;
        }
        public int InsertEmptyNode(Int32 nSel, Int32 initDepth, Int32 stepDepth)
        {
            // Inserts a zero-resistivity node at nSel with the selected sample's depth and
            // position, then renumbers. Head before tail walks forward from nSel: each later
            // sample gets the previous Position + 1 and Depth + stepDepth, and slot 0 is reset to
            // initDepth. Otherwise the walk runs backward from nSel, counting from the last slot.
            // Example: depths 0, 10, 20 with step 10 and nSel 1 become 0, 10, 20, 30.
            if (!IsValid || !IsValidIndex(nSel))
            {
                return -1;
            }

            SampleData SampleNode = array[nSel];
            SampleData newSample = new SampleData()
            {
                Depth = SampleNode.Depth,
                Resistivity = 0,
                Position = SampleNode.Position,
                IsValid = true
            };

            this.Insert(nSel, newSample);
            if (HeadIndex < TailIndex)
            {
                for (int i = nSel; i < count; ++i)
                {
                    if (i == 0)
                    {
                        array[i].Depth = initDepth;
                        array[i].Position = 0;
                    }
                    else
                    {
                        array[i].Position = array[i - 1].Position + 1;
                        array[i].Depth = array[i - 1].Depth + stepDepth;
                    }
                }
            }
            else
            {
                for (int i = nSel; i >= 0; --i)
                {
                    if (i == count - 1)
                    {
                        array[i].Depth = initDepth;
                        array[i].Position = 0;
                    }
                    else
                    {

                        array[i].Position = array[i + 1].Position + 1;
                        array[i].Depth = array[i + 1].Depth - stepDepth;
                    }
                }
            }
            // Refreshes the markers from the renumbered positions. Returns nSel, or -1 when the
            // collection or nSel was invalid.
            ResetRangeIndex();
            return nSel;
        }

        //可迭代
        public struct DataEnumerator : IEnumerator<SampleData>
        {
            /// <summary>
            /// A struct, so each copy keeps its own position. It reads through the collection's
            /// indexer and does not notice changes made during a walk.
            /// </summary>
            private int index;
            private DataCollection dataCollection;

            public DataEnumerator(DataCollection sampleDataCollection)
            {
                dataCollection = sampleDataCollection;
                index = -1;
            }
            public SampleData Current
            {
                get
                {
                    if (dataCollection == null || index < 0 || index >= dataCollection.count)
                    {
                        return null;
                    }

                    return dataCollection[index];
                }
            }

            public void Dispose()
            {
            }

            object IEnumerator.Current
            {
                get
                {
                    if (dataCollection == null || index < 0 || index >= dataCollection.count)
                    {
                        return null;
                    }

                    return dataCollection[index];
                }
            }

            public bool MoveNext()
            {
                // index stops at Count, so calling MoveNext again after the end keeps returning
                // false instead of running past the end.
                if (index < dataCollection.Count)
                {
                    index++;
                }
                return index < dataCollection.Count;
            }

            public void Reset()
            {
                index = -1;
            }
        }
    }
}
