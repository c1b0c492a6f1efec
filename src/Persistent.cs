/*
 * Keeps its object alive across scene loads and seeds a global room setting named "*" once,
 * holding nine room states with IDs 1 to 9. Only state 4 carries values: a snapshot of the reverse
 * timer's running flag, minutes and seconds, taken when the setting is created.
 */
using UnityEngine;

public class Persistent : MonoBehaviour {
    void Awake() {
        DontDestroyOnLoad(gameObject);

        ResetGlobalSettings();
    }

    /// <summary>
    /// If the GameController already holds a "*" setting it is left unchanged, so a later Awake in
    /// another scene does not replace the stored states.
    /// </summary>
    public void ResetGlobalSettings() {
        RoomSetting rs = GlobalProperties.GameController.FindRoomSetting("*");

        if (rs != null) {
            return;
        }

        rs = new RoomSetting {
            RoomName = "*"
        };

        RoomState rs1 = new RoomState {
            Id = 1,
            IsChanged = false,
        };

        RoomState rs2 = new RoomState {
            Id = 2,
            IsChanged = false,
        };

        RoomState rs3 = new RoomState {
            Id = 3,
            IsChanged = false,
        };

        // GlobalTimer
        RoomState rs4 = new RoomState {
            Id = 4,
            IsChanged = false,
            Values = {
                GlobalProperties.ReverseTimer.isWorking,
                GlobalProperties.ReverseTimer.currentMinutes,
                GlobalProperties.ReverseTimer.currentSeconds
            }
        };

        RoomState rs5 = new RoomState {
            Id = 5,
            IsChanged = false,
        };

        RoomState rs6 = new RoomState {
            Id = 6,
            IsChanged = false,
        };

        RoomState rs7 = new RoomState {
            Id = 7,
            IsChanged = false,
        };

        RoomState rs8 = new RoomState {
            Id = 8,
            IsChanged = false,
        };

        RoomState rs9 = new RoomState {
            Id = 9,
            IsChanged = false,
        };

        // States are added in ID order; state 4 holds the timer values in the order isWorking,
        // minutes, seconds.
        rs.States.Add(rs1);
        rs.States.Add(rs2);
        rs.States.Add(rs3);
        rs.States.Add(rs4);
        rs.States.Add(rs5);
        rs.States.Add(rs6);
        rs.States.Add(rs7);
        rs.States.Add(rs8);
        rs.States.Add(rs9);

        // Stored through the GameController, the same place the lookup above searches.
        GlobalProperties.GameController.SaveRoomSetting(rs);
    }
}
