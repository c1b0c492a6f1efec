using System.Linq;
using UnityEngine;

/// <summary>
/// this class is for check IMEI
/// </summary>
public class CheckIMEI : MonoBehaviour
{
    /// <summary>
    /// target device identifier
    /// </summary>
    public string[] targetIds;

    // Start is called before the first frame update
    void Start()
    {
        try
        {
            string deviceId = SystemInfo.deviceUniqueIdentifier;
            if(targetIds.Where(c => c == deviceId).FirstOrDefault()==null)
            {
                Application.Quit();
            }         
        }
        catch
        {
            Application.Quit();
        }
    }


}
