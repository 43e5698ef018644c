/*
 * Plain record with three public fields and no behaviour or validation; the thickness is an int
 * and the other two values are strings.
 */
using System;

namespace DRANEVIO
{
    public class Analysisdata
    {
        public String basicinfoId;
        public String sdtImage;
        public int thickness;
    }
}
