using System;
using System.Collections.Generic;

/// <summary>
/// Room setting class 
/// </summary>
[Serializable]
public class RoomSetting
{
    /// <summary>
    ///  Returns list of room states
    /// </summary>
    public List<RoomState> States
    {
        get { if (_states == null) _states = new List<RoomState>(); return _states; }
    }
    private List<RoomState> _states;

    /// <summary>
    /// Name of current room
    /// </summary>
    public string RoomName { get; set; }
}

/// <summary>
/// Room state class
/// </summary>
[Serializable]
public class RoomState
{
    /// <summary>
    /// Return list of states values
    /// </summary>
    public List<object> Values
    {
        get { if (_values == null) _values = new List<object>(); return _values; }
        set { _values = value; }
    }
    private List<object> _values;

    /// <summary>
    /// Id of state
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Is state changed
    /// </summary>
    public bool IsChanged { get; set; }
}
