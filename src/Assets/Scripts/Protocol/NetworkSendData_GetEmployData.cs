/*
 * Pairs a field-less request for the employ-data protocol with a response holding three EmployData
 * lists. Both response constructors start all three lists null, so readers must check for null
 * until the response is filled.
 */
using LitJson;
using UnityEngine;
using System.Collections.Generic;

public class NetworkSendData_GetEmployData : NetworkSendData
{
    public NetworkSendData_GetEmployData()
    {
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_GET_EMPLOY_DATA;
    }
}

public class NetworkReceiveData_GetEmployData : NetworkRecieveData
{
    public List<EmployData.NetworkData> epl;
    public List<EmployData.NetworkData> lepl;
    public List<EmployData.NetworkData> cepl;

    public NetworkReceiveData_GetEmployData()
    {
        epl = null;
        lepl = null;
        cepl = null;
    }

    /// <summary>
    /// Copies the shared base fields first, then resets the three lists, so a copied record never
    /// carries lists over from the base.
    /// </summary>
    public NetworkReceiveData_GetEmployData( NetworkRecieveData recieveBase ) : base( recieveBase )
    {
        epl = null;
        lepl = null;
        cepl = null;
    }
}
