/// <summary>
/// Ids of the states of the master room "*" that Persistent creates
/// </summary>
public static class MasterRoomSetting
{
    public enum State
    {
        E1_IsPlay03_CutSceneFinished = 5
    }
}
