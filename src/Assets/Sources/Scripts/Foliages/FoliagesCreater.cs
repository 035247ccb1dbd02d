/*
 * Creates and drives the pool of foliage sprites. Init publishes this object as the static
 * Instance, then instantiates CountForCreate copies, cycling through every prefab and color pair.
 * Each copy's FoliageInfo.Init calls back into GetValues, which draws its flight from the Min/Max
 * fields. Start subscribes to MainController.Instance.FallAnimation, so every fall launches all
 * foliages at once.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Assets.Sources.Scripts.Controll;

namespace Assets.Sources.Scripts.Foliages
{
	public class FoliagesCreater:MonoBehaviour
	{
		public int CountForCreate;
		
		public static FoliagesCreater Instance;
		
		public float RotateAngleMin;
		public float RotateAngleMax;
		
		public Vector3 StartPositionMin;
		public Vector3 StartPositionMax;
		
		public float EndPositionMinY;
		public float EndPositionMaxY;
		
		public float DurationUpMin;
		public float DurationUpMax;
		
		public float DurationDownMin;
		public float DurationDownMax;
		
		[Range(0,1)]
		public float ScaleMin;
		[Range(0,1)]
		public float ScaleMax;
		
		public List<GameObject> PrefabsFoliages=new List<GameObject>();
		List<FoliageInfo> _foliages=new List<FoliageInfo>();
		public List<Color> Colors=new List<Color>();
		
		public void Init()
		{
			// Instance must be set before CreateElements, because FoliageInfo.Init reads
			// FoliagesCreater.Instance.
			Instance=this;
			
			CreateElements();
		}
		
		void Start()
		{
			MainController.Instance.FallAnimation+=(sender, e)=>
			{
				FoliagesAnimations();
			};
		}
		
		void FoliagesAnimations()
		{	
			foreach(FoliageInfo item in _foliages)
			{
				item.StartAnimation();
			}
		}
		
		void CreateElements()
		{
			// Pairs repeat in prefab-major order until the count is reached. With 2 prefabs, 3
			// colors and CountForCreate 8, the pairs are p0c0, p0c1, p0c2, p1c0, p1c1, p1c2, p0c0,
			// p0c1. At least one element is made even when CountForCreate is 0 or less, and both
			// lists need an entry for the loop to end.
			int count=0;
			while(true)
			{
				for(int indexPrefab=0;indexPrefab<PrefabsFoliages.Count;indexPrefab++)
				{
					for(int indexColor=0;indexColor<Colors.Count;indexColor++)
					{
						InstantiateElement(indexPrefab,indexColor);
						count++;
						if(count>=CountForCreate)
							return;
					}
				}
			}
		}
		
		/// <summary>
		/// Draws one flight: the turn, the start within StartPositionMin..Max, the top straight
		/// above it within EndPositionMinY..MaxY, both durations and a uniform scale.
		/// </summary>
		public void GetValues(out float rotateAngle,out Vector3 startPosition,out Vector3 endPosition,out float durationUp,out float durationDown,out Vector3 scale)
		{
			rotateAngle=MainController.RandomFloat(RotateAngleMin,RotateAngleMax);
			startPosition=new Vector3(MainController.RandomFloat(StartPositionMin.x,StartPositionMax.x),MainController.RandomFloat(StartPositionMin.y,StartPositionMax.y),0);
			endPosition=new Vector3(startPosition.x,MainController.RandomFloat(EndPositionMinY,EndPositionMaxY),0);
			durationUp=MainController.RandomFloat(DurationUpMin,DurationUpMax);
			durationDown=MainController.RandomFloat(DurationDownMin,DurationDownMax);
			scale=Vector3.one*MainController.RandomFloat(ScaleMin,ScaleMax);
		}
		
		void InstantiateElement(int indexPrefab,int indexColor)
		{
			var bg=Instantiate(PrefabsFoliages[indexPrefab]) as GameObject;
		    bg.transform.parent=transform;
			
			bg.transform.localScale=Vector3.one;
			// Random start angle that FoliageInfo's turns then add to.
			bg.transform.localEulerAngles=new Vector3(0,0,MainController.RandomFloat(0,360));
			
		    var item=bg.GetComponent<FoliageInfo>();
			item.TextureFoliage.color=Colors[indexColor];
			item.Init();
            _foliages.Add(item);
		}
	}
}
