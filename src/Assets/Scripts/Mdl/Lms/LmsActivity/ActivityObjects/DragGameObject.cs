/*
 * Draggable object component. A mouse press plays the configured Animator state when one is named,
 * and dragging moves the object to follow the mouse through the main camera. A 2D collision looks
 * up a sound entry by the other object's name. TouchSounds pairs a name with an audio clip for
 * those lookups.
 */
using Assets.Scripts.App.Comp.SceneComp;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Mdl.Lms.LmsActivity.ActivityObjects
{
    [System.Serializable]
    public class TouchSounds
    {
        public string name;
        public AudioClip clip;
    }

    /// <summary>
    /// Drag and drop komponenti but implementasyonu visual note gelen ama IBActivity ler üzerin de kullanaabilir
    /// </summary>
    public class DragGameObject : MonoBehaviour
    {
	    public string touchAnimName;

        public AudioClip touchAudioClip;

        public List<TouchSounds> soundsMap;

        void Awake()
        {
       
        }


        void OnMouseDown()
        {
            if (!string.IsNullOrEmpty(this.touchAnimName))
            {
                GetComponent<Animator>().Play(this.touchAnimName);
            }
           bool a=  this.touchAudioClip!=null;

        }



        void OnCollisionEnter2D(Collision2D collision)
        {
            string name = collision.gameObject.name;
            if (this.soundsMap != null)
            {
                // SingleOrDefault throws if two entries share the colliding object's name, so
                // names in soundsMap must be unique.
                var bok = this.soundsMap.SingleOrDefault(x => x.name == name);
                if (bok != null)
                {
                    var op = bok.clip;
                }
            }
            if (collision.gameObject.name == "ground")
            {
                Debug.Log("ground hit edildi ..............................");
            }
         
        }

        void OnMouseDrag()
        {


            Vector3 objectPos = this.gameObject.transform.position;
            Vector3 mouseVec = new Vector3(Input.mousePosition.x, Input.mousePosition.y, -12f);
            Vector3 realMousePos = Camera.main.ScreenToWorldPoint(mouseVec);
            realMousePos.z = -12;
            // Only x and y of the converted mouse point are copied, so the object keeps its own z
            // while it follows the mouse.
            objectPos.x = realMousePos.x;
            objectPos.y = realMousePos.y;
            this.transform.position = objectPos;
        }
    }
}
