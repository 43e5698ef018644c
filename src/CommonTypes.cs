/*
 * Shared enumerations and delegate types. Their numeric values matter where code casts between
 * ints and these enums.
 */
using System;

namespace DRANEVIO
{
    /// <summary>
    /// 项目文件列表的排序方式
    /// </summary>
    public enum FileSortType
    {
        SORTBYNAME,
        SORTBYDATE,
        SORTBYTIME
    }

    /// <summary>
    /// 文件读写异常类型
    /// </summary>
    public enum ixremexFileException
    {
        UNKNOW,
        OPENFILE_FAIL,
        EXCEPTION_PATH,
        EXCEPTION_HEADER,
        EXCEPTION_READ,
        SAVEFILE_FAIL
    }

    public enum ELanguage
    {
        /// <summary>
        /// The values double as combo box indices: the display settings dialog casts its language
        /// selection index straight to this enum, so the list order must stay Chinese, then
        /// English.
        /// </summary>
        Chinese = 0,
        English
    }

    /// <summary>
    /// A flags enum: values combine bitwise, and None is the empty set.
    /// </summary>
    [Flags]
    public enum SampleMetadataOptions
    {
        None = 0,
        SampleOption = 1
    }

    public enum SmallCellFormat
    {
        format1
    }

    public enum StaffLoaction
    {
        left,
        right,
        top,
        bottom
    }

    public enum StaffOrientation
    {
        Vertocal,
        Horize
    }

    public enum RulerValueOrientation
    {
        Asc,
        Des
    }

    public enum RulerLabelMode
    {
        NormalLabel,
        PSTLabel
    }

    public enum ImageFormat
    {
        JPG
    }

    public enum IxremexMessageBoxResult
    {
        Result_Ok,
        Result_Cancel
    }

    public delegate void UploadReturnMsgHandler(string strMsg);

    public delegate void ChangeModeNameHandler(string strModeName, bool bIsNew);

    public delegate void SampleOptionChangedDelegate();
}
