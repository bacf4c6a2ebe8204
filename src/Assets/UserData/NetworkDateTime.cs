/*
 * Tracks the gap between the server clock and the device clock. RecieveData reads a seconds offset
 * and a server date string and stores both as DateTime values. It writes their difference to the
 * static ServerTimeOffset, which ServerTimeNow adds to the local clock for every caller.
 */
using System;

public class NetworkDateTime : SavedBaseData
{
    public static double ServerTimeOffset = 0;

    public NetworkDateTime()
    {
        Actual = new DateTime();
        Display = new DateTime();
    }

    public NetworkDateTime(string d)
    {
        Actual = Convert.ToDateTime(d);
        Display = Convert.ToDateTime(d);
    }

    public class NetworkData : NetworkData_Base
    {
        public int ao;
        public string dt;
    }

    public static DateTime UnixDateTimeMinValue
    {
        get
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        }
    }

    public DateTime Actual
    {
        get;
        private set;
    }    

    public DateTime Display
    {
        get;
        private set;
    }

    public static DateTime ServerTimeNow
    {
        get { return DateTime.Now.AddSeconds(ServerTimeOffset); }
    }

    public override SavedBaseData RecieveData(NetworkData_Base _data)
    {
        NetworkDateTime.NetworkData recieveData = (_data as NetworkDateTime.NetworkData);
        // Actual is local now shifted by ao seconds, and Display is the server's date. For
        // example, if ao is 0 and dt is 60 seconds ahead of local now, ServerTimeOffset becomes
        // about 60. If dt cannot be parsed, Convert.ToDateTime throws before the offset is
        // updated.
        Actual = DateTime.Now.AddSeconds(recieveData.ao);
        Display = Convert.ToDateTime(recieveData.dt);

        ServerTimeOffset = (Display - Actual).TotalSeconds;
        return this;
    }
}
