/*
 * Forwards only the press-down edge of a touch or click to the controller's screen-click handler.
 */
using UnityEngine;
using Assets.Sources.Scripts.Controll;

public class ButtonPause : MonoBehaviour {


    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            MainController.Instance.OnClickScreenEvent();
        }
    }
}
