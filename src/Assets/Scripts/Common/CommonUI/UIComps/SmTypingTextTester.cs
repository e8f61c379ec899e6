/*
 * Shows a fixed sentence directly in the typing component's label at start, then after five
 * seconds replays the same sentence through SetTextWithAnim.
 */
using Assets.Scripts.Common.CommonUI.UIComps;
using UnityEngine;

namespace Assets.Scripts.Common.CommonUI.UIComps
{
    public class SmTypingTextTester : MonoBehaviour
    {
        public SmTypingText target;


        public void Start()
        {

            target.target.text= "Verdiği sonsuz nimetlerden dolayı aşağıdaki sözlerden hangisini söyleyerek Allah’a şükretmiş oluruz?";

            // Invoke finds the method by its name string, so renaming SetInitial silently stops
            // this call.
            Invoke("SetInitial",5);
        }

        private void SetInitial()
        {
            target.SetTextWithAnim("Verdiği sonsuz nimetlerden dolayı aşağıdaki sözlerden hangisini söyleyerek Allah’a şükretmiş oluruz?");
        }
    }
}
