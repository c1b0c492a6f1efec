public partial class Room1Setting
{
    /// <summary>
    /// Ids of the room R1 states
    /// </summary>
    public enum State
    {
        E1_R1_Crowbar_IsPickup = 1,
        E1_R1_Knife_IsPickup = 2,
        E1_R1_BackPack_IsPickup = 3,
        IsHappen = 4,
        E1_R1_KeyPad_IsRightPassword_IsGained = 5
    }
}
