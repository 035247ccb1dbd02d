/*
 * Egg variant of ElementAnimation: a press raises EggClick after the base click animation, then
 * plays the egg sound.
 */
using System;
using UnityEngine;

namespace Assets.Sources.Scripts.Egg
{
	public class EggAnimation:ElementAnimation
	{
		public Action EggClick;
		
		protected override void OnPressElement ()
		{
			base.OnPressElement ();
			if(EggClick!=null)
				EggClick();
		}
		
		protected override void ElementButtonPressed ()
		{
			base.ElementButtonPressed ();
			Controll.MainController.Instance.SoundFxContoll.PlayEgg();
		}
	}
}
