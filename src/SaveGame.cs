/*
 * A serializable snapshot of a saved game: agent position and facing, per-room settings, inventory
 * item serials, the current room and path nodes, the save time and name, and whether the game is
 * finished.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveGame
{
    public DateTime DateTime { get; set; }
    public string Name { get; set; }
    public float AgentPostionX { get; set; }
    public float AgentPostionY { get; set; }
    public GlobalProperties.Direction AgentDirection { get; set; }
    public List<RoomSetting> RoomSettings { get; set; }
    public List<string> InventoryItemSerials { get; set; }
    /// <summary>
    /// A field rather than an auto-property, with a default of 1 when nothing else is assigned.
    /// </summary>
    public int RoomNumber = 1;
    public string AgentOriginNode { get; set; }
    public string AgentDestinationNode { get; set; }
    public bool IsGameFinished { get; set; }
}

/// <summary>
/// Lets the save file's reader build only the types that a SaveGame holds; any other type in the
/// file fails the load.
/// </summary>
public class SaveGameBinder : System.Runtime.Serialization.SerializationBinder
{
    static readonly Type[] savedTypes =
    {
        typeof(SaveGame), typeof(RoomSetting), typeof(RoomState), typeof(GlobalProperties.Direction),
        typeof(List<RoomSetting>), typeof(List<RoomState>), typeof(List<object>), typeof(List<string>)
    };

    public override Type BindToType(string assemblyName, string typeName)
    {
        var type = Type.GetType(typeName + ", " + assemblyName);
        if (type != null && Array.IndexOf(savedTypes, type) >= 0) return type;
        throw new System.Runtime.Serialization.SerializationException("Not a saved game type: " + typeName);
    }
}
