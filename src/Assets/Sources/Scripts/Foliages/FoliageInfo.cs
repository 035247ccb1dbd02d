/*
 * One foliage sprite that flies up and back down on demand. Init draws a fresh start, top, pair of
 * durations, turn and scale from FoliagesCreater.Instance, then hides the object. StartAnimation
 * shows it and runs the upward flight. When that completes, the downward flight and a rotation by
 * the drawn angle start together with the same duration. When the downward flight completes, Init
 * runs again, so each flight uses new random values.
 */
using UnityEngine;
using System;

namespace Assets.Sources.Scripts.Foliages
{
	public class FoliageInfo : MonoBehaviour
	{
		public UITexture TextureFoliage;
		
		Vector3 _startPosition;
		Vector3 _endPosition;
		
		float _rotateAngle;
		float _durationUp;
		float _durationDown;
		
		Vector3 _scale;
		
		Storyboard _animationRotate;
		Storyboard _animatinFly;
		
		
		public void StartAnimation()
		{
			gameObject.SetActive(true);
			AnimationUp(_startPosition,_endPosition,_durationUp);
		}
		
		public void Init()
		{
			FoliagesCreater.Instance.GetValues(out _rotateAngle,out _startPosition,out _endPosition,out _durationUp,out _durationDown,out _scale);
			
			gameObject.transform.localScale=_scale;
			gameObject.SetActive(false);
		}
		
		void AnimationUp(Vector3 from,Vector3 to,float duration,EasingMode easingMode=EasingMode.EaseOut,bool down=false)
		{
			if(_animatinFly!=null)
			{
				Destroy(_animatinFly);
			}
			
			// Each call replaces the previous fly Storyboard. Durations are in milliseconds.
			_animatinFly=gameObject.AddComponent<Storyboard>();
			var animation=new Vector3Animation
			{
				Duration=TimeSpan.FromMilliseconds(duration),
				From=from,
				To=to,
				BeginTime=TimeSpan.FromMilliseconds(0)
			};
			
			animation.EasingFunction=new CubicEase();
			animation.EasingFunction.EasingMode=easingMode;
			
			animation.Tick+=(value)=>
			{
				gameObject.transform.position=(Vector3)value;
			};
			
			
			_animatinFly.Completed+=(sender, e)=> 
			{
				if(!down)
				{
					AnimationUp(to,from,_durationDown,EasingMode.EaseIn,true);
					// The turn starts from the current z angle, so rotation builds up across
					// flights, beginning from the random angle set at creation.
					var fromAngle=gameObject.transform.eulerAngles.z;
					var toAngle=fromAngle+_rotateAngle;
					AnimationRotate(fromAngle,toAngle);
				}
				else
				{
					Init();
				}
        	};
			
			_animatinFly.Children.Add(animation);
			_animatinFly.Begin();
		}
		
		void AnimationRotate(float from,float to)
		{
			if(_animationRotate!=null)
			{
				Destroy(_animationRotate);
			}
			
			_animationRotate=gameObject.AddComponent<Storyboard>();
			var animation=new DoubleAnimation
			{
				Duration=TimeSpan.FromMilliseconds(_durationDown),
				From=from,
				To=to,
				BeginTime=TimeSpan.FromMilliseconds(0)
			};
			animation.EasingFunction=new CubicEase();
			animation.EasingFunction.EasingMode=EasingMode.EaseIn;
			
			animation.Tick+=(value)=>
			{
				gameObject.transform.eulerAngles=new Vector3(0,0,(float)value);
			};
			
			_animationRotate.Children.Add(animation);
			_animationRotate.Begin();
		}
	}
}
