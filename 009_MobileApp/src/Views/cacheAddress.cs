/*
 * A static, initially empty list of edited addresses that the whole process shares.
 */
using System.Collections.Generic;

namespace MobileApp.Views
{
    public static class cacheAddress
    {
        public static List<addressesEdited> addressList = new List<addressesEdited>();
    }
}
