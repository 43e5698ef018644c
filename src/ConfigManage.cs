/*
 * Holds the fixed theme name and a flag that App sets before loading the theme and clears
 * afterwards.
 */
namespace DRANEVIO
{
    public class ConfigManage
    {
        public static string CurrentTheme
        {
            get
            {
                return "Black";
            }
        }

        public static bool IsLoadTheme
        {
            get; set;
        }

        public ConfigManage()
        {
            
        }



    }
}
