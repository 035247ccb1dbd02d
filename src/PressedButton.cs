using UnityEngine;

/// <summary>
/// кнопка срабатывающая на нажатие "PressedButton"
/// </summary>
public class PressedButton : MonoBehaviour {
	/// <summary>
	/// нажатие
	/// </summary>
	public System.Action OnPressEvent;
	/// <summary>
	/// компонент колайдек
	/// </summary>
	public BoxCollider ColliderElement;
	/// <summary>
	/// обработка
	/// </summary>
	private void Update(){
		// Null check must stay first so short-circuiting skips RacketFly and DragDrop; passing
		// checks fire every frame while touched, not once per press.
		if(	Assets.Sources.Scripts.Controll.MainController.Instance !=null &&
			!Assets.Sources.Scripts.Controll.MainController.Instance.RacketFly() &&
			Assets.Sources.Scripts.Controll.MainController.Instance.DragDrop.HitCollider(ColliderElement, true)){
			// Null when nothing has subscribed, so the press is silently ignored.
			if(OnPressEvent != null) OnPressEvent();
		}
	}
}
