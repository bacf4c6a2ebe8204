// Stand-in for Unity's LocationService (Input.location), LocationInfo and LocationServiceStatus (device host, not rebuilt):
// the device reports the location the host sets (HostSet), none by default (the user has location off).
namespace UnityEngine
{
    public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }

    public struct LocationInfo
    {
        public float latitude { get; internal set; }
        public float longitude { get; internal set; }
        public float altitude { get; internal set; }
        public float horizontalAccuracy { get; internal set; }
        public float verticalAccuracy { get; internal set; }
        public double timestamp { get; internal set; }
    }

    public class LocationService
    {
        static bool s_has;
        static LocationInfo s_data;
        static LocationService() { EngineHost.OnReset += () => { HostSet(null, 0f); startFrame = -1; }; }

        // Host side: the device's location in degrees (null: location off). A started service is Running from the next frame.
        public static void HostSet(float? latitude, float longitude)
        {
            s_has = latitude.HasValue;
            s_data = new LocationInfo { latitude = latitude ?? 0f, longitude = longitude, horizontalAccuracy = 10f };
        }

        static int startFrame = -1;
        public bool isEnabledByUser => s_has;
        public LocationServiceStatus status
        {
            get
            {
                if (startFrame < 0) return LocationServiceStatus.Stopped;
                if (!s_has) return LocationServiceStatus.Failed;
                return Time.frameCount > startFrame ? LocationServiceStatus.Running : LocationServiceStatus.Initializing;
            }
        }
        public LocationInfo lastData => status == LocationServiceStatus.Running ? s_data : default;
        public void Start() { Start(10f, 10f); }
        public void Start(float desiredAccuracyInMeters) { Start(desiredAccuracyInMeters, 10f); }
        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { if (startFrame < 0) startFrame = Time.frameCount; }
        public void Stop() { startFrame = -1; }
    }
}
