/*
 * Alternates the left and right finger hints for a fixed number of swipes. StartAnimation starts
 * the left finger and chains the right one to the end of that first down move; after that, each
 * finger restarts itself from its own up-completed event. The static CountValueAnimation counts
 * starts across both fingers. With MaxCountAnimation 6 the order is left, right, left, right,
 * left, right, and the last two are marked Last so they stop after the down move.
 */
using UnityEngine;

namespace Assets.Sources.Scripts.Help
{
	public class HelpAnimationController:MonoBehaviour
	{
		const int MaxCountAnimation=6;
		
		public FingerAnimation Left;
		public FingerAnimation Right;
		
		static int CountValueAnimation;
		
		void Start ()
		{
			Left.gameObject.SetActive(true);
			Right.gameObject.SetActive(true);
			
			Left.InitTextures();
			Right.InitTextures();
			InitParam();
		}
		
		void InitParam()
		{
			Left.DisableElement();
			Right.DisableElement();
			
			Left.FingerTrace.fillAmount=0;
			Right.FingerTrace.fillAmount=0;
			
			CountValueAnimation=0;
		}
	
		public void StartAnimation()
		{
			InitParam();
			StartAnimationLeft();
			Left.AnimationDownCompleted +=StartAnimationRight;
		}
		
		void StartAnimationLeft()
		{
			// Removing the handler before adding it again keeps exactly one subscription per
			// finger.
			Left.AnimationUpCompleted -=StartAnimationLeft;
		
			Left.StartAnimation();
			
			if(CountValueAnimation<MaxCountAnimation)
			{
				if(CountValueAnimation<MaxCountAnimation-2)
					Left.Last=false;
				else
					Left.Last=true;
				
				CountValueAnimation++;
				Left.AnimationUpCompleted +=StartAnimationLeft;
			}
			else
			{
				Left.DisableElement();
			}
		}
		
		void StartAnimationRight()
		{
			Right.AnimationUpCompleted -=StartAnimationRight;
			Left.AnimationDownCompleted -=StartAnimationRight;
			
			Right.StartAnimation();
			if(CountValueAnimation<MaxCountAnimation)
			{
				if(CountValueAnimation<MaxCountAnimation-2)
					Right.Last=false;
				else
					Right.Last=true;
				
				Right.AnimationUpCompleted +=StartAnimationRight;
				CountValueAnimation++;
			}
			else
			{
				Right.DisableElement();
			}
		}
		
		void OnDisable()
		{
			DisableAnimation();
		}
		
		public void DisableAnimation()
		{
			Left.AnimationDownCompleted -=StartAnimationRight;
			Right.AnimationUpCompleted -=StartAnimationRight;
			Left.AnimationUpCompleted -=StartAnimationLeft;
			Left.DisableElement();
			Right.DisableElement();
		}
	}
}
