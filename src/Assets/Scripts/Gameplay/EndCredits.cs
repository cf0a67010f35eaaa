/*
 * Credits-scene behaviour whose ExitCredits call hands control back to the persistent
 * GameController singleton.
 */
using UnityEngine;

namespace Assets.Scripts.Gameplay {
    public class EndCredits : MonoBehaviour {


        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }

        void ExitCredits()
        {
            GameController.GC.ExitCredits();
        }




    }
}
