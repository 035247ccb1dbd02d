using Assets.Sources.Scripts.Controll;
using Example;
using UnityEngine;

/// <summary>
/// A fresh start of the game, as a new process: no saved preferences unless given.
/// </summary>
public static class TestGame
{
    public static MainController Start(string savedRecord = null)
    {
        PlayerPrefs.DeleteAll();
        if (savedRecord != null)
        {
            PlayerPrefs.SetString("KeyRecord", savedRecord);
        }
        MusicControll.State = null;
        FxControll.State = null;
        Host.Start(1080, 1920);
        return Scenes.Game;
    }
}
