using System;
using UnityEngine;

namespace Assets.Scripts.Gameplay
{
	//used for passing a touch vector when recieved to the gamestate
	public class TouchEventArgs : EventArgs
	{
		public readonly Vector2 touchVec;

		public TouchEventArgs( Vector2 vec )
		{
			touchVec = vec;
		}
	}
}
