/*
 * Plain pair of login name and password strings with no behaviour.
 */
using System;

namespace DRANEVIO
{
    public class User
    {
        public String loginName;
        public String password;
    }
}
