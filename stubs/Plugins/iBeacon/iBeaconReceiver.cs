// Stand-in for the iBeacon plug-in's receiver and its example script (Bluetooth beacons): state and beacons come from the host.
using System.Collections.Generic;
using UnityEngine;

public enum BeaconRange { UNKNOWN, FAR, NEAR, IMMEDIATE }

public class Beacon
{
    public Beacon(string uuid, int major, int minor, double accuracy)
    {
        UUID = uuid;
        this.major = major;
        this.minor = minor;
        this.accuracy = accuracy;
        range = accuracy < 0 ? BeaconRange.UNKNOWN : accuracy < 0.5 ? BeaconRange.IMMEDIATE : accuracy < 4 ? BeaconRange.NEAR : BeaconRange.FAR;
    }

    public string UUID;
    public int major;
    public int minor;
    public double accuracy;   // metres; negative when unknown
    public BeaconRange range;
}

public class iBeaconReceiver : MonoBehaviour
{
    public delegate void BeaconRangeChanged(List<Beacon> beacons);

    public static event BeaconRangeChanged BeaconRangeChangedEvent;

    static iBeaconReceiver()
    {
        Host.ResetHooks += () => BeaconRangeChangedEvent = null;
    }

    public static bool btenabled { get { return PluginHost.BluetoothEnabled; } }
    public static bool btsupported { get { return PluginHost.BluetoothSupported; } }

    // 0: location is off, 1: it is starting, 2: it is running.
    public static int IsGPSAvailable()
    {
        if (PluginHost.GpsAvailability.HasValue) return PluginHost.GpsAvailability.Value;
        if (!Input.location.isEnabledByUser) return 0;
        return Input.location.status == LocationServiceStatus.Running ? 2 : 1;
    }

    internal static void RaiseRangeChanged(List<Beacon> beacons)
    {
        if (BeaconRangeChangedEvent != null) BeaconRangeChangedEvent(beacons);
    }
}

// The plug-in's example receiver, which the app reads for the distance to the nearest beacon.
public class iBeaconReceiverExample : MonoBehaviour
{
    public const float NoBeacon = 1000000f;

    // Centimetres to the nearest beacon whose distance is known, NoBeacon when there is none.
    public static float ReturnBeaconDistance = NoBeacon;

    static iBeaconReceiverExample()
    {
        Host.ResetHooks += () => ReturnBeaconDistance = NoBeacon;
    }

    void OnEnable()
    {
        iBeaconReceiver.BeaconRangeChangedEvent += OnBeaconRangeChanged;
    }

    void OnDisable()
    {
        iBeaconReceiver.BeaconRangeChangedEvent -= OnBeaconRangeChanged;
    }

    void OnBeaconRangeChanged(List<Beacon> beacons)
    {
        float nearest = NoBeacon;
        foreach (Beacon b in beacons)
            if (b.accuracy >= 0 && b.accuracy * 100 < nearest) nearest = (float)(b.accuracy * 100);
        ReturnBeaconDistance = nearest;
    }
}
