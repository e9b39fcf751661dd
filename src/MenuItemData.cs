/*
 * Holds the settings of one room entry in a menu; it has no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuItemData {
    
    public RoomPosition RoomPos;
    public bool Locked = false;
    public string ButtonImgName = "";
    public string Atlas = "";
    public string Name = "";
	
}
