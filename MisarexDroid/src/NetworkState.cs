/// <summary>
/// Network connection states: unknown, connected by Wi-Fi or data, disconnected.
/// </summary>
public enum NetworkState
{
    Unknown,
    ConnectedWifi,
    ConnectedData,
    Disconnected
}
