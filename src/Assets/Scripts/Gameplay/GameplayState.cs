using UnityEngine;
using Assets.Scripts.Gameplay.TriangleScripts;

namespace Assets.Scripts.Gameplay
{
	public class GameplayState : MonoBehaviour {
		public static GameplayState GPS;
		//Level is who the TriangleSpawner uses to make the game and win buttons.
		private Level _currentLevel;
		private Graph _graph;

		public Level Level{
			get{ return _currentLevel;}
			set{ _currentLevel = value;}
		}

		public Graph Graph{
			get{ return _graph;}
			set{ _graph = value;}
		}

		void Awake(){
			//set up the GPS pointer. It is only singleton to make sure only one of this game gets created
			if(GPS != null){
				GameObject.Destroy(this.gameObject);			
			}else{
				GPS = this;
				DontDestroyOnLoad(this);
			}
		}
	}
}
