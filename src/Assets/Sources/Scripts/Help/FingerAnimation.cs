/*
 * Plays one swipe-down hint: a finger image with a trace that fills behind it. StartAnimation
 * moves Finger1 down by the trace height (scaled by the container) over 350 ms while the trace
 * fills from 0 to 1. When the move ends it raises AnimationDownCompleted. Then, unless Last is
 * set, Finger2 moves back up over 250 ms and AnimationUpCompleted fires; with Last set,
 * DisableElement resets everything. The down and up moves share one Storyboard slot, and the trace
 * fill has its own.
 */
using System;
using UnityEngine;

namespace Assets.Sources.Scripts.Help
{
	public class FingerAnimation:MonoBehaviour
	{
		const float TimeDown=350;
		const float TimeUp=250;
		
		public UITexture Finger1;
		public UITexture Finger2;
		public GameObject FingerTraceContainer;
		public bool Last;
		
		public Transform ContainerScale;
		public UITexture FingerTrace;
		
		public Action AnimationUpCompleted;
		public Action AnimationDownCompleted;
		
		Storyboard _animationTrack;
		Storyboard _animation;
		
		public void InitTextures()
		{
			// Each finger image is half the background width given by SizeScreenConfigurator.
			Finger1.width=(int)(SizeScreenConfigurator.ScreenInfo.SizeBg.x/2);
			Finger2.width=(int)(SizeScreenConfigurator.ScreenInfo.SizeBg.x/2);
		}
		
		public void DisableElement()
		{
			if(_animation!=null)
			{
				Destroy(_animation);
				_animation=null;
			}
			
			if(_animationTrack!=null)
			{
				Destroy(_animationTrack);
				_animationTrack=null;
			}
			
			// Resetting y to 0 matches the from value that StartAnimation uses. The x position is
			// kept.
			gameObject.transform.localPosition=new Vector3(gameObject.transform.localPosition.x,0,0);
			Finger1.enabled=false;
			Finger2.enabled=false;
			FingerTrace.enabled=false;
		}
		
		public void StartAnimation()
		{
			var from=0;
			// Target y for the downward move. For example, a 200 px trace under a container scale
			// of 0.5 gives to = -100.
			var to=from- FingerTrace.height *ContainerScale.localScale.x;
			AnimationDown(from,to);
			AnimationTrack(0,1);
		}
		
		void AnimationDown(float from,float to)
		{
			if(_animation!=null)
			{
				Destroy(_animation);
			}
			
			_animation=gameObject.AddComponent<Storyboard>();
			Finger2.enabled=false;
			Finger1.enabled=true;
			Finger1.transform.localPosition=new Vector3(Finger1.transform.localPosition.x,from,0);
			FingerTrace.enabled=true;
			FingerTraceContainer.SetActive(true);
			// Places the trace 78% of the finger width to the right and 40% of its height up,
			// divided by the container's y scale to undo that scale. For example, finger y 0,
			// height 100 and scale 0.5 give a trace y of 80.
			FingerTraceContainer.transform.localPosition=new Vector3(Finger1.transform.localPosition.x+Finger1.width*.78f,Finger1.transform.localPosition.y/ContainerScale.localScale.y+Finger1.height*.4f/ContainerScale.localScale.y,0);
			var animation=new DoubleAnimation
			{
				Duration=TimeSpan.FromMilliseconds(TimeDown),
				From=from,
				To=to,
				BeginTime=TimeSpan.FromMilliseconds(0)
			};
			animation.EasingFunction=new SineEase();
			animation.EasingFunction.EasingMode=EasingMode.EaseOut;
			
			animation.Tick+=(value)=>
			{
				Finger1.transform.localPosition=new Vector3(Finger1.transform.localPosition.x,(float)value,0);
			};
			
			_animation.Completed+=(sender, e)=> 
			{
				if(AnimationDownCompleted!=null)
				{
					// The trace is hidden here only when a handler is attached.
					FingerTrace.enabled=false;
					AnimationDownCompleted();
				}
				// Last is read when the move ends, so it can still be set after StartAnimation has
				// begun.
				if(!Last)
					AnimationUp(to,from);		
				else
          			DisableElement();
        	};
			
			_animation.Children.Add(animation);
			_animation.Begin();
		}
		
		void AnimationUp(float from,float to)
		{
			if(_animation!=null)
			{
				Destroy(_animation);
			}
			
			_animation=gameObject.AddComponent<Storyboard>();
			Finger1.enabled=false;
			Finger2.enabled=true;
			Finger2.transform.localPosition=new Vector3(Finger2.transform.localPosition.x,from,0);
			var animation=new DoubleAnimation
			{
				Duration=TimeSpan.FromMilliseconds(TimeUp),
				From=from,
				To=to,
				BeginTime=TimeSpan.FromMilliseconds(0)
			};
				
			animation.EasingFunction=new SineEase();
			animation.EasingFunction.EasingMode=EasingMode.EaseOut;
			
			animation.Tick+=(value)=>
			{
				Finger2.transform.localPosition=new Vector3(Finger2.transform.localPosition.x,(float)value,0);
			};
			
			_animation.Completed+=(sender, e)=> 
			{
				if(AnimationUpCompleted!=null)
				AnimationUpCompleted();
        	};
			
			_animation.Children.Add(animation);
			_animation.Begin();
		}
		
		void AnimationTrack(float from,float to)
		{
			if(_animationTrack!=null)
			{
				Destroy(_animationTrack);
			}
			
			_animationTrack=gameObject.AddComponent<Storyboard>();
			FingerTrace.fillAmount=from;
			var animation=new DoubleAnimation
			{
				Duration=TimeSpan.FromMilliseconds(TimeDown),
				From=from,
				To=to,
				BeginTime=TimeSpan.FromMilliseconds(0)
			};
				
			animation.EasingFunction=new SineEase();
			animation.EasingFunction.EasingMode=EasingMode.EaseOut;
			
			animation.Tick+=(value)=>
			{
				FingerTrace.fillAmount=(float)value;
			};
			
			_animationTrack.Completed+=(sender, e)=> 
			{
				// The fill returns to its start value once the trace has fully drawn.
				FingerTrace.fillAmount=from;
        	};
			
			_animationTrack.Children.Add(animation);
			_animationTrack.Begin();
		}
	}
}
