/// <summary>
/// A room script that keeps the room's states: it creates or loads them as Setting, applies them to
/// the scene and saves them through the game controller.
/// </summary>
public interface IRoomSetting
{
    string RoomName { get; set; }
    RoomSetting Setting { get; set; }

    void Apply();
    void Save();
}
