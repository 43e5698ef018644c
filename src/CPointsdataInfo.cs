/*
 * Pairs an id string with a list of sample points, each holding an int length, an angle and a
 * pressure. The container creates its list up front, so callers can add points at once.
 */
using System;
using System.Collections.Generic;

namespace DRANEVIO
{
    public class PointsdataInfo
    {
        public String basicinfoId;
        public List<Pointsdata> pointsData;

        public PointsdataInfo()
        {
            // Creating the list here means pointsData is never null after construction, and adding
            // points needs no separate setup.
            pointsData = new List<Pointsdata>();
        }
    }
    public class Pointsdata
    {
        public int length;
        public double angle;
        public double pressure;
    }
}
