/*
 * Central sound player built on AudioSources assigned in the inspector. Every Play method first
 * asks FxControll.GetValue() and stays silent when effects are off. MusicToogle and FxToogle start
 * or stop the music and effects sources to match MusicControll and FxControll. Music volume can be
 * set directly, by distance (it drops until it latches at a floor), or by a one-second fade run on
 * a Storyboard component added to this object.
 */
using System;
using UnityEngine;
using Assets.Sources.Scripts.Controll;
using System.Collections.Generic;
namespace Assets.Sources.Scripts.Controll
{
	public class SoundController:MonoBehaviour
	{
		public List<AudioSource> ClimbVoiceSource=new List<AudioSource>();
		public AudioSource Down1;
		public AudioSource Down2;
		public AudioSource MusicSource;
		public AudioSource FxSource;
		public AudioSource TopSourse;
		public AudioSource BirdSourse;
		public AudioSource RacketaSourse;
		
		public AudioSource HollowSourse;
		public AudioSource BugSourse;
		public AudioSource EggSourse;
		public AudioSource AccornInSourse;
		public AudioSource AccornOutSourse;
		
		
		/// <summary>
		/// Index of the last climb voice played, so that two calls in a row pick different clips.
		/// </summary>
		int _indexPrevVoise;
		
		public void PlayClimbVoice()
		{
			if(FxControll.GetValue())
			{
				int index=0;
				// With two or more clips it keeps drawing until the index differs from the
				// previous one. With one clip the index stays 0, and with none the bounds check
				// below skips playback.
				while(ClimbVoiceSource.Count>1)
				{
					index=MainController.RandomFunc.Next(0,ClimbVoiceSource.Count);
					if(index!=_indexPrevVoise)
					{
						_indexPrevVoise=index;
						break;
					}
				}
				// All climb voices are stopped first, so only one plays at a time.
				StopClimbVoice();
				if(index<ClimbVoiceSource.Count)
					ClimbVoiceSource[index].Play();
			}
		}
		
		public void StopClimbVoice()
		{
			foreach(var audio in ClimbVoiceSource)
			{
				audio.Stop();
			}
		}
		
		public void PlayDown1()
		{
			if(FxControll.GetValue())
				Down1.Play();
		}
		
		public void PlayDown2()
		{
			if(FxControll.GetValue())
				Down2.Play();
		}
		
		public void PlayBird()
		{
			if(FxControll.GetValue())
				BirdSourse.Play();
		}
		
		public void PlayRacketa()
		{
			if(FxControll.GetValue())
				RacketaSourse.Play();
		}
		public void PlayAccornOut()
		{
			if(FxControll.GetValue())
				AccornOutSourse.Play();
		}
		
		public void PlayAccornIn()
		{
			if(FxControll.GetValue())
				AccornInSourse.Play();
		}
		
		public void PlayBug()
		{
			if(FxControll.GetValue())
				BugSourse.Play();
		}
		
		public void PlayEgg()
		{
			if(FxControll.GetValue())
				EggSourse.Play();
		}
		
		public void PlayHollow()
		{
			if(FxControll.GetValue())
				HollowSourse.Play();
		}
		
		
		public void FxPlay()
		{
			if(FxControll.GetValue())
				Down2.Play();
		}
		
		public void TopScorePlay()
		{
			if(FxControll.GetValue())
				TopSourse.Play();
		}
		
		public void MusicToogle()
		{
			var state=MusicControll.GetValue();
			
			if(state)
			{
				if(!MusicSource.audio.isPlaying)
					MusicSource.audio.Play();
			}
			else
				MusicSource.audio.Stop();
		}
		
		public void FxToogle()
		{
			var state=FxControll.GetValue();
			
			if(state)
			{
				if(!FxSource.audio.isPlaying)
					FxSource.audio.Play();
			}
			else
				FxSource.audio.Stop();
		}
		
		float _distance;
		bool _constVolume;
		public void InitMusic()
		{
			// The full fade distance is three screen heights. InitMusic also turns distance-based
			// volume back on after it has latched.
			_distance=Screen.height*3;
			_constVolume=false;
		}
		
		public void MusicVolumeByValue(float value)
		{
			MusicSource.volume=Mathf.Clamp01(value);
		}
		public void MusicVolumeByDistance(float distanceValue)
		{
			if(_constVolume)
				return;
			
			distanceValue=Mathf.Abs(distanceValue);
			
			float value=0.05f;
			if(distanceValue<_distance)
			{
				// Volume falls linearly from 0.5 at distance 0 to 0 at _distance. For example, a
				// 1000 px screen gives a _distance of 3000, and a distance of 1500 gives
				// (3000-1500)/3000*0.5 = 0.25.
				value=(_distance-distanceValue)/_distance*0.5f;
			}
			else
			{
				_constVolume=true;
			}
			
			// Once the 0.05 floor is reached, _constVolume blocks further distance updates until
			// InitMusic runs.
			if(value<0.05f)
			{
				value=0.05f;
				_constVolume=true;
			}
			MusicSource.volume=value%1;
		}
		
		Storyboard _animatinMusic;
		public void AnimationMusic(float to)
		{
			var from=MusicSource.volume;
			to=Mathf.Clamp01(to);
			// Only one fade runs at a time: the previous Storyboard is destroyed before a new one
			// is added. Each fade starts from whatever volume is current.
			if(_animatinMusic!=null)
			{
				Destroy(_animatinMusic);
			}
			
			_animatinMusic=gameObject.AddComponent<Storyboard>();
			var animation=new DoubleAnimation
			{
				Duration=TimeSpan.FromMilliseconds(1000),
				From=from,
				To=to,
				BeginTime=TimeSpan.FromMilliseconds(0)
			};
				
			animation.EasingFunction=new Linear();
			animation.EasingFunction.EasingMode=EasingMode.EaseIn;
			
			animation.Tick+=(value)=>
			{
				MusicVolumeByValue((float)value);
			};
			
			_animatinMusic.Children.Add(animation);
			_animatinMusic.Begin();
		}
	}
}
