/*
 * Plain record of public fields: identifiers, test and drilling times kept as raw strings, depth
 * and begin depth as doubles, and integer and double settings including GPS values. It holds no
 * logic, so no format or range is enforced on any field.
 */
using System;

namespace DRANEVIO
{
    public class Basicinfo
    {
        public String vendorld;
        public String serialNo;
        public String machineld;
        public String pileNo;
        public String testtime;
        public String testUnit;
        public String projectName;
        public Double depth;
        public int diameter;
        public double beginDepth;
        public String drillingtime;
        public int moveStep;
        public Double pulleyDiameter;
        public int isSignalFilt;
        public int gpsValid;
        public Double gpsLongitude;
        public Double gpsLatitude;
    }
}
