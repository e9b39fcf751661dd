/*
 * Keeps whether the save-picture dialog is open and carries out its answer: yes saves the house
 * picture through RoomSelect.SaveImage on the Main Camera, no leaves it unsaved; either closes it.
 */
using UnityEngine;

public class DialogSavePictureManager : MonoBehaviour {

    public bool bDialogOpen = false;

    public void SetDialogState( bool state ) {
        bDialogOpen = state;
    }

    public void SetDialogResult( bool result ) {
        bDialogOpen = false;
        if( result ) {
            GameObject.Find("Main Camera").GetComponent<RoomSelect>().SaveImage();
        }
    }
}
