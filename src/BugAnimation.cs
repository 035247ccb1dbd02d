/*
 * Adds the bug sound to the element's button press and invokes the optional BugClick callback
 * after the base press handling runs.
 */
using Assets.Sources.Scripts;

public class BugAnimation : ElementAnimation
{
    public System.Action BugClick;

    protected override void OnPressElement()
    {
        base.OnPressElement();
        if (BugClick != null)
        {
            BugClick();
        }
    }

    protected override void ElementButtonPressed()
    {
        base.ElementButtonPressed();
        Assets.Sources.Scripts.Controll.MainController.Instance.SoundFxContoll.PlayBug();
    }
}
