/*
 * Wraps a list of MobileDevice with the BaseModel result and locale fields. The list starts empty,
 * and setting DevicesList to null leaves the getter returning null.
 */
using System.Collections.Generic;

namespace ValtaTra.Engage.Models
{
    public class Devices : BaseModel
    {
        private List<MobileDevice> _deviceValues = new List<MobileDevice>();
        public List<MobileDevice> DevicesList
        {
            get
            {
                return _deviceValues;
            }
            set
            {
                _deviceValues = value;
            }
        }

    }

    /// <summary>
    /// One registered mobile device.
    /// </summary>
    public class MobileDevice
    {
    }
}
