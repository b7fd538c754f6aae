/*
 * Reports whether the device has a network connection and whether it runs over Wi-Fi, reading
 * Android's ConnectivityManager through the application context. Reading State refreshes the value
 * first.
 */
using System;

public class NetworkStatusMonitor
{
  NetworkState _state;

  public NetworkStatusMonitor()
  {
  }

  public NetworkState State
  {
    get
    {
      // Always Update the state for .Net
      this.UpdateNetworkStatus();
      return this._state;
    }
  }

  public void UpdateNetworkStatus()
  {
    this._state = NetworkState.Unknown;

    // establish the network manager
    Android.Net.ConnectivityManager cm = (Android.Net.ConnectivityManager)Android.App.Application.Context.GetSystemService("connectivity");
    Android.Net.NetworkInfo activeNetwork = cm.ActiveNetworkInfo;

    // test for connection
    if (activeNetwork != null && activeNetwork.IsConnectedOrConnecting)
    {
      // Any connected type other than Wi-Fi, such as mobile or Ethernet, is reported as
      // ConnectedData.
      this._state = (activeNetwork.Type == Android.Net.ConnectivityType.Wifi) ? NetworkState.ConnectedWifi : NetworkState.ConnectedData;
    }
    else
    {
      this._state = NetworkState.Disconnected;
    }
  }
}
