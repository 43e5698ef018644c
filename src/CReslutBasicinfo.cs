/*
 * Response shape holding a code, a message and a nested object whose only field is a basicinfoId
 * string.
 */
namespace DRANEVIO
{
    public class ReslutBasicinfo
    {
        public string code;
        public string msg;
        public DataBasicinfo data;
    }

    public class DataBasicinfo
    {
        public string basicinfoId;
    }
}
