/*
 * Handles a tool selection by receiving the tool's GameObject and reading its name.
 */
using UnityEngine;

public class E1_R5_Tool : MonoBehaviour
{
    public void SelectTool(GameObject data)
    {
        string name = data.name;
    }    
}
