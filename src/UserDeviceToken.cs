/*
 * Pairs a device token with an integer device type for one device.
 */
using System.Web;

public class UserDeviceToken
{
    public string DeviceToken
    {
        get;
        set;
    }

    public int DeviceType
    {
        get;
        set;
    }
}
